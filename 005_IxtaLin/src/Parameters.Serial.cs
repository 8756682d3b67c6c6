/*
 * Builds serial parameter names under parentRoot + "Serial.". Port purposes use an indexed stem.
 * RS485 is a single fixed child, and Ser(index) or Ser_All gives a per-port builder whose leaves
 * follow an entry segment. Both RS485 and the per-port builder expose Bias and Termination leaves,
 * and they are told apart only by their segment: RS485.Bias is "A.Serial.RS485.Bias", while
 * Ser(0).Bias is "A.Serial.Ser0.Bias".
 */
using System;
using Telvonex.Core.Contracts;

namespace IxtaLin
{
    public static partial class Parameters
    {
        public class _Serial
        {
            private readonly string root;
            internal _Serial(string parentRoot)
            {
                this.root = string.Format("{0}Serial.", parentRoot);
            }
            public string NbrOfPorts => this.root + "NbrOfPorts";
            /// <summary>
            /// Appends the index straight to "PurposePort", so index 1 gives root + "PurposePort1".
            /// </summary>
            public string PurposePort(int index)
            {
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                return this.root + string.Format("PurposePort{0}", index.ToString());
            }
            /// <summary>
            /// Yields the Serial prefix plus "*", for example "A.Serial.*".
            /// </summary>
            public string PurposePort_All => this.root + "*";
            public _RS485 RS485 => new _RS485(this.root);

            /// <summary>
            /// The index &gt;= 0 condition goes to Parameter.Requires before _Ser receives the
            /// index as text.
            /// </summary>
            public _Ser Ser(int index)
            {
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                return new _Ser(this.root, index.ToString());
            }
            public _Ser Ser_All => new _Ser(this.root, "*");

            public class _RS485
            {
                private readonly string root;
                internal _RS485(string parentRoot)
                {
                    this.root = string.Format("{0}RS485.", parentRoot);
                }
                public string Bias => this.root + "Bias";
                public string Termination => this.root + "Termination";
            }
            public class _Ser
            {
                private readonly string root;
                internal _Ser(string parentRoot, string template)
                {
                    // The infix here is three letters, so Ser(4) gives the segment "Ser4.". Only
                    // "*" omits it.
                    var infix = template.Equals("*") ? string.Empty : "Ser";
                    this.root = string.Format("{0}{1}{2}.", parentRoot, infix, template);
                }
                public string BaudRate => this.root + "BaudRate";
                public string Bias => this.root + "Bias";
                public string DataBits => this.root + "DataBits";
                public string Parity => this.root + "Parity";
                public string PortMode => this.root + "PortMode";
                public string StopBits => this.root + "StopBits";
                public string Termination => this.root + "Termination";
            }
        }
    }
}
