#!/bin/sh
# Starts the stand-in for the USB radio dongle and its device: socat links two pseudo-terminals,
# the program opens the first (its com_port setting), dongle.py serves the second.
# Usage: stubs/dongle.sh [port, default /tmp/ns-dongle] [memory file, default stubs/memory.txt]
port=${1:-/tmp/ns-dongle}
memory=${2:-$(dirname "$0")/memory.txt}
socat pty,raw,echo=0,link="$port" pty,raw,echo=0,link="$port.device" &
socat_pid=$!
trap 'kill $socat_pid $dongle_pid 2>/dev/null' EXIT
trap 'exit' INT TERM
while [ ! -e "$port.device" ]; do sleep 0.1; done
python3 "$(dirname "$0")/dongle.py" "$port.device" "$memory" &
dongle_pid=$!
wait $dongle_pid
