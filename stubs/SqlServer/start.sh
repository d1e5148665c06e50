#!/usr/bin/env bash
# Starts the SQL Server stand-in in the background on 127.0.0.1 and writes its process id to a pid file.
# Usage: stubs/SqlServer/start.sh [PORT (default 14330)] [PIDFILE (default /tmp/sqlserver-standin.pid)]
# Stop it with: kill "$(cat PIDFILE)". Its output goes to PIDFILE with .log in place of .pid.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
port="${1:-14330}"
pidfile="${2:-/tmp/sqlserver-standin.pid}"
log="${pidfile%.pid}.log"
dll="$here/bin/Debug/SqlServer.dll"
[ -f "$dll" ] || dotnet build "$here/SqlServer.csproj" -nologo -v q -clp:ErrorsOnly
dotnet "$dll" --port "$port" >"$log" 2>&1 &
echo $! >"$pidfile"
for _ in $(seq 1 100); do
  grep -q "^Listening on" "$log" 2>/dev/null && exit 0
  kill -0 "$(cat "$pidfile")" 2>/dev/null || { cat "$log" >&2; exit 1; }
  sleep 0.1
done
echo "SQL Server stand-in did not start" >&2; cat "$log" >&2; exit 1
