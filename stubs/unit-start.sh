#!/usr/bin/env bash
# Stand-in for plugging a locator into USB: makes a socat pseudo-terminal pair, runs the stand-in
# unit (LantebexDevice) on its device end, and registers the host end the way Windows registers
# the unit's serial port (HKLM\SYSTEM\CurrentControlSet\Enum\USB\Vid_1e84&Pid_<pid>\...\Device
# Parameters\PortName, in Mono's registry folder) so that the programs find it.
# Usage: stubs/unit-start.sh <VM510|VM585|VM880|i810|VM5x0|VM710> [software revision]
# Prints the port's path. stubs/unit-stop.sh unplugs it.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
model="$1"
revision="${2:-}"
case "$model" in
    VM510) pid=0116 ;;
    VM585) pid=0115 ;;
    VM880) pid=0111 ;;
    i810|VM5x0|VM710) pid="" ;;
    *) echo "unknown model $model" >&2; exit 2 ;;
esac
exe="$here/LantebexDevice/bin/Debug/LantebexDevice.exe"
[ -f "$exe" ] || dotnet build -v q "$here/LantebexDevice/LantebexDevice.csproj" >&2

run="$here/run/$model"
"$here/unit-stop.sh" "$model" >/dev/null 2>&1 || true
mkdir -p "$run/files"
socat pty,raw,echo=0,link="$run/unit" pty,raw,echo=0,link="$run/port" </dev/null >/dev/null 2>"$run/socat.log" &
echo $! > "$run/socat.pid"
for _ in $(seq 50); do [ -e "$run/unit" ] && [ -e "$run/port" ] && break; sleep 0.1; done
mono "$exe" "$here/LantebexDevice/profiles/$model.txt" "$run/unit" "$run/files" $revision </dev/null >"$run/unit.log" 2>&1 &
echo $! > "$run/unit.pid"

if [ -n "$pid" ]; then
    key="/etc/mono/registry/LocalMachine/system/currentcontrolset/enum/usb/vid_1e84&pid_$pid"
    mkdir -p "$key/zn${model,,}/device parameters"
    printf '<values>\n<value name="PortName"\ntype="string">%s</value>\n</values>\n' "$run/port" \
        > "$key/zn${model,,}/device parameters/values.xml"
    echo "$key" > "$run/registry"
fi
echo "$run/port"
