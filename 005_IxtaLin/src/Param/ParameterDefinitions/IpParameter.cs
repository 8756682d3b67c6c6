/*
 * A string parameter kind that adds no members of its own.
 */
namespace IxtaLin.Param.ParameterDefinitions
{
    public class IpParameter : StringParameter
    {
        #region Constructors

        public IpParameter() { }

        #endregion Constructors
    }
}
