using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace IxtaLin.Vmd;

/// <summary>
/// Represents the VMD4 camera configuration data structure
/// </summary>
public class Vmd4CameraConfiguration
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Vmd4CameraConfiguration"/> class.
    /// </summary>
    /// <param name="active">Whether the camera should be used for analytics</param>
    /// <param name="id">Unique ID of the camera</param>
    /// <param name="rotation">Video rotation</param>
    public Vmd4CameraConfiguration(
        bool active,
        int id,
        int rotation)
    {
        // No validation is done; the values are serialized as given under the JSON names below.
        this.Active = active;
        this.Id = id;
        this.Rotation = rotation;
    }

    /// <summary>
    /// Gets whether the camera should be used for analytics
    /// </summary>
    [JsonProperty("active")]
    public bool Active { get; }

    /// <summary>
    /// Gets the unique ID of the camera
    /// </summary>
    [JsonProperty("id")]
    public int Id { get; }

    /// <summary>
    /// Gets the video rotation
    /// </summary>
    [JsonProperty("rotation")]
    public int Rotation { get; }

}
