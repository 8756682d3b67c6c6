namespace IxtaLin.Param.ParameterDefinitions
{
    /// <summary>
    /// The device's parameter definitions: model, firmware version and the group tree under one root.
    /// </summary>
    public class ParameterTree
    {
        public string Model { get; set; }

        public string FirmwareVersion { get; set; }

        public Group RootNode { get; set; }
    }
}
