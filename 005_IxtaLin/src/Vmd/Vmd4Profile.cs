using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
namespace IxtaLin.Vmd;

/// <summary>
/// Represents the VMD4 profile configuration that is part of the VMD4 configuration data structure
/// </summary>
public class Vmd4Profile
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Vmd4Profile"/> class.
    /// </summary>
    /// <param name="name">Name of profile</param>
    /// <param name="uid">Unique ID of profile</param>
    /// <param name="camera">ID of associated camera</param>
    /// <param name="triggers">List of <see cref="Vmd4Trigger" /></param>
    /// <param name="filters">List of <see cref="Vmd4Filter" /></param>
    /// <param name="xInternalEventDuration">Specifies minimum time in seconds between events. Exact reason might not be known.
    /// <para>This value should be null or equal to 0 to start tamper events in VMD4 when VMD_LITE is not supported. A value that is greater than 0 will cause unexpected behaviors.</para></param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Is spelled correctly")]
    public Vmd4Profile(string name, int uid, int camera, IList<Vmd4Trigger> triggers, IList<Vmd4Filter> filters, uint? xInternalEventDuration = null)
    {
        // Triggers and filters are kept by reference as passed; nothing here checks that Camera
        // matches an Id in the configuration's camera list.
        Name = name;
        Uid = uid;
        Camera = camera;
        Triggers = triggers;
        Filters = filters;
        // When null, this property is left out of the JSON entirely because of
        // NullValueHandling.Ignore, which differs from sending an explicit 0.
        XInternalEventDuration = xInternalEventDuration;
    }

    /// <summary>
    /// Gets the name of this profile
    /// </summary>
    [JsonProperty("name")]
    public string Name { get; }

    /// <summary>
    /// Gets the unique ID of this profile
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Is spelled correctly")]
    [JsonProperty("uid")]
    public int Uid { get; }

    /// <summary>
    /// Gets the minimum time in seconds between events. Exact reason might not be known.
    /// <para>This value should be null or equal to 0 to start tamper events in VMD4 when VMD_LITE is not supported. A value that is greater than 0 will cause unexpected behaviors.</para>
    /// </summary>
    [JsonProperty("xinternalEventDuration", NullValueHandling = NullValueHandling.Ignore)]
    public uint? XInternalEventDuration { get; }

    /// <summary>
    /// Gets the ID of the associated camera
    /// </summary>
    [JsonProperty("camera")]
    public int Camera { get; }

    /// <summary>
    /// Gets the list of <see cref="Vmd4Trigger" />
    /// </summary>
    [JsonProperty("triggers")]
    public IList<Vmd4Trigger> Triggers { get; }

    /// <summary>
    /// Gets the list of <see cref="Vmd4Filter" />
    /// </summary>
    [JsonProperty("filters")]
    public IList<Vmd4Filter> Filters { get; }

}
