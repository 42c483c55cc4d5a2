#!/usr/bin/env bash
# Builds the whole solution, then runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"

dotnet build ZenleVik.sln

# The code joins paths with backslashes (MONO_IOMAP maps them); Mono finds sqlite's native
# library in the test output folder.
export MONO_IOMAP=all
export LD_LIBRARY_PATH="$(echo "$PWD"/tests/ZenleVik.Tests/bin/Debug/net48/linux-*)${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
dotnet test tests/ZenleVik.Tests/ZenleVik.Tests.csproj --no-build
