#!/bin/bash
# Stops what tests/servers/start.sh started (its daemons and stand-ins, and the servers its setup-*.sh
# hooks started) by their pid files under $SRV_STATE/*/. Idempotent.
set -u
export SRV_STATE=${SRV_STATE:-/tmp/systems-servers}
for pid in "$SRV_STATE"/*/*.pid; do [ -f "$pid" ] && kill "$(cat "$pid")" 2>/dev/null && rm -f "$pid"; done
exit 0
