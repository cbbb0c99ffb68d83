#!/usr/bin/env python3
"""Stand-in for SQL Server (database NMBDB): a small TDS 7.4 server on 127.0.0.1.

It accepts any login without encryption and runs the SQL it is sent, as SQL batches or as
sp_executesql RPC calls, in a SQLite database file, created from the program's schema
(src/PELLAVEL/Data/NMBDB.sql) when the file is new. Results come back as result sets and row
counts; a statement that fails comes back as an ERROR token. Only what the program's SQL needs.

    python3 stubs/sqlserver/tds_server.py [--port 1433] [--db NMBDB.db] [--schema NMBDB.sql]
"""
import argparse
import os
import socketserver
import sqlite3
import struct

HERE = os.path.dirname(os.path.abspath(__file__))
SCHEMA = os.path.join(HERE, "..", "..", "src", "PELLAVEL", "Data", "NMBDB.sql")

PRELOGIN, LOGIN7, SQL_BATCH, RPC, ATTENTION, REPLY = 0x12, 0x10, 0x01, 0x03, 0x06, 0x04
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # Latin1_General, case-insensitive
DONE, DONEPROC, DONEINPROC = 0xFD, 0xFE, 0xFF
DONE_ERROR, DONE_COUNT, DONE_ATTN = 0x02, 0x10, 0x20
NVARCHAR, INTN, FLTN, BITN, BIGVARBINARY, BIGVARCHAR, NTEXT, TEXT = 0xE7, 0x26, 0x6D, 0x68, 0xA5, 0xA7, 0x63, 0x23


def ucs2(text):
    return text.encode("utf-16-le")


def b_varchar(text):
    return bytes([len(text)]) + ucs2(text)


def us_varchar(text):
    return struct.pack("<H", len(text)) + ucs2(text)


def envchange(kind, new, old):
    body = bytes([kind]) + new + old
    return b"\xe3" + struct.pack("<H", len(body)) + body


def done(token, status=0, count=0, command=0):
    """DONE, DONEPROC or DONEINPROC; command 0xC1 marks the end of a SELECT."""
    return bytes([token]) + struct.pack("<HHQ", status, command, count)


def error(message, number=50000):
    body = (struct.pack("<iBB", number, 1, 16) + us_varchar(message)
            + b_varchar("NMBDB") + b_varchar("") + struct.pack("<i", 1))
    return b"\xaa" + struct.pack("<H", len(body)) + body


class Reader:
    """Reads the little-endian fields of one request message."""

    def __init__(self, data):
        self.data, self.pos = data, 0

    def take(self, n):
        chunk = self.data[self.pos:self.pos + n]
        self.pos += n
        return chunk

    def unpack(self, fmt):
        return struct.unpack(fmt, self.take(struct.calcsize(fmt)))[0]

    def at_end(self):
        return self.pos >= len(self.data)

    def plp(self):
        total = self.unpack("<Q")
        if total == 0xFFFFFFFFFFFFFFFF:
            return None
        parts = []
        while True:
            size = self.unpack("<I")
            if size == 0:
                return b"".join(parts)
            parts.append(self.take(size))

    def value(self):
        """One parameter: TYPE_INFO, then its value, as a Python value."""
        kind = self.unpack("B")
        if kind in (INTN, FLTN, BITN):
            self.take(1)
            size = self.unpack("B")
            raw = self.take(size)
            if size == 0:
                return None
            if kind == FLTN:
                return struct.unpack("<f" if size == 4 else "<d", raw)[0]
            return int.from_bytes(raw, "little", signed=size > 1)
        if kind in (NVARCHAR, BIGVARCHAR, BIGVARBINARY):
            maxlen = self.unpack("<H")
            if kind != BIGVARBINARY:
                self.take(5)
            if maxlen == 0xFFFF:
                raw = self.plp()
            else:
                size = self.unpack("<H")
                raw = None if size == 0xFFFF else self.take(size)
        elif kind in (NTEXT, TEXT):
            self.take(4 + 5)
            size = self.unpack("<i")
            raw = None if size < 0 else self.take(size)
        else:
            raise ValueError("parameter type 0x%02X is not supported" % kind)
        if raw is None or kind == BIGVARBINARY:
            return raw
        return raw.decode("utf-16-le" if kind in (NVARCHAR, NTEXT) else "latin-1")


def column_type(values):
    """COLMETADATA type of a column, from the SQLite values it holds."""
    kinds = {type(v) for v in values if v is not None}
    if kinds == {int}:
        return INTN
    if kinds and kinds <= {int, float}:
        return FLTN
    if kinds == {bytes}:
        return BIGVARBINARY
    return NVARCHAR


def result_set(names, rows):
    types = [column_type([row[i] for row in rows]) for i in range(len(names))]
    out = bytearray(b"\x81" + struct.pack("<H", len(names)))
    for name, kind in zip(names, types):
        out += struct.pack("<IHB", 0, 0x0009, kind)  # nullable, updatable unknown
        if kind in (INTN, FLTN):
            out += b"\x08"
        elif kind == BIGVARBINARY:
            out += struct.pack("<H", 8000)
        else:
            out += struct.pack("<H", 8000) + COLLATION
        out += b_varchar(name)
    for row in rows:
        out += b"\xd1"
        for value, kind in zip(row, types):
            if kind in (INTN, FLTN):
                out += b"\x00" if value is None else b"\x08" + struct.pack(
                    "<q" if kind == INTN else "<d", value)
                continue
            if value is None:
                out += b"\xff\xff"
                continue
            raw = value if kind == BIGVARBINARY else ucs2(str(value))
            if len(raw) > 8000:
                raise ValueError("a value longer than 8000 bytes is not supported")
            out += struct.pack("<H", len(raw)) + raw
    return bytes(out)


