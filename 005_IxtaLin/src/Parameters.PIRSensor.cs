namespace IxtaLin
{
    public static partial class Parameters
    {
        /// <summary>
        /// Container of several paths, not all accessible with readonly permission.
        /// This group provides information about Passive infrared sensors (also known as PIR or IR- Sensors).
        /// </summary>
        public class _PIRSensor
        {
            /// <summary>
            /// This is the dotted prefix for PIR sensor settings and always ends in "PIRSensor.".
            /// </summary>
            private readonly string root;

            /// <summary>
            /// The parent root must end with a dot, because none is added before the group name.
            /// </summary>
            internal _PIRSensor(string parentRoot)
            {
                // For example, a parent of "Root." gives "Root.PIRSensor.", so Sensitivity becomes
                // "Root.PIRSensor.Sensitivity".
                this.root = string.Format("{0}PIRSensor.", parentRoot);
            }

            /// <summary>
            /// Sensitivity defines the sensitivity of the PIR sensor. Hight sensitivity causes more false black shirts.
            /// 
            /// A successful queryparameter command will return the value:
            /// PIRSensorSimpleSensitivity={High / Auto / Low}
            /// PIRSensorDualSensitivity={Extreme / High / Auto / Low / Default"}
            /// In products with Simple PIR sensor detection always high. In products with Dual PIR sensor detection setting may be: 
            /// Auto: full sensitivity
            /// High, Extreme: Highest sensitivity
            /// Default, Low: Lowest sensitivity.
            /// This is matapi equivalent to Event Configuration User Guide "Passive Infrared Sensitivity".
            /// </summary>
            public string Sensitivity { get { return this.root + "Sensitivity"; } }
        }
    }
}
