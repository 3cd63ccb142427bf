#!/usr/bin/env bash
# Builds the program and its tests, starts the device stand-in on a pseudo-terminal and runs the
# xunit tests under Mono (inside xvfb-run when there is no display). Ends with "N passed, N failed".
set -u
cd "$(dirname "$0")"
dotnet build tests/scr1000_gui.Tests.csproj -nologo -v q -clp:ErrorsOnly || exit 1
. stubs/device.sh || exit 1
trap 'kill $SCR_DEVICE_PID 2>/dev/null' EXIT
runner="$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
xvfb=""
[ -n "${DISPLAY:-}" ] || xvfb="xvfb-run -a"
results=tests/bin/results.xml
rm -f "$results"
$xvfb env LD_PRELOAD="$SCR_SHIM" mono "$runner" tests/bin/Debug/net48/scr1000_gui.Tests.dll -noshadow -xml "$results"
status=$?
passed=$(grep -o ' passed="[0-9]*"' "$results" 2>/dev/null | head -1 | grep -o "[0-9]*" || echo 0)
failed=$(grep -o ' failed="[0-9]*"' "$results" 2>/dev/null | head -1 | grep -o "[0-9]*" || echo 1)
echo "$passed passed, $failed failed"
exit $status
