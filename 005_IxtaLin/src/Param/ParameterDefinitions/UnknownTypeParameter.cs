namespace IxtaLin.Param.ParameterDefinitions
{
    /// <summary>
    /// A parameter of a type this library does not know; RawType names the device's type element.
    /// </summary>
    public class UnknownTypeParameter : Parameter
    {
        public string Value { get; set; }

        public string RawType { get; set; }
    }
}
