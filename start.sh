#!/usr/bin/env bash
# Starts the game servers' stand-in (with the options in SERVERS_OPTIONS, e.g. --gate-closed MSG),
# runs the player with the proxy set and the given player options (--data DIR, --persistent DIR,
# --device FILE, --scene NAME), and stops the servers when it ends.
set -eu
cd "$(dirname "$0")"
PORT=${PORT:-8787}
dotnet build player/Player.csproj -v quiet -nologo >/dev/null
dotnet build stubs/Servers/Servers.csproj -v quiet -nologo >/dev/null
dotnet run --no-build --project stubs/Servers -- --port "$PORT" ${SERVERS_OPTIONS:-} &
servers=$!
trap 'kill $servers 2>/dev/null; wait $servers 2>/dev/null || true' EXIT
for _ in $(seq 100); do
  (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && break
  sleep 0.1
done
proxy="http://127.0.0.1:$PORT"
http_proxy=$proxy HTTP_PROXY=$proxy https_proxy=$proxy HTTPS_PROXY=$proxy no_proxy= NO_PROXY= \
  dotnet run --no-build --project player -- "$@"
