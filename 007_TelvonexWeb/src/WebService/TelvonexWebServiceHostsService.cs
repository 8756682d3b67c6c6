using System;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.Web.WebService
{
    /// <summary>
    /// The web service hosts in the order they are tried. The SOAP, REST and notification services
    /// are reached on the first of them.
    /// </summary>
    internal class TelvonexWebServiceHostsService : ITelvonexWebServiceHostsService
    {
        private readonly ITelvonexWebServiceAddressesService addressesService;

        public TelvonexWebServiceHostsService(ITelvonexWebServiceAddressesService addressesService)
        {
            this.addressesService = addressesService;
        }

        public IEnumerable<Uri> GetTelvonexWebServiceHosts()
        {
            return addressesService.TelvonexWebServiceHostAddresses();
        }

        public Uri GetTelvonexSoapWebServiceHost()
        {
            return GetTelvonexWebServiceHosts().First();
        }

        public string GetTelvonexRestWebServiceHost()
        {
            // The REST paths begin with '/', so the host is given without its trailing one.
            return GetTelvonexSoapWebServiceHost().GetLeftPart(UriPartial.Authority);
        }

        public Uri GetNotificationServiceHost()
        {
            return GetTelvonexSoapWebServiceHost();
        }
    }
}
