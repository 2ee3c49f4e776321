#!/bin/bash
# The one command: builds the solution, starts the local servers the tests use (on loopback),
# runs every test project under Mono (with Xvfb), then stops the servers.
# Run as root (ports 25, 43 and 53, raw ICMP, Mono's machine registry and certificate store).
set -u
cd "$(dirname "$0")/.."
dotnet build Systems.slnx || exit 1
bash tests/servers/start.sh || { bash tests/servers/stop.sh; exit 1; }
trap 'bash tests/servers/stop.sh' EXIT
xvfb-run -a dotnet test Systems.slnx --no-build
