namespace Telvonex.MediaStreaming;

/// <summary>
/// What every filter of a chain has: it is started before data flows, and it describes itself
/// (and the filters after it) for diagnostics.
/// </summary>
public interface IBaseFilter
{
    void Start();

    FilterInfo GetFilterInfo() => new FilterInfo(GetType().Name, GetHashCode());
}
