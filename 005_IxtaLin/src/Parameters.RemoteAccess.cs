/*
 * Builds remote-access parameter names under a "RemoteAccess." segment. Every member returns only
 * a name string; none reads or holds a stored value, including the secret, token and password
 * names.
 */
namespace IxtaLin
{
    using Telvonex.Core.Contracts;
    using System;


    public static partial class Parameters
    {
        public class _RemoteAccess
        {
            private readonly String root;
            internal _RemoteAccess(String parentRoot) { root = String.Format("{0}RemoteAccess.", parentRoot); }
            /// <summary>
            /// ACCWSAddress(2) gives "&lt;root&gt;ACCWSAddress2", which is the same as the
            /// ACCWSAddress2 property. The index is passed to Parameter.Requires before the name is
            /// built.
            /// </summary>
            public String ACCWSAddress(Int32 index)
            {
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                return root + String.Format("ACCWSAddress{0}", index.ToString());
            }
            /// <summary>
            /// Returns the root followed by "*", with no "ACCWSAddress" text before the star.
            /// </summary>
            public String ACCWSAddress_All { get { return root + "*"; } }
            public String ACCWSAddress2 { get { return root + "ACCWSAddress2"; } }
            public String ACCWSSecret { get { return root + "ACCWSSecret"; } }
            public String ACCWSToken { get { return root + "ACCWSToken"; } }
            public String OneTimeSetup { get { return root + "OneTimeSetup"; } }
            public String ProxyEnable { get { return root + "ProxyEnable"; } }
            public String ProxyHost { get { return root + "ProxyHost"; } }
            public String ProxyPassword { get { return root + "ProxyPassword"; } }
            public String ProxyPort { get { return root + "ProxyPort"; } }
            public String ProxyType { get { return root + "ProxyType"; } }
            public String ProxyUsername { get { return root + "ProxyUsername"; } }
            public String fingerprint { get { return root + "fingerprint"; } }
        }
    }
}
