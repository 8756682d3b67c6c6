namespace IxtaLin.Vmd.Private
{
    /// <summary>
    /// Error codes of the motion detection JSON API; the protocol errors run from InvalidArguments to InsufficientMemory, ApplicationError among them.
    /// </summary>
    internal enum Vmd4ErrorCode
    {
        InvalidArguments = 100,
        ApplicationError = 101,
        InsufficientMemory = 102
    }
}
