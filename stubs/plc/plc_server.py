#!/usr/bin/env python3
"""Stand-in for the line's PLC (a device): a small TCP server on 127.0.0.1.

It takes CR-ended upper-link commands. "WRS DM<address>.H <n> <w1> ... <wn>" stores the n words
(four hex digits each) in data memory from that address, prints what it stored and the text the
words hold (two ASCII characters to a word, the first in the high byte), and answers OK.
Anything it cannot parse is answered with E1.

    python3 stubs/plc/plc_server.py [--port 8501]
"""
import argparse
import re
import socketserver

WRS = re.compile(r"WRS DM(\d+)\.H (\d+)((?: [0-9A-Fa-f]{4})*)")
memory = {}


def text_of(words):
    data = b"".join(word.to_bytes(2, "big") for word in words)
    return data.rstrip(b"\x00").decode("ascii", "replace")


def execute(command):
    match = WRS.fullmatch(command)
    words = [int(word, 16) for word in match.group(3).split()] if match else []
    if not match or int(match.group(2)) != len(words) or len(words) == 0:
        print("PLC: cannot parse %r: E1" % command, flush=True)
        return "E1"
    address = int(match.group(1))
    for offset, word in enumerate(words):
        memory[address + offset] = word
    print("PLC: DM%d: %s %r" % (address, " ".join("%04X" % w for w in words), text_of(words)),
          flush=True)
    return "OK"


class Handler(socketserver.StreamRequestHandler):
    def handle(self):
        pending = b""
        while True:
            chunk = self.request.recv(1024)
            if not chunk:
                return
            pending += chunk
            while b"\r" in pending:
                line, pending = pending.split(b"\r", 1)
                command = line.decode("ascii", "replace").strip("\n")
                self.wfile.write((execute(command) + "\r\n").encode("ascii"))


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, default=8501)
    args = parser.parse_args()
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    server = socketserver.ThreadingTCPServer(("127.0.0.1", args.port), Handler)
    server.daemon_threads = True
    print("PLC stand-in on 127.0.0.1:%d" % args.port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
