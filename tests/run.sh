#!/usr/bin/env bash
# The one test command (as root): builds the solution and runs every test.
set -euo pipefail
cd "$(dirname "$0")/.."

dotnet build RENSAVIK.sln
dotnet test --no-build tests/RENSAVIK.Tests/RENSAVIK.Tests.csproj
