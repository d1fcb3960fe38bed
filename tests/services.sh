#!/usr/bin/env bash
# Starts, on 127.0.0.1, the servers the tests talk to; each is left alone when it already runs.
set -uo pipefail
pgrep -x mosquitto >/dev/null || mosquitto -d -p 1883
pgrep -f 'stubs/PayGateway/bin/Debug/PayGateway.exe' >/dev/null || { dotnet build stubs/PayGateway/PayGateway.csproj -nologo -v q -clp:ErrorsOnly >/dev/null && (mono stubs/PayGateway/bin/Debug/PayGateway.exe 127.0.0.1 18716 >/dev/null 2>&1 &); }
