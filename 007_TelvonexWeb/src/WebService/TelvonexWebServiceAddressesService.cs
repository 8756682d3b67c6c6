/*
 * Returns the same list of three remote access web service host URIs, built once from
 * TelvonexEndpoints, on every call.
 */
using System.Collections.Generic;

namespace Telvonex.Web.WebService {
    internal class TelvonexWebServiceAddressesService : ITelvonexWebServiceAddressesService {
        private static readonly List<System.Uri> WebServiceAdresses = new List<System.Uri> { TelvonexEndpoints.RemoteAccessWebServiceHostOne, TelvonexEndpoints.RemoteAccessWebServiceHostTwo, TelvonexEndpoints.RemoteAccessWebServiceHostThree };
        public IEnumerable<System.Uri> TelvonexWebServiceHostAddresses() {
            return WebServiceAdresses;
        }
    }
}
