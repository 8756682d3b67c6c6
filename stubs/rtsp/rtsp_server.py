#!/usr/bin/python3
# Stand-in for a camera's RTSP server (008_TelvonexMediaStreaming tests and example).
# Debian's gst-rtsp-server (python3-gi, gir1.2-gst-rtsp-server-1.0) serving a test picture
# encoded as H.264 (videotestsrc ! x264enc ! rtph264pay) at rtsp://127.0.0.1:PORT/test, over
# RTSP/TCP (interleaved) and RTSP tunnelled in HTTP on the same port.
# Usage: rtsp_server.py PORT [none|basic|digest] [USER PASSWORD]
import sys

import gi

gi.require_version("Gst", "1.0")
gi.require_version("GstRtspServer", "1.0")
gi.require_version("GstRtsp", "1.0")
from gi.repository import GLib, Gst, GstRtsp, GstRtspServer  # noqa: E402


def main():
    port = sys.argv[1] if len(sys.argv) > 1 else "8554"
    auth_mode = sys.argv[2] if len(sys.argv) > 2 else "none"
    user = sys.argv[3] if len(sys.argv) > 3 else "user"
    password = sys.argv[4] if len(sys.argv) > 4 else "pass"

    Gst.init(None)
    server = GstRtspServer.RTSPServer()
    server.set_address("127.0.0.1")
    server.set_service(port)

    factory = GstRtspServer.RTSPMediaFactory()
    factory.set_launch(
        "( videotestsrc is-live=true pattern=ball "
        "! video/x-raw,width=160,height=120,framerate=10/1 "
        "! x264enc tune=zerolatency speed-preset=ultrafast key-int-max=10 "
        "! video/x-h264,profile=baseline "
        "! rtph264pay name=pay0 pt=96 config-interval=1 )")
    factory.set_shared(True)
    factory.set_protocols(GstRtsp.RTSPLowerTrans.TCP)

    if auth_mode in ("basic", "digest"):
        auth = GstRtspServer.RTSPAuth()
        token = GstRtspServer.RTSPToken()
        token.set_string(GstRtspServer.RTSP_TOKEN_MEDIA_FACTORY_ROLE, user)
        if auth_mode == "basic":
            auth.set_supported_methods(GstRtsp.RTSPAuthMethod.BASIC)
            auth.add_basic(GstRtspServer.RTSPAuth.make_basic(user, password), token)
        else:
            auth.set_supported_methods(GstRtsp.RTSPAuthMethod.DIGEST)
            auth.add_digest(user, password, token)
        server.set_auth(auth)
        permissions = GstRtspServer.RTSPPermissions()
        permissions.add_role_from_structure(Gst.Structure.new_from_string(
            user + ", media.factory.access=(boolean)true, media.factory.construct=(boolean)true"))
        factory.set_permissions(permissions)

    server.get_mount_points().add_factory("/test", factory)
    server.attach(None)
    print("rtsp://127.0.0.1:%s/test (%s)" % (port, auth_mode), flush=True)
    GLib.MainLoop().run()


if __name__ == "__main__":
    main()
