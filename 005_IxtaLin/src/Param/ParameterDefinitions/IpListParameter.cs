/*
 * A string parameter kind that adds no members of its own.
 */
namespace IxtaLin.Param.ParameterDefinitions
{
    public class IpListParameter : StringParameter
    {
        #region Constructors

        public IpListParameter() { }

        #endregion Constructors
    }
}
