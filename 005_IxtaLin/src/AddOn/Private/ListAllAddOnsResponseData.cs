/*
 * Holds the reply's items array. It starts as an empty list, so a reply without items yields no
 * add-ons.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.AddOn.Private
{
    internal class ListAllAddOnsResponseData
    {
        public ListAllAddOnsResponseData()
        {
            Addons = new List<AddOn>();
        }
        
        [JsonProperty(PropertyName = "items")]
        public IEnumerable<AddOn> Addons { get; set; }
    }
}
