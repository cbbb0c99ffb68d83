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
trap 'kill $server; rm -rf "$data"' EXIT
sleep 1
kill -0 $server || { echo "the SQL Server stand-in did not start (is 127.0.0.1:1433 taken?)" >&2; exit 1; }
MONO_IOMAP=all xvfb-run -a -s "-screen 0 480x640x24" dotnet test PELLAVEL.slnx --no-build "$@"
