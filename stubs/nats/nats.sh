#!/usr/bin/env bash
# Stand-in setup for part 014's message broker (not part of the product): runs Debian's nats-server
# (apt-get install nats-server openssl) on 127.0.0.1 with TLS and client-certificate verification,
# using a test CA, a server certificate and a client certificate made here with openssl.
#   nats.sh start [PORT] [DIR]   make the certificates in DIR if missing, start the server in the background
#   nats.sh stop  [PORT] [DIR]   stop the server started for PORT
# PORT defaults to 14222, DIR to /tmp/telvonex-nats. Files in DIR: ca.pem, server.pem/server-key.pem,
# client.pem/client-key.pem (the client certificate for the library's connection settings).
set -euo pipefail
cmd=${1:-start}; port=${2:-14222}; dir=${3:-/tmp/telvonex-nats}
mkdir -p "$dir"; cd "$dir"

make_certs() {
  [ -f client-key.pem ] && return 0
  openssl req -x509 -newkey rsa:2048 -nodes -days 30 -subj "/CN=Telvonex Test CA" \
    -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" \
    -keyout ca-key.pem -out ca.pem 2>/dev/null
  for name in server client; do
    if [ $name = server ]; then
      ext="subjectAltName=IP:127.0.0.1,DNS:localhost
extendedKeyUsage=serverAuth"
    else
      ext="extendedKeyUsage=clientAuth"
    fi
    openssl req -newkey rsa:2048 -nodes -subj "/CN=telvonex-$name" -keyout $name-key.pem -out $name.csr 2>/dev/null
    openssl x509 -req -in $name.csr -CA ca.pem -CAkey ca-key.pem -CAcreateserial -days 30 \
      -extfile <(printf '%s\n' "$ext") -out $name.pem 2>/dev/null
    rm -f $name.csr
  done
}

case "$cmd" in
  start)
    make_certs
    cat > nats-$port.conf <<CONF
listen: 127.0.0.1:$port
tls {
  cert_file: "$dir/server.pem"
  key_file: "$dir/server-key.pem"
  ca_file: "$dir/ca.pem"
  verify: true
}
CONF
    nats-server -c nats-$port.conf >nats-$port.log 2>&1 &
    echo $! > nats-$port.pid
    for _ in $(seq 50); do
      (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && exit 0
      sleep 0.1
    done
    echo "nats-server did not start on 127.0.0.1:$port (see $dir/nats-$port.log)" >&2; exit 1 ;;
  stop)
    if [ -f nats-$port.pid ]; then
      pid=$(cat nats-$port.pid); kill "$pid" 2>/dev/null || true
      while kill -0 "$pid" 2>/dev/null; do sleep 0.1; done
      rm -f nats-$port.pid
    fi ;;
  *) echo "usage: $0 start|stop [PORT] [DIR]" >&2; exit 2 ;;
esac
