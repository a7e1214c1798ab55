#!/usr/bin/env bash
# The one test command (as root): builds the solution, brings the test hosts up,
# runs every test inside rv-client, and
# always takes down what it made.
set -euo pipefail
cd "$(dirname "$0")/.."

dotnet build RENSAVIK.sln

OUT=tests/RENSAVIK.Tests/bin/Debug/net10.0
# Windows' GetBestInterface for Linux, where .NET looks for iphlpapi.dll
gcc -shared -fPIC -O2 -o "$OUT/libiphlpapi.dll.so" stubs/iphlpapi/iphlpapi.c

cleanup() { bash tests/net/hosts.sh down || true; }
trap cleanup EXIT

bash tests/net/hosts.sh up

ip netns exec rv-client dotnet test --no-build tests/RENSAVIK.Tests/RENSAVIK.Tests.csproj
