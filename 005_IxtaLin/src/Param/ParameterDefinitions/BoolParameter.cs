/*
 * Holds a boolean parameter's current value and the two strings paired with true and false.
 */
namespace IxtaLin.Param.ParameterDefinitions
{
    public class BoolParameter: Parameter
    {
        #region Properties

        public bool Value { get; set; }
        public string TrueValue { get; set; }
        public string FalseValue { get; set; }

        #endregion Properties
    }
}
