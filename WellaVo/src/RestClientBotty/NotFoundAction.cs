
/*
 * Choices for which orders to create, if any, when an expected target is missing; None is zero and
 * the default.
 */
namespace RestClientBotty
{
    public enum NotFoundAction
    {
        None,
        CreateTpOpen,
        CreateSlOpen,
        CreateTpSlOpen
    }
}
