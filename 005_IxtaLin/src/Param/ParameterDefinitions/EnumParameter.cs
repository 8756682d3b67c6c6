/*
 * Extends the string parameter with a list of string key-value pairs, which the constructor
 * creates empty so callers can add to it without a null check.
 */
using System.Collections.Generic;

namespace IxtaLin.Param.ParameterDefinitions
{
    public class EnumParameter : StringParameter
    {
        #region Constructors

        public EnumParameter()
        {
            ValueList = new List<KeyValuePair<string,string>>();
        }

        #endregion Constructors

        #region Properties

        public IList<KeyValuePair<string,string>> ValueList { get; private set; }

        #endregion Properties
    }
}
