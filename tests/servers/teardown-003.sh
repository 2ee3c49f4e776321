#!/bin/bash
# 003 DomainKeys, run by stop.sh with SRV_STATE=<state dir>: stops the SMTP server setup-003.sh started.
pid="$SRV_STATE/003/smtp.pid"
[ -f "$pid" ] && kill "$(cat "$pid")" 2>/dev/null
rm -f "$pid"
exit 0
