/*
 * Deserialization target for the getProfiles reply. The parameterless constructor starts Profiles
 * as an empty list, so it is not null when the reply omits the profiles array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.SirenAndLight
{
    public class SirenAndLightProfile
    {
        public SirenAndLightProfile()
        {
            Profiles = new List<SirenAndLightProfileName>();
        }

        public SirenAndLightProfile(IReadOnlyCollection<SirenAndLightProfileName> profiles)
        {
            Profiles = profiles;
        }

        [JsonProperty("profiles")]
        public IReadOnlyCollection<SirenAndLightProfileName> Profiles { get; private set; }
    }
}
