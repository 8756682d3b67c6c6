using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
namespace IxtaLin.Vmd;

/// <summary>
/// Represents the VMD4 filter structure
/// </summary>
public class Vmd4Filter
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Vmd4Filter"/> class.
    /// </summary>
    /// <param name="type">Type of filter</param>
    /// <param name="active">Whether the filter is active or not</param>
    /// <param name="data">Filter data</param>
    public Vmd4Filter(string type, bool active, object data)
    {
        // Data is an untyped object, so Newtonsoft.Json serializes whatever shape is passed; its
        // layout must match the filter Type.
        Type = type;
        Active = active;
        Data = data;
    }

    /// <summary>
    /// Gets the type of this filter
    /// </summary>
    [JsonProperty("type")]
    [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods", Justification = "Mirroring property in VMD4 ACAP configuration")]
    public string Type { get; }

    /// <summary>
    /// Gets whether this filter is active or not
    /// </summary>
    [JsonProperty("active")]
    public bool Active { get; }

    /// <summary>
    /// Gets the filter data according the <see cref="Type" />
    /// See BRANENOR Application Programming Interface: VMD4 Configuration,
    /// section "Filters" for description of this data.
    /// </summary>
    [JsonProperty("data")]
    public object Data { get; }
}
