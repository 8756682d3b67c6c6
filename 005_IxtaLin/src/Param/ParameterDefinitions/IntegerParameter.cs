/*
 * Holds an optional integer value with an optional minimum and maximum. It also keeps a list of
 * ranges whose lower bound is required and whose upper bound may be null; this list starts empty.
 */
using System.Collections.Generic;

namespace IxtaLin.Param.ParameterDefinitions
{
    public class IntegerParameter : Parameter
    {
        #region Constructors

        public IntegerParameter()
        {
            ValueRanges = new List<KeyValuePair<int, int?>>();
        }
        #endregion Constructors

        #region Properties

        public int? Value { get; set; }

        public int? MaxValue { get; set; }

        public int? MinValue { get; set; }

        public IList<KeyValuePair<int, int?>> ValueRanges { get; private set; }

        #endregion Properties
    }
}
