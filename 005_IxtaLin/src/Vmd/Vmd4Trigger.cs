using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
namespace IxtaLin.Vmd;

/// <summary>
/// Represents the VMD4 trigger structure
/// </summary>
public class Vmd4Trigger
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Vmd4Trigger"/> class.
    /// </summary>
    /// <param name="type">Type of trigger</param>
    /// <param name="data">Trigger data</param>
    public Vmd4Trigger(string type, IList<List<double>> data)
    {
        // Data is a list of numeric lists whose meaning depends on Type; no shape or range check
        // happens here.
        this.Type = type;
        this.Data = data;
    }

    /// <summary>
    /// Gets the type of this trigger
    /// </summary>
    [JsonProperty("type")]
    [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods", Justification = "Mirroring property in VMD4 ACAP configuration")]
    public string Type { get; }

    /// <summary>
    /// Gets the trigger data according the <see cref="Type" />
    /// See BRANENOR Application Programming Interface: VMD4 Configuration,
    /// section "Triggers" for description of this data.
    /// </summary>
    [JsonProperty("data")]
    public IList<List<double>> Data { get; }
}
