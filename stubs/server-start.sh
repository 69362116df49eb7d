#!/usr/bin/env bash
# Starts the stand-in MyLocator update server (stubs/MyLocatorServer) publishing stubs/mylocator/
# at http://localhost:<port>/ (default 8765, the programs' MyLocatorUrl). stubs/server-stop.sh
# ends it.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
port="${1:-8765}"
exe="$here/MyLocatorServer/bin/Debug/MyLocatorServer.exe"
[ -f "$exe" ] || dotnet build -v q "$here/MyLocatorServer/MyLocatorServer.csproj" >&2
mkdir -p "$here/run"
mono "$exe" "$here/mylocator" "http://localhost:$port/" </dev/null >"$here/run/server.log" 2>&1 &
echo $! > "$here/run/server.pid"
for _ in $(seq 50); do curl -sf "http://localhost:$port/files" >/dev/null && break; sleep 0.2; done
echo "http://localhost:$port/"
