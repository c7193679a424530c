#!/bin/bash
# Stop the Dalnetec database started by db/start.sh: bash db/stop.sh <datadir>
[ $# -eq 1 ] || { echo "usage: bash $0 <datadir>" >&2; exit 1; }
PIDFILE="$(cd "$1" && pwd)/mariadbd.pid"
[ -f "$PIDFILE" ] || { echo "not running: no $PIDFILE" >&2; exit 1; }
PID=$(cat "$PIDFILE")
kill "$PID"
while kill -0 "$PID" 2> /dev/null; do sleep 0.2; done
echo "stopped $PID"
