namespace Telvonex.Core.DependencyInjection
{
    /// <summary>Started by the container when it is made, after <see cref="IInitializable.Initialize"/>.</summary>
    public interface IStartable
    {
        void Start();
    }
}
