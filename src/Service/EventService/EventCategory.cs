/*
 * Three event categories, General first at zero.
 */
namespace Service.EventService;

public enum EventCategory
{
    General,
    Tutorial,
    Manual
}
