/*
 * Turns a device's list-disks XML reply into Disk objects, one for each disk element found
 * anywhere in the document. Apart from the required disk id, the attributes parsed here fall back
 * to defaults when they are missing or unparsable, so a partial element still yields a Disk.
 * Cleanup policy, status and required file system are matched case-insensitively. Unknown values
 * for these are logged as errors and mapped to an Unknown member instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.Common;

namespace IxtaLin.Disks.Private
{
  internal static class DiskParser
  {
    /// <summary>
    /// The comparison ignores case, so "yes", "Yes" and "YES" all mean true.
    /// </summary>
    private const string YesString = "YES";

    public static IEnumerable<Disk> ParseListDisksResponse(string response)
    {
      Parameter.RequiresNotNullOrWhiteSpace(response);

      try
      {
        // ToList builds every Disk before the method returns, so an error from a bad disk element
        // surfaces from this call and not during later enumeration.
        return XDocument.Parse(response).Descendants(DiskXmlNames.Disk).Select(ParseDisk).ToList();
      }
      catch (XmlException exception)
      {
        throw ExceptionHelper.GetProtocolException(exception, "Failed to parse list disks response: {0}", exception.Message);
      }
    }

    private static Disk ParseDisk(XElement disk)
    {
      var diskId = disk.Attribute(DiskXmlNames.DiskId)?.Value;
      if (diskId == null)
      {
        ExceptionHelper.ThrowProtocolException("Disk ID missing in response: {0}", disk);
      }

      return new Disk(
        id: diskId,
        name: ParseString(disk.Attribute(DiskXmlNames.Name)),
        totalSize: ParseLong(disk.Attribute(DiskXmlNames.TotalSize)),
        freeSize: ParseLong(disk.Attribute(DiskXmlNames.FreeSize)),
        cleanupLevel: ParseInt(attribute: disk.Attribute(DiskXmlNames.CleanUpLevel)),
        cleanupMaxAge: ParseInt(attribute: disk.Attribute(DiskXmlNames.CleanupMaxAge)),
        cleanupPolicy: ParseCleanupPolicy(disk.Attribute(DiskXmlNames.CleanupPolicy)),
        status: ParseDiskStatus(disk.Attribute(DiskXmlNames.Status)),
        isDiskFull: ParseYesNo(disk.Attribute(DiskXmlNames.Full)),
        isDiskLocked: ParseYesNo(disk.Attribute(DiskXmlNames.Locked)),
        isDiskReadOnly: ParseYesNo(disk.Attribute(DiskXmlNames.ReadOnly)),
        fileSystem: FileSystemParser.ParseFileSystem(disk.Attribute(DiskXmlNames.FileSystem)),
        group: ParseString(disk.Attribute(DiskXmlNames.Group)),
        requiredFileSystem: ParseRequiredFileSystem(disk.Attribute(DiskXmlNames.RequiredFileSystem)),
        isEncryptionEnabled: ParseTrueFalse(disk.Attribute(DiskXmlNames.EncryptionEnabled)),
        isDiskEncrypted: ParseTrueFalse(disk.Attribute(DiskXmlNames.DiskEncrypted)));
    }

    private static string ParseString(XAttribute attribute)
    {
      // A missing attribute becomes an empty string, so callers cannot tell a missing value from
      // an empty one.
      return attribute?.Value ?? string.Empty;
    }

    private static long ParseLong(XAttribute attribute)
    {
      // A missing or unparsable value such as "12a" gives 0, which looks the same as a reported
      // zero; a negative value such as "-5" is kept.
      return attribute == null || !long.TryParse(attribute.Value, out var result) ? 0 : result;
    }

    private static int ParseInt(XAttribute attribute)
    {
      return attribute == null || !int.TryParse(attribute.Value, out var result) ? 0 : result;
    }

    private static CleanupPolicy ParseCleanupPolicy(XAttribute cleanupPolicyAttribute)
    {
      // A missing cleanup policy means None, while an unrecognised one means Unknown.
      if (cleanupPolicyAttribute == null)
      {
        return CleanupPolicy.None;
      }

      var attributeString = cleanupPolicyAttribute.Value;

      switch (attributeString.ToUpperInvariant())
      {
        case "NONE":
          return CleanupPolicy.None;
        case "FIFO":
          return CleanupPolicy.Fifo;
        default:
          Log.Error($"Unknown {nameof(CleanupPolicy)}: {attributeString}");
          return CleanupPolicy.Unknown;
      }
    }

    private static bool ParseYesNo(XAttribute yesOrNo)
    {
      return string.Equals(yesOrNo?.Value, YesString, StringComparison.OrdinalIgnoreCase);
    }

    private static bool ParseTrueFalse(XAttribute trueOrFalse)
    {
      // Matches bool.TrueString ("True") ignoring case; a missing value or any other text, "YES"
      // included, gives false.
      return string.Equals(trueOrFalse?.Value, bool.TrueString, StringComparison.OrdinalIgnoreCase);
    }

    private static DiskStatus ParseDiskStatus(XAttribute statusatAttribute)
    {
      // Unlike cleanup policy, a missing status maps to Unknown and not to a default state.
      if (statusatAttribute == null)
      {
        return DiskStatus.Unknown;
      }

      var attributeString = statusatAttribute.Value;

      // Upper-casing first makes "No Passphrase" match "NO PASSPHRASE"; the space is part of the
      // expected text.
      switch (attributeString.ToUpperInvariant())
      {
        case "OK":
          return DiskStatus.Ok;
        case "CONNECTED":
          return DiskStatus.Connected;
        case "DISCONNECTED":
          return DiskStatus.Disconnected;
        case "FAILED":
          return DiskStatus.Failed;
        case "NO PASSPHRASE":
          return DiskStatus.NoPassphrase;
        case "WRONG PASSPHRASE":
          return DiskStatus.WrongPassphrase;
        case "NOT ENCRYPTED":
          return DiskStatus.NotEncrypted;
        default:
          Log.Error($"Unknown {nameof(DiskStatus)}: {attributeString}");
          return DiskStatus.Unknown;
      }
    }

    private static RequiredFileSystem ParseRequiredFileSystem(XAttribute requiredFileSystemAttribute)
    {
      // A missing required file system means None; only unrecognised text gives Unknown.
      if (requiredFileSystemAttribute == null)
      {
        return RequiredFileSystem.None;
      }

      var attributeString = requiredFileSystemAttribute.Value;

      switch (attributeString.ToUpperInvariant())
      {
        case "NONE":
          return RequiredFileSystem.None;
        case "EXT4":
          return RequiredFileSystem.Ext4;
        case "VFAT":
          return RequiredFileSystem.Vfat;
        default:
          Log.Error($"Unknown {nameof(RequiredFileSystem)}: {attributeString}");
          return RequiredFileSystem.Unknown;
      }
    }
  }
}
