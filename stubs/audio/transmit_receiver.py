#!/usr/bin/python3
# Stand-in for a camera's audio input (008_TelvonexMediaStreaming tests): takes the audio a
# client POSTs to /telvonex-cgi/audio/transmit.cgi on 127.0.0.1:PORT. The first request is
# answered 401 with a Digest challenge (qop=auth); an answer with the right user and password
# gets "100 Continue", after which the body (the audio, no Content-Length: it streams) is read
# until the client closes. Prints "ready" once listening, then "received N bytes CONTENT-TYPE"
# per audio connection.
# Usage: transmit_receiver.py PORT USER PASSWORD
import hashlib
import os
import re
import socket
import sys
import threading

PATH = "/telvonex-cgi/audio/transmit.cgi"
REALM = "camera"
NONCE = os.urandom(8).hex()  # one nonce for the server's life: the client reconnects to answer


def md5(text):
    return hashlib.md5(text.encode()).hexdigest()


def read_head(conn):
    data = b""
    while b"\r\n\r\n" not in data:
        chunk = conn.recv(1)
        if not chunk:
            return None, b""
        data += chunk
    head, rest = data.split(b"\r\n\r\n", 1)
    lines = head.decode("latin-1").split("\r\n")
    headers = {}
    for line in lines[1:]:
        name, _, value = line.partition(":")
        headers[name.strip().lower()] = value.strip()
    return (lines[0], headers), rest


def digest_ok(method, authorization, user, password, nonce):
    if not authorization or not authorization.startswith("Digest "):
        return False
    fields = dict(re.findall(r'(\w+)="?([^",]*)"?', authorization[7:]))
    if fields.get("username") != user or fields.get("nonce") != nonce:
        return False
    ha1 = md5("%s:%s:%s" % (user, REALM, password))
    ha2 = md5("%s:%s" % (method, fields.get("uri", "")))
    if fields.get("qop") == "auth":
        expected = md5(":".join([ha1, nonce, fields.get("nc", ""), fields.get("cnonce", ""), "auth", ha2]))
    else:
        expected = md5("%s:%s:%s" % (ha1, nonce, ha2))
    return fields.get("response") == expected


def handle(conn, user, password):
    nonce = NONCE
    with conn:
        while True:
            request, rest = read_head(conn)
            if request is None:
                return
            request_line, headers = request
            method, path = request_line.split(" ")[0:2]
            if method != "POST" or not path.startswith(PATH):
                conn.sendall(b"HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\n\r\n")
                return
            if not digest_ok(method, headers.get("authorization"), user, password, nonce):
                challenge = 'Digest realm="%s", nonce="%s", qop="auth"' % (REALM, nonce)
                conn.sendall(("HTTP/1.1 401 Unauthorized\r\nWWW-Authenticate: %s\r\n"
                              "Content-Length: 0\r\nConnection: close\r\n\r\n" % challenge).encode())
                return
            conn.sendall(b"HTTP/1.1 100 Continue\r\n\r\n")
            received = len(rest)
            while True:
                chunk = conn.recv(65536)
                if not chunk:
                    break
                received += len(chunk)
            print("received %d bytes %s" % (received, headers.get("content-type", "")), flush=True)
            return


def main():
    port, user, password = int(sys.argv[1]), sys.argv[2], sys.argv[3]
    server = socket.socket(socket.AF_INET, socket.SOCK_STREAM)
    server.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    server.bind(("127.0.0.1", port))
    server.listen(5)
    print("ready", flush=True)
    while True:
        conn, _ = server.accept()
        threading.Thread(target=handle, args=(conn, user, password), daemon=True).start()


if __name__ == "__main__":
    main()
