#!/usr/bin/env bash
# The one test command (as root): builds the solution, brings the test hosts up,
# starts the network stand-ins inside rv-client, runs every test there, and
# always takes down what it made.
set -euo pipefail
cd "$(dirname "$0")/.."

dotnet build RENSAVIK.sln

OUT=tests/RENSAVIK.Tests/bin/Debug/net10.0
# Windows' GetBestInterface for Linux, where .NET looks for iphlpapi.dll
gcc -shared -fPIC -O2 -o "$OUT/libiphlpapi.dll.so" stubs/iphlpapi/iphlpapi.c

SERVICES=
LOG=$(mktemp)
cleanup() {
    if [ -n "$SERVICES" ]; then kill "$SERVICES" 2>/dev/null || true; fi
    bash tests/net/hosts.sh down || true
    rm -f "$LOG"
}
trap cleanup EXIT

bash tests/net/hosts.sh up

# whois and hostip stand-ins, on the addresses the rv-client hosts file gives their names
ip netns exec rv-client dotnet stubs/NetServices/bin/Debug/net10.0/NetServices.dll >"$LOG" 2>&1 &
SERVICES=$!
for _ in $(seq 1 60); do
    grep -q ready "$LOG" && break
    kill -0 "$SERVICES" 2>/dev/null || { cat "$LOG"; exit 1; }
    sleep 0.5
done
grep -q ready "$LOG" || { echo "stand-ins did not start"; cat "$LOG"; exit 1; }

ip netns exec rv-client dotnet test --no-build tests/RENSAVIK.Tests/RENSAVIK.Tests.csproj
