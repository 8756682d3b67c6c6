namespace Telvonex.Core.DependencyInjection
{
    /// <summary>The operating system a registration is meant for (<see cref="PlatformOnlyAttribute"/>).</summary>
    public enum PlatformType
    {
        Windows,
        Linux
    }
}
