/*
 * Holds a base URI, an optional certificate and a list of registrations, and maps request paths
 * onto them. An HTTP lookup strips the base path and takes the first HTTP registration whose
 * RelativePath is a prefix of the rest. A facade lookup needs exactly a service segment and a
 * method segment. List order decides between overlapping matches.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Remoting.Server
{
   public class RemotingEndPoint
   {
      public RemotingEndPoint(Uri basePath)
      {
         BasePath = basePath;
         EndpointRegistrations = new List<EndpointRegistration>();
      }

      public Uri BasePath { get; }

      public X509Certificate2? Certificate { get; set; }

      public List<EndpointRegistration> EndpointRegistrations { get; set; }

      public bool TryFindHttpRegistration(string fullPath, out HttpEndpointRegistration? httpRegistration)
      {
         var basePath = BasePath.PathAndQuery;
         if (!fullPath.StartsWith(basePath, StringComparison.Ordinal))
         {
            httpRegistration = null;
            return false;
         }

         if (basePath.EndsWith('/'))
         {
            // Keeping the base path's trailing slash gives the same remainder either way. With
            // base "/api/", the path "/api/files/x/" yields "/files/x/", which is later trimmed to
            // "files/x".
            fullPath = fullPath[(basePath.Length - 1)..];
         }
         else
         {
            fullPath = fullPath[basePath.Length..];
         }

         fullPath = fullPath.TrimEnd('/');
         fullPath = fullPath.TrimStart('/');

         // Prefix matching lets "files" serve "files/x", and an empty RelativePath matches every
         // path.
         httpRegistration = EndpointRegistrations.FirstOrDefault(e => e is HttpEndpointRegistration i && fullPath.StartsWith(i.RelativePath, StringComparison.InvariantCulture)) as HttpEndpointRegistration;
         return httpRegistration != null;
      }

      public bool TryFindFacadeRegistration(string fullPath, out FacadeEndpointRegistration? facadeRegistration, out string? serviceName, out string? methodCall)
      {
         var basePath = BasePath.PathAndQuery;
         if (!fullPath.StartsWith(basePath, StringComparison.Ordinal))
         {
            serviceName = null;
            methodCall = null;
            facadeRegistration = null;
            return false;
         }

         fullPath = fullPath[basePath.Length..];
         // Uri.Segments keeps the slashes, so "FooService/GetItems" yields "/", "FooService/",
         // "GetItems". Three segments therefore means exactly a service and a method.
         var segments = new UriBuilder() { Path = fullPath }.Uri.Segments;
         if (segments.Length != 3)
         {
            serviceName = null;
            methodCall = null;
            facadeRegistration = null;
            return false;
         }

         var serviceNameFromPath = segments[^2].TrimEnd('/');
         // The method segment is passed on as is, so a trailing slash in the path stays on it.
         methodCall = segments[^1];

         // serviceName and methodCall stay set even when no registration matches below.
         serviceName = serviceNameFromPath;
         facadeRegistration = EndpointRegistrations.FirstOrDefault(e =>
         {
            // Drops the first character of the type name, so a type named IFooService answers to
            // the segment "FooService".
            if (e is FacadeEndpointRegistration f && f.ServiceType.Name[1..] == serviceNameFromPath) return true;
            return false;
         }) as FacadeEndpointRegistration;

         return facadeRegistration != null;
      }
   }
}
