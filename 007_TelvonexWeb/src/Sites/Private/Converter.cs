using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Telvonex.Web.Sites.Private.WebService;

namespace Telvonex.Web.Sites.Private
{
    /// <summary>
    /// A class to convert between web service camera and <see cref="Telvonex.Web.Sites.Private.Camera"/> camera.
    /// </summary>
    internal static  class Converter
    {
        /// <summary>
        /// Converts an IEnumerable with cameras using 
        /// service web cameras. This type is using when calling methods on 
        /// the site web service.
        /// </summary>
        /// <param name="cameras">an IEnumerable of cameras.</param>
        /// <returns>an array of site web service cameras.</returns>
        public static WebService.Camera[] ConvertToCameras(IEnumerable<Camera> cameras)
        {
            // Nothing is validated here, unlike the inbound conversions. ToArray runs the
            // projection once, so the result no longer depends on the source sequence. A null
            // sequence throws from LINQ.
            return (from c in cameras
                    select new Sites.Private.WebService.Camera
                    {
                        Name = c.Name,
                        SerialNumber = c.SerialNumber,
                        VideoSource = c.VideoSource,
                        ManualAddress = c.ManualAddress,
                        ManualPort = c.ManualPort
                    }).ToArray();


        }

        /// <summary>
        /// Extracts the cameras of a <see cref="Site"/> as site web service cameras.
        /// </summary>
        /// <param name="site">the site holding the cameras.</param>
        /// <returns>an array of site web service cameras.</returns>
        public static WebService.Camera[] ExtractCamerasFromSite(Site site)
        {
            // A null site throws NullReferenceException here, before any conversion.
            return ConvertToCameras(site.Cameras);
        }

        /// <summary>
        /// Converts a web service site to a <see cref="Sites.Private.InternetSite"/>
        /// </summary>
        /// <param name="internetSite">the internet site to convert.</param>
        /// <returns>the converted internet site.</returns>
        public static InternetSite ConvertToInternetSite(Sites.Private.WebService.InternetSite internetSite)
        {
            // This check runs first so a null Cameras fails as a protocol exception rather than as
            // an ArgumentNullException from the query below.
            CheckInternetSite(internetSite);
            // The query is deferred, so each camera is checked only when the sequence is
            // enumerated, not in this method.
            var cameras = from c in internetSite.Cameras
                          select ConvertToInternetCamera(c);

            return new InternetSite(
                internetSite.Id,
                internetSite.Version,
                internetSite.Name,
                cameras);
        }

        /// <summary>
        /// Converts a web service site to a <see cref="Sites.Private.AddedSite"/>
        /// </summary>
        /// <param name="site">the added site to convert.</param>
        /// <returns>the converted added site.</returns>
        public static AddedSite ConvertToAddedSite(Sites.Private.WebService.AddedSite site)
        {
            // Only a blank Id is rejected. Version is passed through as received and appears only
            // in the message.
            if (string.IsNullOrWhiteSpace(site.Id))
            {
                throw new TelvonexWebProtocolException(string.Format(
                    System.Globalization.CultureInfo.InvariantCulture,
                    "Id or version cannot be null when creating an added site. id:{0}, version:{1}",
                    site.Id,
                    site.Version));
            }

            return new AddedSite(
                site.Id,
                site.Version);
        }

        /// <summary>
        /// Converts a web service site info to a <see cref="Sites.Private.SiteInfo"/>
        /// </summary>
        /// <param name="siteInfo">the site info to convert.</param>
        /// <returns>the converted site info.</returns>
        public static Sites.Private.SiteInfo ConvertToSite(Sites.Private.WebService.SiteInfo siteInfo)
        {
            CheckSiteInfo(siteInfo);
            return new Sites.Private.SiteInfo(
                siteInfo.Id,
                siteInfo.Version,
                siteInfo.Name);
        }

        /// <summary>
        /// Required fields must be non-blank, VideoSource must be at least 0 and ManualPort at
        /// least 1, so 0 is accepted for the source but rejected for the port. HostName, the local
        /// and external addresses and their ports are optional.
        /// </summary>
        private static InternetCamera ConvertToInternetCamera(Sites.Private.WebService.InternetCamera camera)
        {
            if (string.IsNullOrWhiteSpace(camera.SerialNumber)  ||
                camera.VideoSource < 0                          || 
                string.IsNullOrWhiteSpace(camera.Name)          || 
                string.IsNullOrWhiteSpace(camera.ManualAddress) || 
                camera.ManualPort < 1)
            {
                // InvariantCulture keeps the numbers in the message formatted the same on every
                // machine.
                throw new TelvonexWebProtocolException(string.Format(
                    System.Globalization.CultureInfo.InvariantCulture,
                    "Serial number, name or manual address cannot be null or whitespace, video source " +
                    "cannot be less than 0 and manual port cannot be less than 1 when creating an " +
                    "InternetCamera. Serial number: {0}, name: {1}, video source: {2}, manual address: {3}," +
                    " manual port: {4}",
                    camera.SerialNumber,
                    camera.Name,
                    camera.VideoSource,
                    camera.ManualAddress,
                    camera.ManualPort));
            }

            return new InternetCamera(
                camera.SerialNumber,
                camera.Name,
                camera.VideoSource,
                camera.ManualAddress,
                camera.ManualPort,
                camera.HostName,
                GetIpAddressOrNull(camera.LocalAddress),
                camera.LocalPort,
                GetIpAddressOrNull(camera.ExternalAddress),
                camera.ExternalPort);
        }

        /// <summary>
        /// Null, empty or non-IP text such as a host name becomes null instead of failing the whole
        /// camera.
        /// </summary>
        private static IPAddress GetIpAddressOrNull(string address)
        {
            IPAddress ipAddress;
            return IPAddress.TryParse(address ?? String.Empty, out ipAddress) ? ipAddress : null;
        }

        private static void CheckInternetSite(Sites.Private.WebService.InternetSite site)
        {
            // An empty camera list is allowed; only a null list is rejected. Version is not
            // checked.
            if (string.IsNullOrWhiteSpace(site.Id) || 
                string.IsNullOrWhiteSpace(site.Name) || 
                site.Cameras == null)
            {
                throw new TelvonexWebProtocolException(string.Format(
                    System.Globalization.CultureInfo.InvariantCulture,
                    "Id or name cannot be null or whitespace when creating a site and cameras cannot be null. id: {0}, " +
                    "version: {1}, name: {2}, cameras is null: {3}",
                    site.Id,
                    site.Version,
                    site.Name,
                    site.Cameras == null ? "yes" : "no"));
            }
        }


        private static void CheckSiteInfo(Sites.Private.WebService.SiteInfo siteInfo)
        {
            // Version is not checked, matching CheckInternetSite.
            if (string.IsNullOrWhiteSpace(siteInfo.Id) || 
                string.IsNullOrWhiteSpace(siteInfo.Name))
            {
                throw new TelvonexWebProtocolException(string.Format(
                    System.Globalization.CultureInfo.InvariantCulture,
                    "Id or name cannot be null or whitespace when creating a site. id: {0}, " +
                    "version: {1}, name: {2}",
                    siteInfo.Id,
                    siteInfo.Version,
                    siteInfo.Name));
            }
        }
    }
}
