/*
 * Six event states, declared from Acceptance through Declined.
 */
namespace Service.EventService;

public enum EventState
{
    Acceptance,
    Intro,
    Running,
    Outro,
    Ending,
    Declined
}
