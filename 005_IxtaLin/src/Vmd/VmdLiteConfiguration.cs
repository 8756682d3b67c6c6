using System.Collections.Generic;

namespace IxtaLin.Vmd;

/// <summary>
/// Represents the VMD_LITE configuration data structure
/// </summary>
public class VmdLiteConfiguration : Vmd4CompatibleConfiguration
{
    /// <summary>
    /// Initializes a new instance of the <see cref="VmdLiteConfiguration"/> class.
    /// </summary>
    public VmdLiteConfiguration()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="VmdLiteConfiguration"/> class.
    /// </summary>
    /// <param name="cameras">List of camera configurations</param>
    /// <param name="profiles">List of VMD profiles</param>
    public VmdLiteConfiguration(
        IList<Vmd4CameraConfiguration> cameras,
        IList<Vmd4Profile> profiles)
        : base(cameras, profiles)
    {
    }
}
