#!/usr/bin/env bash
# Starts the program: builds it when needed, starts the controller device stand-in on a
# pseudo-terminal (stubs/device.sh) and runs scr1000_gui under Mono, inside xvfb-run when there is
# no display. The stand-in stops when the program exits.
set -u
cd "$(dirname "$0")"
dotnet build scr1000_gui.csproj -nologo -v q -clp:ErrorsOnly || exit 1
. stubs/device.sh || exit 1
trap 'kill $SCR_DEVICE_PID 2>/dev/null' EXIT
xvfb=""
[ -n "${DISPLAY:-}" ] || xvfb="xvfb-run -a -s '-screen 0 1280x1024x24'"
eval $xvfb env LD_PRELOAD="$SCR_SHIM" MONO_IOMAP=all mono bin/Debug/net48/scr1000_gui.exe
