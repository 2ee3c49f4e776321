#!/bin/bash
# Stops what tests/servers/start.sh started: runs every tests/servers/teardown-*.sh first, then ends
# the daemons and stand-ins by their pid files. Idempotent.
set -u
here=$(cd "$(dirname "$0")" && pwd)
export SRV_STATE=${SRV_STATE:-/tmp/systems-servers}
for hook in "$here"/teardown-*.sh; do [ -f "$hook" ] && bash "$hook"; done
for pid in "$SRV_STATE"/*/*.pid; do [ -f "$pid" ] && kill "$(cat "$pid")" 2>/dev/null && rm -f "$pid"; done
exit 0
