#!/bin/bash
# Builds every part and runs all tests under Xvfb: the README's test command.
set -eu
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build RMCCommander.sln
xvfb-run -a dotnet test tests/RMCCommander.Tests.csproj --no-build
