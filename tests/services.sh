#!/usr/bin/env bash
# Starts, on 127.0.0.1, the servers the tests talk to; each is left alone when it already runs.
set -uo pipefail
pgrep -x mosquitto >/dev/null || mosquitto -d -p 1883
