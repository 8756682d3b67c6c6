/*
 * Produces SMTP parameter names as dotted strings under parentRoot + "SMTP.". Mail-server, port
 * and SSL settings appear in two forms: index methods that append the index to a fixed stem, and
 * fixed "2" properties. Authentication and SSL return child builders that add another segment, and
 * their A and S methods add one numbered entry segment. Each step only concatenates strings, so
 * with a parent root of "A." the chain Authentication.A(0).UserName yields
 * "A.SMTP.Authentication.A0.UserName".
 */
using System;
using Telvonex.Core.Contracts;

namespace IxtaLin
{
    public static partial class Parameters
    {
        public class _SMTP
        {
            private readonly string root;
            internal _SMTP(string parentRoot)
            {
                this.root = string.Format("{0}SMTP.", parentRoot);
            }
            public string FromEmail => this.root + "FromEmail";
            /// <summary>
            /// Appends the index straight after the stem with no dot, so MailServer(2) gives root +
            /// "MailServer2", the same string as the MailServer2 property. The index &gt;= 0
            /// condition goes to Parameter.Requires before the name is built.
            /// </summary>
            public string MailServer(int index)
            {
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                return this.root + string.Format("MailServer{0}", index.ToString());
            }
            /// <summary>
            /// Puts "*" directly after the SMTP prefix with no stem, for example "A.SMTP.*".
            /// </summary>
            public string MailServer_All => this.root + "*";
            public string MailServer2 => this.root + "MailServer2";
            /// <summary>
            /// Follows the same pattern as MailServer: MailServerPort(1) gives root +
            /// "MailServerPort1".
            /// </summary>
            public string MailServerPort(int index)
            {
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                return this.root + string.Format("MailServerPort{0}", index.ToString());
            }
            public string MailServerPort_All => this.root + "*";
            public string MailServerPort2 => this.root + "MailServerPort2";
            /// <summary>
            /// MailServerSSL(0) gives root + "MailServerSSL0"; index 2 matches MailServerSSL2.
            /// </summary>
            public string MailServerSSL(int index)
            {
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                return this.root + string.Format("MailServerSSL{0}", index.ToString());
            }
            public string MailServerSSL_All => this.root + "*";
            public string MailServerSSL2 => this.root + "MailServerSSL2";
            /// <summary>
            /// A new builder is made on each access from the current prefix. It holds only that
            /// string, so repeated access produces equal names.
            /// </summary>
            public _Authentication Authentication => new _Authentication(this.root);
            public _SSL SSL => new _SSL(this.root);

            public class _Authentication
            {
                private readonly string root;
                internal _Authentication(string parentRoot)
                {
                    this.root = string.Format("{0}Authentication.", parentRoot);
                }
                /// <summary>
                /// Passes the index as text so that _A can form the segment "A" + index. A_All
                /// passes "*" instead.
                /// </summary>
                public _A A(int index)
                {
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    return new _A(this.root, index.ToString());
                }
                public _A A_All => new _A(this.root, "*");

                public class _A
                {
                    private readonly string root;
                    internal _A(string parentRoot, string template)
                    {
                        // string.Equals here is ordinal, so only the exact template "*" loses the
                        // infix. A_All gives the segment "*." and A(3) gives "A3.".
                        var infix = template.Equals("*") ? string.Empty : "A";
                        this.root = string.Format("{0}{1}{2}.", parentRoot, infix, template);
                    }
                    public string Enabled => this.root + "Enabled";
                    public string POPServer => this.root + "POPServer";
                    public string Password => this.root + "Password";
                    public string UsePOP => this.root + "UsePOP";
                    public string UserName => this.root + "UserName";
                    public string WeakestMethod => this.root + "WeakestMethod";
                }
            }
            /// <summary>
            /// Adds the "SSL." segment after the SMTP prefix, separate from the MailServerSSL
            /// leaves that sit directly under it.
            /// </summary>
            public class _SSL
            {
                private readonly string root;
                internal _SSL(string parentRoot)
                {
                    this.root = string.Format("{0}SSL.", parentRoot);
                }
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
                        // S(1).RootCertificate gives "A.SMTP.SSL.S1.RootCertificate", and
                        // S_All.RootCertificate gives "A.SMTP.SSL.*.RootCertificate".
                        var infix = template.Equals("*") ? string.Empty : "S";
                        this.root = string.Format("{0}{1}{2}.", parentRoot, infix, template);
                    }
                    public string ClientCertificate => this.root + "ClientCertificate";
                    public string ClientPrivateKey => this.root + "ClientPrivateKey";
                    public string ClientPrivateKeyPasswd => this.root + "ClientPrivateKeyPasswd";
                    public string RootCertificate => this.root + "RootCertificate";
                }
            }
        }
    }
}
