/*
 * Immutable record of an installed camera application's identity, run status, license state and
 * descriptive details, with its arguments checked once in the constructor.
 */
using System;

using Telvonex.Core.Contracts;

namespace IxtaLin.Applications
{
    public class CameraApplicationV2
    {
        public CameraApplicationV2(string name, string configurationPage, ApplicationStatus status, ApplicationLicenseStatus license,
            string applicationId, string version, string vendor, string niceName, DateTime? licenseExpirationDate, string validationResult)
        {
            // Name must hold non-whitespace text, while configuration page, version, vendor and
            // display name only need to be non-null, so empty strings pass these guards.
            Parameter.RequiresNotNullOrWhiteSpace(name, nameof(name));
            Parameter.RequiresNotNull(configurationPage, nameof(configurationPage));
            Parameter.RequiresNotNull(version, nameof(version));
            Parameter.RequiresNotNull(vendor, nameof(vendor));
            Parameter.RequiresNotNull(niceName, nameof(niceName));

            this.Name = name;
            this.ConfigurationPage = configurationPage;
            this.Status = status;
            this.License = license;
            // A null identifier is normalised to an empty string, so ApplicationId is never null.
            this.ApplicationId = applicationId ?? string.Empty;
            this.Version = version;
            this.Vendor = vendor;
            this.NiceName = niceName;
            // The expiry date and validation result are not checked and may stay null.
            this.LicenseExpirationDate = licenseExpirationDate;
            this.ValidationResult = validationResult;
        }

        public string Name { get; private set; }

        public string ConfigurationPage { get; private set; }

        public ApplicationStatus Status { get; private set; }

        public ApplicationLicenseStatus License { get; private set; }

        public string ApplicationId { get; private set; }

        public string Version { get; private set; }

        public string Vendor { get; private set; }

        public string NiceName { get; private set; }

        public DateTime? LicenseExpirationDate { get; private set; }

        public string ValidationResult { get; private set; }
    }
}
