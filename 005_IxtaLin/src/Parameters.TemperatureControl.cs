/*
 * Builds temperature-control parameter names under parentRoot + "TemperatureControl.". Sensor, Fan
 * and Heater each add their own segment. Sensor and Fan then take an index or wildcard to form an
 * entry segment, and the entry's leaves follow it. With a parent root of "A.",
 * Sensor.S(1).TriggerHigh yields "A.TemperatureControl.Sensor.S1.TriggerHigh" and
 * Fan.F(0).ControlPolicyLimit yields "A.TemperatureControl.Fan.F0.ControlPolicyLimit".
 */
using System;
using Telvonex.Core.Contracts;

namespace IxtaLin
{
    public static partial class Parameters
    {
        public partial class _TemperatureControl
        {
            private readonly string root;
            internal _TemperatureControl(string parentRoot)
            {
                this.root = string.Format("{0}TemperatureControl.", parentRoot);
            }
            /// <summary>
            /// Each child is constructed fresh from this prefix on every read. Heater gets the same
            /// prefix as Sensor and Fan.
            /// </summary>
            public _Sensor Sensor => new _Sensor(this.root);
            public _Fan Fan => new _Fan(this.root);
            public _Heater Heater => new _Heater(this.root);

            public class _Sensor
            {
                private readonly string root;
                internal _Sensor(string parentRoot)
                {
                    this.root = string.Format("{0}Sensor.", parentRoot);
                }
                /// <summary>
                /// The non-negative index check goes to Parameter.Requires before the index text
                /// reaches _S.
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
                        // Numeric templates become "S" + index; "*" yields the wildcard segment
                        // "*.".
                        var infix = template.Equals("*") ? string.Empty : "S";
                        this.root = string.Format("{0}{1}{2}.", parentRoot, infix, template);
                    }
                    public string Name => this.root + "Name";
                    public string TriggerHigh => this.root + "TriggerHigh";
                    public string TriggerLow => this.root + "TriggerLow";
                }
            }
            public partial class _Fan
            {
                private readonly string root;
                internal _Fan(string parentRoot)
                {
                    this.root = string.Format("{0}Fan.", parentRoot);
                }
                /// <summary>
                /// The same pattern as Sensor.S: F(2) leads to the prefix
                /// "A.TemperatureControl.Fan.F2.".
                /// </summary>
                public _F F(int index)
                {
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    return new _F(this.root, index.ToString());
                }
                public _F F_All => new _F(this.root, "*");

                public partial class _F
                {
                    private readonly string root;
                    internal _F(string parentRoot, string template)
                    {
                        // Only "*" drops the F infix, so F_All.ManualControlDuration is
                        // "A.TemperatureControl.Fan.*.ManualControlDuration".
                        var infix = template.Equals("*") ? string.Empty : "F";
                        this.root = string.Format("{0}{1}{2}.", parentRoot, infix, template);
                    }
                    public string ControlPolicyDelta => this.root + "ControlPolicyDelta";
                    public string ControlPolicyHumidityLimit => this.root + "ControlPolicyHumidityLimit";
                    public string ControlPolicyLimit => this.root + "ControlPolicyLimit";
                    public string ManualControlDuration => this.root + "ManualControlDuration";
                }
            }
        }
    }
}
