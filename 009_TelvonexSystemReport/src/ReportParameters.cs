namespace Telvonex.SystemReport
{
    /// <summary>
    /// What a plugin is given when it adds to a report: the folder it writes its files to.
    /// </summary>
    public class ReportParameters
    {
        public ReportParameters(string destinationFolder)
        {
            DestinationFolder = destinationFolder;
        }

        public string DestinationFolder { get; }
    }
}
