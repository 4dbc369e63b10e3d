#!/usr/bin/env bash
# Starts the stand-in server and the example together, the server first:
#   ./play.sh OPENID [NICKNAME [HEAD_IMAGE_URL]]    (typed commands on standard input)
# The game reaches the server as its HTTP proxy; PORT (default 8765) picks the server's port.
set -e
cd "$(dirname "$0")"
dotnet build example/Example.csproj -v q -nologo >&2
dotnet build stubs/GameServer/GameServer.csproj -v q -nologo >&2
port=${PORT:-8765}
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" >&2 &
server=$!
trap 'kill $server' EXIT
until (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
http_proxy=http://127.0.0.1:$port dotnet example/bin/Debug/net10.0/Example.dll "$@"
