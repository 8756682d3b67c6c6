namespace Telvonex.Web.Rmr
{
    /// <summary>
    /// This holds usage for one report. RmrService copies it field by field into
    /// UpdateRalnonoRemoteAccessRequest, so a new field must be added there too.
    /// </summary>
    public class RmrReport
    {
        public RmrReport(string ralnonoSessionId, string serverId, int secondsStreamed, string transport, int bytes)
        {
            this.RalnonoSessionId = ralnonoSessionId;
            this.ServerId = serverId;
            this.SecondsStreamed = secondsStreamed;
            this.Transport = transport;
            this.Bytes = bytes;
        }

        public string RalnonoSessionId { get; }

        public string ServerId { get; }

        public int SecondsStreamed { get; }

        public string Transport { get; }

        public int Bytes { get; }
    }
}
