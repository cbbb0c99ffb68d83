#!/usr/bin/env bash
# Installs what is missing, builds, starts the stand-ins (SQL Server on 127.0.0.1:1433 with the
# database run/NMBDB.db, the PLC on 127.0.0.1:8501) unless they already run, writes settings
# pointing at the PLC stand-in when there are none, and starts the program, under Xvfb when
# there is no display. The stand-ins stop when the program ends.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/install.sh
dotnet build PELLAVEL.slnx
mkdir -p run
pids=()
trap '[ ${#pids[@]} -eq 0 ] || kill "${pids[@]}"' EXIT
listening() { python3 -c "import socket; socket.create_connection(('127.0.0.1', $1), 1)" 2>/dev/null; }
listening 1433 || { python3 stubs/sqlserver/tds_server.py --db run/NMBDB.db & pids+=($!); }
listening 8501 || { python3 stubs/plc/plc_server.py --port 8501 & pids+=($!); }
sleep 1
cd src/PELLAVEL/bin/Debug/net48
# settings.csv: illumination, small size QR/DM, terminator, Host IP (four parts), Port, DM
[ -f settings.csv ] || printf 'False,False,,127,0,0,1,8501,11000\r\n' > settings.csv
if [ -n "${DISPLAY:-}" ]; then
    MONO_IOMAP=all mono PELLAVEL.exe
else
    MONO_IOMAP=all xvfb-run -a -s "-screen 0 1024x768x24" mono PELLAVEL.exe
fi