class Handler(socketserver.BaseRequestHandler):
    packet_size = 4096

    def receive(self):
        """One request message: (type, payload) from its packets, or (None, None) at close."""
        kind, payload = None, bytearray()
        while True:
            header = self.read_exact(8)
            if header is None:
                return None, None
            kind, status, length = struct.unpack(">BBH", header[:4])
            payload += self.read_exact(length - 8) or b""
            if status & 0x01:
                return kind, bytes(payload)

    def read_exact(self, n):
        data = b""
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def send(self, payload):
        step = self.packet_size - 8
        chunks = [payload[i:i + step] for i in range(0, len(payload), step)] or [b""]
        for number, chunk in enumerate(chunks, 1):
            status = 0x01 if number == len(chunks) else 0x00
            header = struct.pack(">BBHHBB", REPLY, status, len(chunk) + 8, 0, number % 256, 0)
            self.request.sendall(header + chunk)

    def handle(self):
        self.db = sqlite3.connect(self.server.db_path, isolation_level=None)
        try:
            while True:
                kind, payload = self.receive()
                if kind is None:
                    return
                if kind == PRELOGIN:
                    self.send(self.prelogin_reply())
                elif kind == LOGIN7:
                    self.send(self.login_reply(payload))
                elif kind == SQL_BATCH:
                    reader = Reader(payload)
                    reader.take(reader.unpack("<I") - 4)  # ALL_HEADERS
                    sql = reader.take(len(payload)).decode("utf-16-le")
                    self.send(self.execute(sql, {}, DONE))
                elif kind == RPC:
                    self.send(self.rpc(payload))
                elif kind == ATTENTION:
                    self.send(done(DONE, DONE_ATTN))
        finally:
            self.db.close()

    def prelogin_reply(self):
        options = [(0x00, bytes([12, 0, 0x07, 0xD0, 0, 0])),  # version
                   (0x01, b"\x02"),  # encryption: not supported
                   (0x02, b"\x00"),  # instance: matches
                   (0x03, b""),  # thread id
                   (0x04, b"\x00")]  # MARS off
        offset = len(options) * 5 + 1
        head, body = b"", b""
        for token, data in options:
            head += struct.pack(">BHH", token, offset + len(body), len(data))
            body += data
        return head + b"\xff" + body

    def login_reply(self, login):
        self.packet_size = struct.unpack("<I", login[8:12])[0] or 4096
        start, length = struct.unpack("<HH", login[68:72])
        database = login[start:start + length * 2].decode("utf-16-le") or "NMBDB"
        body = (b"\x01" + bytes([0x74, 0, 0, 4]) + b_varchar("NMBDB stand-in")
                + bytes([12, 0, 0x07, 0xD0]))
        size = str(self.packet_size)
        return (envchange(1, b_varchar(database), b_varchar("master"))
                + envchange(7, b"\x05" + COLLATION, b"\x00")
                + b"\xad" + struct.pack("<H", len(body)) + body
                + envchange(4, b_varchar(size), b_varchar(size))
                + done(DONE))

    def rpc(self, payload):
        reader = Reader(payload)
        reader.take(reader.unpack("<I") - 4)  # ALL_HEADERS
        name_length = reader.unpack("<H")
        if name_length == 0xFFFF:
            proc = reader.unpack("<H")
        else:
            proc = reader.take(name_length * 2).decode("utf-16-le")
        reader.take(2)  # option flags
        if proc != 10 and str(proc).lower() != "sp_executesql":
            return error("only sp_executesql is supported") + done(DONEPROC, DONE_ERROR)
        params = []
        try:
            while not reader.at_end() and reader.data[reader.pos] not in (0x80, 0xFE, 0xFF):
                name = reader.take(reader.unpack("B") * 2).decode("utf-16-le")
                reader.take(1)  # status flags
                params.append((name.lstrip("@"), reader.value()))
        except (ValueError, struct.error) as problem:
            return error(str(problem)) + done(DONEPROC, DONE_ERROR)
        # The statement, the parameters' declarations, then the named values.
        sql = params[0][1] if params else ""
        out = self.execute(sql, dict(params[2:]), DONEINPROC)
        return out + b"\x79" + struct.pack("<i", 0) + done(DONEPROC)

    def execute(self, sql, values, token):
        """Runs one statement: its result set or ERROR, then a DONE token with the row count."""
        try:
            cursor = self.db.execute(sql, values)
            if cursor.description is None:
                return done(token, DONE_COUNT, max(cursor.rowcount, 0))
            rows = cursor.fetchall()
            return (result_set([d[0] for d in cursor.description], rows)
                    + done(token, DONE_COUNT, len(rows), 0xC1))
        except (sqlite3.Error, ValueError) as problem:
            return error(str(problem)) + done(token, DONE_ERROR)

def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, default=1433)
    parser.add_argument("--db", default="NMBDB.db")
    parser.add_argument("--schema", default=SCHEMA)
    args = parser.parse_args()
    if not os.path.exists(args.db):
        with open(args.schema) as schema, sqlite3.connect(args.db) as db:
            db.executescript(schema.read())
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    server = socketserver.ThreadingTCPServer(("127.0.0.1", args.port), Handler)
    server.daemon_threads = True
    server.db_path = args.db
    print("SQL Server stand-in on 127.0.0.1:%d, database %s" % (args.port, args.db), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
