#!/bin/bash
# Builds every part and runs all tests under Xvfb: the README's test command.
set -eu
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build RMCCommander.sln
xvfb-run -a dotnet test tests/RMCCommander.Tests.csproj --no-build --filter 'Category!=Netns'
# Network tests run only inside a namespace pair of their own (tagged with this run's id), never on
# this machine's network; no build servers, since a reused MSBuild node runs outside the namespace.
trap 'stubs/iphlpapi/netns.sh down $$' EXIT
stubs/iphlpapi/netns.sh up $$
ip netns exec rmcd-pc$$ dotnet test tests/RMCCommander.Tests.csproj --no-build --disable-build-servers --filter Category=Netns
