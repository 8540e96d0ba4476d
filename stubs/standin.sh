#!/bin/sh
# DEVICE STAND-IN launcher: one socat + DeviceStandIn process per simulated serial port.
#   stubs/standin.sh start PORT PROTOCOL [key=value ...] [-- PORT PROTOCOL [key=value ...]] ...
#     e.g. stubs/standin.sh start /dev/ttyUSB20 talmero adr=1 -- /dev/ttyUSB21 pd16 adr=0 id=1234 fw=105 -- /dev/ttyUSB22 pd32 adr=35
#   stubs/standin.sh stop [PORT]     ends the processes it started (by their ids), all or those of PORT
#   stubs/standin.sh build           builds the stand-in and the shim only
# It builds the stand-in and the pty shim; start the program with LD_PRELOAD=$(pwd)/stubs/bin/libptyshim.so.
# Logs: stubs/bin/<port name>.log
cd "$(dirname "$0")"
PIDS=bin/standin.pids
mkdir -p bin
case "$1" in
build|start)
    [ -f bin/libptyshim.so ] || gcc -shared -fPIC -O2 -o bin/libptyshim.so ptyshim.c -ldl || exit 1
    dotnet build DeviceStandIn/DeviceStandIn.csproj -nologo -v q -o bin/DeviceStandIn > bin/build.log || { cat bin/build.log; exit 1; }
    [ "$1" = build ] && exit 0
    shift
    while [ $# -gt 0 ]; do
        port=$1; shift; args=""
        while [ $# -gt 0 ] && [ "$1" != "--" ]; do args="$args $1"; shift; done
        [ "$1" = "--" ] && shift
        log=bin/$(basename $port).log; : > $log; logs="$logs $log"
        socat PTY,link=$port,raw,echo=0 EXEC:"mono $(pwd)/bin/DeviceStandIn/DeviceStandIn.exe$args" 2> $log &
        echo "$! $port" >> $PIDS
        echo "stand-in on $port:$args (pid $!)"
    done
    for log in $logs; do    # ready once it has logged its start (30 s at most)
        i=0; while [ ! -s $log ] && [ $i -lt 300 ]; do sleep 0.1; i=$((i+1)); done
    done ;;
stop)
    [ -f $PIDS ] || exit 0
    while read pid port; do
        if [ -z "$2" ] || [ "$2" = "$port" ]; then kill $pid 2>/dev/null; else echo "$pid $port"; fi
    done < $PIDS > $PIDS.new
    mv $PIDS.new $PIDS ;;
*)
    sed -n '2,8p' "$0"; exit 2 ;;
esac
