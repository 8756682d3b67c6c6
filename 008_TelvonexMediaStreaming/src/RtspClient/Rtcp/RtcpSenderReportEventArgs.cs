/*
 * Carries a parsed sender report to subscribers of the parser's event.
 */
using System;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.RtspClient.Rtcp;

internal class RtcpSenderReportEventArgs : EventArgs
{
    private readonly RtcpSenderReport senderReport;

    public RtcpSenderReportEventArgs(RtcpSenderReport senderReport)
    {
        this.senderReport = senderReport;
    }

    public RtcpSenderReport SenderReport => senderReport;
}
