using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace IxtaLin.Vmd;

/// <summary>
/// Compatible data structure for VMD4 and VMD_LITE configurations
/// </summary>
public class Vmd4CompatibleConfiguration
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Vmd4CompatibleConfiguration"/> class.
    /// </summary>
    public Vmd4CompatibleConfiguration()
    {
        // The parameterless constructor starts with empty lists, so the collections are never null
        // on that path and can be filled with Add.
        this.Cameras = new List<Vmd4CameraConfiguration>();
        this.Profiles = new List<Vmd4Profile>();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Vmd4CompatibleConfiguration"/> class.
    /// </summary>
    /// <param name="cameras">List of camera configurations</param>
    /// <param name="profiles">List of VMD profiles</param>
    public Vmd4CompatibleConfiguration(
        IList<Vmd4CameraConfiguration> cameras,
        IList<Vmd4Profile> profiles)
    {
        // The given lists are stored by reference, not copied; later changes by the caller show up
        // in this configuration, and null is accepted.
        this.Cameras = cameras;
        this.Profiles = profiles;
    }

    /// <summary>
    /// Gets the list of camera configurations
    /// </summary>
    [JsonProperty("cameras")]
    public IList<Vmd4CameraConfiguration> Cameras { get; }

    /// <summary>
    /// Gets the list of VMD profiles
    /// </summary>
    [JsonProperty("profiles")]
    public IList<Vmd4Profile> Profiles { get; }

}
