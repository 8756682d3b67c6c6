// Camera stand-in: the device's in-memory state: its parameters (param.cgi) and a store in which
// each feature keeps its own state object.
using System.Collections.Concurrent;

namespace Telvonex.Stubs.Camera;

public sealed class CameraState
{
    private readonly ConcurrentDictionary<Type, object> features = new();

    public CameraState(CameraOptions options)
    {
        Options = options;
        Parameters = new ParameterStore(options);
    }

    public CameraOptions Options { get; }

    public ParameterStore Parameters { get; }

    /// <summary>The state object of one feature, made on first use.</summary>
    public T Feature<T>() where T : class, new() => (T)features.GetOrAdd(typeof(T), _ => new T());
}
