#!/usr/bin/env bash
# Ends the stand-in MyLocator update server started by stubs/server-start.sh.
pidfile="$(cd "$(dirname "$0")" && pwd)/run/server.pid"
[ -f "$pidfile" ] && kill "$(cat "$pidfile")" 2>/dev/null
rm -f "$pidfile"
exit 0
