namespace Telvonex.Core.DependencyInjection
{
    /// <summary>Initialized by the container when it is made, before <see cref="IStartable.Start"/>.</summary>
    public interface IInitializable
    {
        void Initialize();
    }
}
