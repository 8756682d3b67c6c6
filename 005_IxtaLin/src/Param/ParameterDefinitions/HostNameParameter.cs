/*
 * A string parameter kind that adds no members of its own.
 */
namespace IxtaLin.Param.ParameterDefinitions
{
    public class HostNameParameter : StringParameter
    {
        #region Constructors

        public HostNameParameter() { }

        #endregion Constructors
    }
}
