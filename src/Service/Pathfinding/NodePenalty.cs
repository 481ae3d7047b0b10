/*
 * Node penalties stored as uint: Default is 1000000 and Street is 1000, which is 1000 times lower.
 */
namespace Service.Pathfinding {
    public enum NodePenalty : uint
    {
        Default = 1000000,
        Street = 1000,
    }

}
