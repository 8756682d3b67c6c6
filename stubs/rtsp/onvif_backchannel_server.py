#!/usr/bin/python3
# Stand-in for a camera with an ONVIF audio back-channel (008_TelvonexMediaStreaming tests):
# Debian's gst-rtsp-server ONVIF media factory at rtsp://127.0.0.1:PORT/test, a test picture
# (H.264) to the client and a PCMU back-channel (sendonly in the SDP, offered when the client
# sends "Require: www.onvif.org/ver20/backchannel") whose RTP payload is written to OUTFILE.
# Usage: onvif_backchannel_server.py PORT OUTFILE
import sys

import gi

gi.require_version("Gst", "1.0")
gi.require_version("GstRtsp", "1.0")
gi.require_version("GstRtspServer", "1.0")
from gi.repository import GLib, Gst, GstRtsp, GstRtspServer  # noqa: E402


def main():
    port = sys.argv[1]
    outfile = sys.argv[2]

    Gst.init(None)
    server = GstRtspServer.RTSPOnvifServer()
    server.set_address("127.0.0.1")
    server.set_service(port)

    factory = GstRtspServer.RTSPOnvifMediaFactory()
    factory.set_launch(
        "( videotestsrc is-live=true ! video/x-raw,width=160,height=120,framerate=10/1 "
        "! x264enc tune=zerolatency speed-preset=ultrafast key-int-max=10 ! video/x-h264,profile=baseline "
        "! rtph264pay name=pay0 pt=96 config-interval=1 )")
    factory.set_backchannel_launch(
        "( capsfilter caps=\"application/x-rtp,media=audio,payload=0,clock-rate=8000,encoding-name=PCMU\" "
        "name=depay_backchannel ! rtppcmudepay ! filesink location=%s buffer-mode=unbuffered async=false )" % outfile)
    factory.set_shared(False)
    factory.set_media_gtype(GstRtspServer.RTSPOnvifMedia)
    factory.set_protocols(GstRtsp.RTSPLowerTrans.TCP)

    server.get_mount_points().add_factory("/test", factory)
    server.attach(None)
    print("rtsp://127.0.0.1:%s/test (ONVIF back-channel)" % port, flush=True)
    GLib.MainLoop().run()


if __name__ == "__main__":
    main()
