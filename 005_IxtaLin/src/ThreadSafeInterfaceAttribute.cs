namespace IxtaLin
{
    using System;

    /// <summary>
    /// Marks an interface whose implementations may be called from several threads at once.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, Inherited = false)]
    public sealed class ThreadSafeInterfaceAttribute : Attribute
    {
    }
}
