namespace IxtaLin
{
    public static partial class Parameters
    {
        /// <summary> Configuration for notification actions. </summary>
        public class _Notify
        {
            /// <summary>
            /// This is the dotted prefix for notification settings and always ends in "Notify.".
            /// The FTP, HTTP and SMTP groups are built from it.
            /// </summary>
            private readonly string root;

            /// <summary>
            /// The parent root must end with a dot, because none is added before "Notify".
            /// </summary>
            internal _Notify(string parentRoot)
            {
                // For example, a parent root of "Root." gives "Root.Notify.".
                this.root = string.Format("{0}Notify.", parentRoot);
            }

            /// <summary> Send notification when device starts up, "1" if enabled, "0" if disabled</summary>
            public string AtBoot { get { return this.root + "AtBoot"; } }
            /// <summary> Must be IP address only, not host name. Only one space between each IP address.</summary>
            public string KnownIP { get { return this.root + "KnownIP"; } }
            /// <summary> Must be IP address only, not host name. Only one space between each IP address.</summary>
            public string KnownIPV6 { get { return this.root + "KnownIPV6"; } }
            /// <summary> The contents of this text field depend on which notification method be used, i.e. the contents is specific for HTTP, FTP or Email. None of these text nor the TextType itself has any meaning to the notification system, they serve only as a specification of the request sent to the receiver of the notification. Third party devices usually will not be totally supported, they are often tested with specific values of this Text and TextType parameters. Ex: for NwClock the contents should be HTTP, FTP or Email, together with the parameters HTTP_Server, FTP_Server or Email_Server to form a specific notification.</summary>
            public string TextField { get { return this.root + "TextField"; } }
            /// <summary> Type is serving the same purpose as the parameter TextField, the only supported values are HTTP, FTP, SMTP or raw</summary>
            public string TextType { get { return this.root + "TextType"; } }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _FTP FTP
            {
                // A new accessor is built on every read, rooted at "<notify root>FTP.".
                get { return new _FTP(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _HTTP HTTP
            {
                // A new accessor is built on every read, rooted at "<notify root>HTTP.".
                get { return new _HTTP(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _SMTP SMTP
            {
                // A new accessor is built on every read, rooted at "<notify root>SMTP.".
                get { return new _SMTP(this.root); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public class _FTP
            {
                /// <summary>
                /// This is the dotted prefix of the FTP notification group and always ends in
                /// "FTP.".
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The notify root passed in already ends with a dot.
                /// </summary>
                internal _FTP(string parentRoot)
                {
                    // For example, "Root.Notify." gives "Root.Notify.FTP.".
                    this.root = string.Format("{0}FTP.", parentRoot);
                }

                /// <summary> Can be set to either "true" or "false", where true is enabled.</summary>
                public string Enabled { get { return this.root + "Enabled"; } }
                /// <summary> No description available.</summary>
                public string HostName { get { return this.root + "HostName"; } }
                /// <summary> Can be set to either "true" or "false", where true is using passive mode.</summary>
                public string PassiveMode { get { return this.root + "PassiveMode"; } }
                /// <summary> No description available.</summary>
                public string Password { get { return this.root + "Password"; } }
                /// <summary>
                /// This is the FTP server port, joined onto the same prefix as the other FTP
                /// settings.
                /// </summary>
                public string Port { get { return this.root + "Port"; } }
                /// <summary>
                /// This is the FTP upload path setting, joined onto the same prefix.
                /// </summary>
                public string UploadPath { get { return this.root + "UploadPath"; } }
                /// <summary>
                /// This is the FTP user name setting, joined onto the same prefix.
                /// </summary>
                public string UserName { get { return this.root + "UserName"; } }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public class _HTTP
            {
                /// <summary>
                /// This is the dotted prefix of the HTTP notification group and always ends in
                /// "HTTP.".
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The notify root passed in already ends with a dot.
                /// </summary>
                internal _HTTP(string parentRoot)
                {
                    // For example, "Root.Notify." gives "Root.Notify.HTTP.".
                    this.root = string.Format("{0}HTTP.", parentRoot);
                }

                /// <summary> When set to "1" use an HTTP connection with custom header information instead of a standard POST which is done when this parameter is set to "0".</summary>
                public string Custom { get { return this.root + "Custom"; } }
                /// <summary> Can be set to either "true" or "false", where true is enabled.</summary>
                public string Enabled { get { return this.root + "Enabled"; } }
                /// <summary> No description available.</summary>
                public string Password { get { return this.root + "Password"; } }
                /// <summary> IP address of proxy server</summary>
                public string Proxy { get { return this.root + "Proxy"; } }
                /// <summary> Password to proxy server.</summary>
                public string ProxyPass { get { return this.root + "ProxyPass"; } }
                /// <summary> No description available.</summary>
                public string ProxyPort { get { return this.root + "ProxyPort"; } }
                /// <summary> User name on proxy server.</summary>
                public string ProxyUser { get { return this.root + "ProxyUser"; } }
                /// <summary> No description available.</summary>
                public string URL { get { return this.root + "URL"; } }
                /// <summary> No description available.</summary>
                public string UserName { get { return this.root + "UserName"; } }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public class _SMTP
            {
                /// <summary>
                /// This is the dotted prefix of the SMTP notification group and always ends in
                /// "SMTP.".
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The notify root passed in already ends with a dot.
                /// </summary>
                internal _SMTP(string parentRoot)
                {
                    // For example, "Root.Notify." gives "Root.Notify.SMTP.".
                    this.root = string.Format("{0}SMTP.", parentRoot);
                }

                /// <summary> Can be set to either "true" or "false", where true is enabled.</summary>
                public string Enabled { get { return this.root + "Enabled"; } }
                /// <summary> E-mail address of sender</summary>
                public string FromEmail { get { return this.root + "FromEmail"; } }
                /// <summary> Text in Subject header</summary>
                public string Subject { get { return this.root + "Subject"; } }
                /// <summary> E-mail address of recipient or recipients if more than one, each e-mail address has to be separated by a space "\x20"</summary>
                public string ToEmail { get { return this.root + "ToEmail"; } }
            }
        }
    }
}
