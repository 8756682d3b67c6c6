namespace Telvonex.Web.WebService
{
    using System.Collections.Generic;
    using System;


    /// <summary>
    /// Gets the different Telvonex-Server cloud instances addresses.
    /// </summary>
    public interface ITelvonexWebServiceAddressesService
    {
        /// <summary>
        /// Gets all Telvonex-Server cloud addresses.
        /// </summary>
        /// <returns>Collection of Telvonex-Server cloud instances addresses.</returns>
        IEnumerable<Uri> TelvonexWebServiceHostAddresses();
    }
}
