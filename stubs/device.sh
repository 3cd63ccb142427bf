# Starts the controller device stand-in (stubs/ScrDevice, not the real SCR unit) on a pseudo-terminal.
# Sourced by start.sh and test.sh from the project root: builds the stand-in and the modem-line shim
# (stubs/ptyshim.c) when needed, links the pty at $SCR_DEVICE_PORT (default /dev/ttyUSB7) with socat,
# logs the requests to /tmp/scr_device.log, and sets SCR_DEVICE_PID and SCR_SHIM (to be given to mono with LD_PRELOAD).
SCR_DEVICE_PORT=${SCR_DEVICE_PORT:-/dev/ttyUSB7}
SCR_DEVICE_IMAGE=${SCR_DEVICE_IMAGE:-/tmp/scr_device_image.bin}
SCR_SHIM=$PWD/stubs/ScrDevice/bin/ptyshim.so
export SCR_DEVICE_PORT SCR_DEVICE_IMAGE
dotnet build stubs/ScrDevice/ScrDevice.csproj -nologo -v q -clp:ErrorsOnly >/dev/null || return 1
[ "$SCR_SHIM" -nt stubs/ptyshim.c ] || gcc -shared -fPIC -o "$SCR_SHIM" stubs/ptyshim.c -ldl || return 1
socat pty,raw,echo=0,link="$SCR_DEVICE_PORT" EXEC:"mono stubs/ScrDevice/bin/ScrDevice.exe 1 $SCR_DEVICE_IMAGE" 2>>/tmp/scr_device.log &
SCR_DEVICE_PID=$!
for i in $(seq 50); do [ -e "$SCR_DEVICE_PORT" ] && break; sleep 0.1; done
