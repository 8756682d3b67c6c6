using Telvonex.Aiv.RecordingEngineAmp;

namespace Telvonex.Aiv.Windows.Logic.Private
{
    /// <summary>
    /// The engine settings every test of a run records with.
    /// </summary>
    internal class AivRecordingEngineSetup : IAivRecordingEngineSetup
    {
        public RecordingEngineSettings GetRecordEngineSettings()
        {
            return new RecordingEngineSettings();
        }
    }
}
