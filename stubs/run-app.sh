#!/usr/bin/env bash
# Starts the events API stand-in on 127.0.0.1, points EVENTS_API_URL at it and runs the app in
# the phone host; the stand-in stops when the host ends.
set -euo pipefail
cd "$(dirname "$0")/.."
PORT="${PORT:-5080}"
dotnet build EventApp.slnx -nologo -v q > /dev/null
dotnet stubs/EventsApi/bin/Debug/net10.0/EventsApi.dll --urls "http://127.0.0.1:$PORT" &
API=$!
trap 'kill $API' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2> /dev/null; do sleep 0.2; done
EVENTS_API_URL="http://127.0.0.1:$PORT/" dotnet stubs/Host/bin/Debug/net10.0/Host.dll
