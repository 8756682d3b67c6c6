/*
 * Builds storage parameter names under parentRoot + "Storage.". MountDir sits directly under that
 * prefix. Per-device settings go through S(index) or S_All, which add an entry segment before each
 * leaf. For a parent root of "A.", S(0).MountOnBoot is "A.Storage.S0.MountOnBoot" and S_All.DiskID
 * is "A.Storage.*.DiskID".
 */
using System;
using Telvonex.Core.Contracts;

namespace IxtaLin
{
    public static partial class Parameters
    {
        public class _Storage
        {
            private readonly string root;
            internal _Storage(string parentRoot)
            {
                this.root = string.Format("{0}Storage.", parentRoot);
            }
            public string MountDir => this.root + "MountDir";
            /// <summary>
            /// Parameter.Requires receives index &gt;= 0 before the index text is handed to _S.
            /// </summary>
            public _S S(int index)
            {
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                return new _S(this.root, index.ToString());
            }
            public _S S_All => new _S(this.root, "*");

            public class _S
            {
                private readonly string root;
                internal _S(string parentRoot, string template)
                {
                    // Only the exact "*" template skips the S infix. Every numeric template
                    // becomes "S" + number, followed by a dot.
                    var infix = template.Equals("*") ? string.Empty : "S";
                    this.root = string.Format("{0}{1}{2}.", parentRoot, infix, template);
                }
                public string AutoRepair => this.root + "AutoRepair";
                public string CleanupLevel => this.root + "CleanupLevel";
                public string CleanupMaxAge => this.root + "CleanupMaxAge";
                public string CleanupPolicyActive => this.root + "CleanupPolicyActive";
                public string DeviceNode => this.root + "DeviceNode";
                public string DiskID => this.root + "DiskID";
                public string Enabled => this.root + "Enabled";
                public string ExtraMountOptions => this.root + "ExtraMountOptions";
                public string FileSystem => this.root + "FileSystem";
                public string FriendlyName => this.root + "FriendlyName";
                public string Locked => this.root + "Locked";
                public string MountOnBoot => this.root + "MountOnBoot";
                public string MountPointPermissions => this.root + "MountPointPermissions";
                public string RequiredFileSystem => this.root + "RequiredFileSystem";
            }
        }
    }
}
