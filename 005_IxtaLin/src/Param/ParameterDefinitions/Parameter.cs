/*
 * Base for the concrete parameter kinds. It adds a display name, access and visibility flags and a
 * security level to the node's name data. It formats itself as "Parameter" followed by its name,
 * using the invariant culture so the text does not change with the current culture.
 */
using System.Globalization;

namespace IxtaLin.Param.ParameterDefinitions
{
    public abstract class Parameter : Node
    {
        #region Constructors

        protected Parameter() { }

        #endregion Constructors

        #region Properties

        public string NiceName { get; set; }

        public bool ReadOnly { get; set; }

        public bool WriteOnly { get; set; }

        public bool Hidden { get; set; }

        public bool Const { get; set; }

        public bool NoSync { get; set; }

        public bool Internal { get; set; }

        public string SecurityLevel { get; set; }
        #endregion Properties

        #region Methods

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture,
                                 "Parameter {0}", Name);
        }

        #endregion Methods
    }
}
