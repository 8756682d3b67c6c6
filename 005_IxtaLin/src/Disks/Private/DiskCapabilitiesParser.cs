/*
 * Turns a Get Capabilities XML reply into a DiskCapabilities for one disk. The text is parsed
 * once, the first Disk element whose disk-id attribute matches ignoring case is chosen, and its
 * two boolean attributes plus each FileSystem entry under its first FileSystems element are read.
 * Malformed XML becomes a protocol exception, and a missing Disk or FileSystems element also
 * throws a protocol exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using IxtaLin.Common;

namespace IxtaLin.Disks.Private
{
    /// <summary>
    /// Parser for <see cref="DiskCapabilities"/>.
    /// </summary>
    internal static class DiskCapabilitiesParser
    {
        /// <summary>
        /// Parses the response from Get Capabilities (v1.5+).
        /// </summary>
        public static DiskCapabilities ParseGetCapabilitiesResponse(string response, string diskId)
        {
            try
            {
                XDocument document = XDocument.Parse(response);

                return ParseCapabilities(diskId, document);
            }
            catch (XmlException ex)
            {
                // Only XmlException is wrapped here; protocol exceptions raised while reading the
                // tree pass through unchanged.
                throw ExceptionHelper.GetProtocolException(ex, "Failed to parse get capabilities response: {0}", ex.Message);
            }
        }

        private static DiskCapabilities ParseCapabilities(string diskId, XContainer response)
        {
            // Descendants searches the whole tree, so a matching Disk element at any depth is
            // accepted; later matches are ignored.
            XElement diskElement = response.Descendants(DiskXmlNames.Disk).FirstOrDefault(j => HasDiskId(j, diskId));
            if (diskElement == null)
            {
                throw ExceptionHelper.GetProtocolException(
                    "Invalid response. No capabilities for diskId={0} was returned. Got the response {1}.", diskId, response);
            }

            bool requiredFileSystemSupported = ParseRequiredFileSystemSupported(diskElement);
            bool encryptionSupported = ParseEncryptionSupported(diskElement);

            // ToList runs the lazy iterator now, so a missing FileSystems element throws here and
            // the result holds a fixed list instead of re-reading the XML.
            IReadOnlyList<FileSystemCapabilities> fileSystemCapabilities = 
                ParseFileSystemCapabilities(diskId, response, diskElement).ToList();

            return new DiskCapabilities(requiredFileSystemSupported, encryptionSupported, fileSystemCapabilities);
        }

        private static bool HasDiskId(XElement job, string diskId)
        {
            string id = job.Attribute(JobXmlNames.DiskId)?.Value;

            // Elements without the attribute never match, even when diskId is null.
            if (id == null)
            {
                return false;
            }
            return id.Equals(diskId, StringComparison.OrdinalIgnoreCase);
        }

        private static bool ParseRequiredFileSystemSupported(XElement element)
        {
            return ParseBooleanAttribute(element.Attribute(DiskXmlNames.RequiredFileSystemSupported));
        }

        private static bool ParseEncryptionSupported(XElement element)
        {
            return ParseBooleanAttribute(element.Attribute(DiskXmlNames.EncryptionSupported));
        }

        private static bool ParseBooleanAttribute(XAttribute attribute)
        {
            // A missing attribute gives false; only the text True in any case counts, so values
            // such as 1 or yes read as false.
            return String.Equals(attribute?.Value, Boolean.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        private static IEnumerable<FileSystemCapabilities> ParseFileSystemCapabilities(
            string diskId, XContainer response, XContainer diskElement)
        {
            XElement fileSystemsElement = diskElement.Descendants(DiskXmlNames.FileSystems).FirstOrDefault();
            if (fileSystemsElement == null)
            {
                throw ExceptionHelper.GetProtocolException(
                    "No file systems found for diskId={0}. Got the response {1}.",
                    diskId, response);
            }

            // Descendants also picks FileSystem elements nested deeper inside FileSystems.
            foreach (XElement fileSystemElement in fileSystemsElement.Descendants(DiskXmlNames.FileSystem))
            {
                DiskFileSystem fs = FileSystemParser.ParseFileSystem(fileSystemElement.Attribute(DiskXmlNames.Name));

                bool supportsRequiredFileSystem = ParseRequiredFileSystemSupported(fileSystemElement);

                yield return new FileSystemCapabilities(fs, supportsRequiredFileSystem);
            }
        }
    }
}
