/*
 * Source of a RecordingEngineSettings, the settings type IRecordingEngine.StartAsync takes.
 */
using Telvonex.Aiv.RecordingEngineAmp;

namespace Telvonex.Aiv.Windows.Logic
{
    internal interface IAivRecordingEngineSetup
    {
        RecordingEngineSettings GetRecordEngineSettings();
    }
}
