#!/usr/bin/env bash
# Stand-in for unplugging a locator: unregisters its serial port and ends the stand-in unit and
# its pseudo-terminal pair started by stubs/unit-start.sh.
# Usage: stubs/unit-stop.sh <model>
set -uo pipefail
run="$(cd "$(dirname "$0")" && pwd)/run/$1"
[ -f "$run/registry" ] && rm -rf "$(cat "$run/registry")" "$run/registry"
for p in unit socat; do
    [ -f "$run/$p.pid" ] && kill "$(cat "$run/$p.pid")" 2>/dev/null
    rm -f "$run/$p.pid"
done
exit 0
