#!/usr/bin/env bash
# Installs what the build, the program and its stand-ins need and this machine lacks:
# Mono, Xvfb, socat, gcc and Python 3 from Debian's packages. The .NET SDK must be on PATH.
set -euo pipefail
command -v dotnet >/dev/null || { echo "the .NET SDK (dotnet) is needed on PATH" >&2; exit 1; }
missing=()
command -v mono >/dev/null || missing+=(mono-complete)
command -v xvfb-run >/dev/null || missing+=(xvfb xauth)
command -v socat >/dev/null || missing+=(socat)
command -v gcc >/dev/null || missing+=(gcc)
command -v python3 >/dev/null || missing+=(python3)
if [ ${#missing[@]} -gt 0 ]; then
    sudo=""
    [ "$(id -u)" -eq 0 ] || sudo=sudo
    $sudo apt-get update -q
    DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -q "${missing[@]}"
fi
