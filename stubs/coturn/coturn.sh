#!/usr/bin/env bash
# Starts Debian's coturn (apt-get install coturn) as the TURN/STUN server that 004_TelvonexRemoteAccess's relay
# tests and example use: TCP relay (RFC 6062) and STUN on 127.0.0.1:13478, long-term credentials telvonex/telvonex,
# loopback peers allowed (everything runs on this machine). Runs in the foreground; put it in the background with &.
set -euo pipefail
exec turnserver -n \
  --listening-ip=127.0.0.1 --relay-ip=127.0.0.1 --listening-port="${TURN_PORT:-13478}" \
  --lt-cred-mech --user="${TURN_USER:-telvonex}:${TURN_PASSWORD:-telvonex}" --realm=telvonex.test \
  --allow-loopback-peers --no-tls --no-dtls --no-cli --no-udp-relay \
  --min-port=49152 --max-port=65000 --log-file=stdout --simple-log
