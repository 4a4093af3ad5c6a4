#!/usr/bin/env bash
# Starts the game: builds it, starts the stand-in server (time service and geocoder) on 127.0.0.1,
# runs the example host reading a player's typed commands from standard input (or from the file
# given), then stops the server. Settings: LOCATION=lat,lng (device location; unset = location off),
# SAVE_DIR / CACHE_DIR (default ./save, ./cache), TIME_OFFSET (seconds added to the server's time),
# PORT (server port, default 8099).
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
port="${PORT:-8099}"
dotnet build "$here/stubs/Server/Server.csproj" -o "$here/.play/server" -v q -nologo > /dev/null
dotnet build "$here/example/Example.csproj" -o "$here/.play/example" -v q -nologo > /dev/null
dotnet "$here/.play/server/Server.dll" "$port" > "$here/.play/server.log" 2>&1 &
server=$!
trap 'kill -TERM $server 2>/dev/null || true' EXIT
for i in $(seq 50); do grep -q listening "$here/.play/server.log" 2>/dev/null && break; sleep 0.1; done
http_proxy="http://127.0.0.1:$port" dotnet "$here/.play/example/Example.dll" "$@"
