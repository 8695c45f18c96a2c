#!/usr/bin/env bash
# The start: builds, starts the course server's replacement on 127.0.0.1 and the player, pointed
# at it. Commands go to the player on standard input; the server stops with the player.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build App.sln -v q -nologo >/dev/null
export COURSE_SERVER_URL="${COURSE_SERVER_URL:-http://127.0.0.1:5080}"
dotnet stubs/CourseServer/bin/Debug/net10.0/CourseServer.dll "$COURSE_SERVER_URL" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
hostport=${COURSE_SERVER_URL#*://}; hostport=${hostport%%/*}
for _ in $(seq 100); do (exec 3<>"/dev/tcp/${hostport%:*}/${hostport##*:}") 2>/dev/null && break; sleep 0.2; done
dotnet player/bin/Debug/net10.0/player.dll
