#!/usr/bin/env bash
# Installs what is missing, builds, starts the SQL Server stand-in on 127.0.0.1:1433 with a
# fresh database, and runs all tests under Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/install.sh
dotnet build PELLAVEL.slnx
data=$(mktemp -d)
python3 stubs/sqlserver/tds_server.py --db "$data/NMBDB.db" &
server=$!
trap 'kill $server 2>/dev/null; rm -rf "$data"' EXIT
for _ in $(seq 50); do
    kill -0 $server 2>/dev/null || { echo "the SQL Server stand-in did not start (is 127.0.0.1:1433 taken?)" >&2; exit 1; }
    python3 -c "import socket; socket.create_connection(('127.0.0.1', 1433), 1)" 2>/dev/null && break
    sleep 0.2
done
MONO_IOMAP=all xvfb-run -a -s "-screen 0 480x640x24" dotnet test PELLAVEL.slnx --no-build "$@"
