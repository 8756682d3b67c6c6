using System;
using System.Collections.Generic;

namespace Telvonex.Web.WebService
{
    /// <summary>
    /// Service for managing Telvonex Web Service hosts.
    /// </summary>
    public interface ITelvonexWebServiceHostsService
    {
        /// <summary>
        /// Get all the Telvonex Web Service hosts.
        /// </summary>
        IEnumerable<Uri> GetTelvonexWebServiceHosts();

        /// <summary>
        /// Get the SOAP Telvonex Web Service host.
        /// </summary>
        /// <returns>An uri to the telvonex web services soap api.</returns>
        Uri GetTelvonexSoapWebServiceHost();

        /// <summary>
        /// Get the telvonex web services rest api host.
        /// </summary>
        /// <returns>An uri to the RestApiService.</returns>
        string GetTelvonexRestWebServiceHost();

        /// <summary>
        /// Get the notifcation service host.
        /// </summary>
        /// <returns>The notification service host.</returns>
        Uri GetNotificationServiceHost();
    }
}
