using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.Vmd;

/// <summary>
/// Represents the VMD4 configuration data structure
/// </summary>
public class Vmd4Configuration : Vmd4CompatibleConfiguration
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Vmd4Configuration"/> class.
    /// </summary>
    public Vmd4Configuration()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Vmd4Configuration"/> class.
    /// </summary>
    /// <param name="cameras">List of camera configurations</param>
    /// <param name="profiles">List of VMD profiles</param>
    public Vmd4Configuration(
        IList<Vmd4CameraConfiguration> cameras,
        IList<Vmd4Profile> profiles)
        : base(cameras, profiles)
    {
    }
}
