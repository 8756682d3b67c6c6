#!/usr/bin/env bash
# Starts Debian's tinyproxy in the foreground with stubs/tinyproxy/tinyproxy.conf (127.0.0.1:13128, CONNECT to
# the TURN port 13478 only), for 004_TelvonexRemoteAccess's connect-through-proxy test. Background it with &.
set -euo pipefail
exec tinyproxy -d -c "$(dirname "$0")/tinyproxy.conf"
