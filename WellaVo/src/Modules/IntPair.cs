/*
 * A mutable value type holding two integers, so assigning it copies both fields.
 */
namespace Modules
{
    internal struct IntPair
    {
        public int First;
        public int Second;
    }
}
