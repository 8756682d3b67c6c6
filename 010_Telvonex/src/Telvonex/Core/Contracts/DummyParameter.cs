namespace Telvonex.Core.Contracts
{
    /// <summary>
    /// An empty slot, passed as <c>default</c>, that stands before the caller-info parameters so that extra
    /// positional arguments cannot fill them.
    /// </summary>
    public struct DummyParameter
    {
    }
}
