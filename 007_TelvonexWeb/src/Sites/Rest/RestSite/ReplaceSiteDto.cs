/*
 * Defines the JSON body that replaces a site's contents: its id, name and version plus lists of
 * video sources, non-camera devices and certificates. Every property marked Required.Always must
 * be present and non-null whenever Json.NET reads or writes it, so an empty list is needed where
 * there is nothing to send.
 */
using System;
using System.Collections.Generic;
using Telvonex.Web.Sites.Rest.Certificate;
using Telvonex.Web.Sites.Rest.NonCameraDevices;

namespace Telvonex.Web.Sites.Rest.RestSite
{
    public class ReplaceSiteDto
    {
        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public long Id { get; set; }

        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public long Version { get; set; }

        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public IEnumerable<SaveVideoSourceDto> VideoSourceList { get; set; }

        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public IEnumerable<NonCameraDeviceDto> NonCameraDeviceList { get; set; }

        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public IEnumerable<CertificateDto> CertificateList { get; set; }
	}

    public class SaveVideoSourceDto
    {
        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public string CameraSerialNumber { get; set; }

        /// <summary>
        /// VideoSourceIndex and the ports are unsigned, so negative values cannot be represented
        /// here.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public uint VideoSourceIndex { get; set; }

        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public string VideoSourceAddress { get; set; }

        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public uint HttpPort { get; set; }

        /// <summary>
        /// This link list is required like the site-level lists, so an entry with no links still
        /// needs an empty list.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Always)]
        public IEnumerable<Link.LinkDto> DeviceLinkList { get; set; }

        /// <summary>
        /// HttpsPort is the only member without Required.Always, so it may be null or missing while
        /// HttpPort must always be present.
        /// </summary>
        public uint? HttpsPort { get; set; }
    }
}
