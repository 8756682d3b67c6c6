/*
 * Builds parameter names for one fixed serial channel under parentRoot + "Sersrvd.COM2.". The
 * outer class only holds its prefix and passes it to the COM2 child. Every COM2 property appends a
 * leaf, so with a parent root of "A.", ListenerPort gives "A.Sersrvd.COM2.ListenerPort". There is
 * no index or wildcard form.
 */
namespace IxtaLin
{
    public static partial class Parameters
    {
        public class _Sersrvd
        {
            private readonly string root;
            internal _Sersrvd(string parentRoot)
            {
                this.root = string.Format("{0}Sersrvd.", parentRoot);
            }
            /// <summary>
            /// COM2 is a fixed segment, not an indexed entry. Each access creates a new _COM2 from
            /// this prefix.
            /// </summary>
            public _COM2 COM2 => new _COM2(this.root);

            public class _COM2
            {
                private readonly string root;
                internal _COM2(string parentRoot)
                {
                    this.root = string.Format("{0}COM2.", parentRoot);
                }
                public string AllowedIPAddresses => this.root + "AllowedIPAddresses";
                public string AllowedUsers => this.root + "AllowedUsers";
                public string BaudRate => this.root + "BaudRate";
                public string ConnectTo => this.root + "ConnectTo";
                public string DataBits => this.root + "DataBits";
                public string Device => this.root + "Device";
                public string ListenerPort => this.root + "ListenerPort";
                public string Mode => this.root + "Mode";
                public string Parity => this.root + "Parity";
                public string RS485Mode => this.root + "RS485Mode";
                /// <summary>
                /// The leaf keeps its lowercase "duplex" as written, separate from RS485Mode.
                /// </summary>
                public string RS485duplex => this.root + "RS485duplex";
                public string StopBits => this.root + "StopBits";
                public string TelnetOptions => this.root + "TelnetOptions";
                public string Timeout => this.root + "Timeout";
            }
        }
    }
}
