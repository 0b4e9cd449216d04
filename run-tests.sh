#!/bin/bash
# Builds every part and runs all tests under Xvfb: the README's test command.
# The device tests reach two stand-in RMC devices on RMC_DEVICE and RMC_DEVICE2 (loopback; defaults below).
set -eu
cd "$(dirname "$0")"
# Firebird keeps its embedded lock files in FIREBIRD_LOCK (default /tmp/firebird); a fresh folder per run
# keeps runs from waiting on locks that another (or a killed) process left behind.
export FIREBIRD_LOCK=$(mktemp -d) MONO_IOMAP=all RMC_DEVICE=${RMC_DEVICE:-127.0.0.1} RMC_DEVICE2=${RMC_DEVICE2:-127.0.0.2}
dotnet build RMCCommander.sln
dotnet build stubs/RmcDevice/RmcDevice.csproj
exec 9>/tmp/rmc-device-$RMC_DEVICE.lock; flock 9   # one run at a time on these addresses
dotnet stubs/RmcDevice/bin/Debug/net10.0/RmcDevice.dll --address $RMC_DEVICE --address $RMC_DEVICE2 > device.log 2>&1 &
device=$!
trap 'kill $device; stubs/iphlpapi/netns.sh down $$' EXIT
timeout 30 bash -c 'until grep -q ready device.log; do kill -0 '$device' || exit 1; sleep 0.2; done'
xvfb-run -a dotnet test tests/RMCCommander.Tests.csproj --no-build --filter 'Category!=Netns'
# Network tests run only inside a namespace pair of their own (tagged with this run's id), never on
# this machine's network; no build servers, since a reused MSBuild node runs outside the namespace.
stubs/iphlpapi/netns.sh up $$
ip netns exec rmcd-pc$$ dotnet test tests/RMCCommander.Tests.csproj --no-build --disable-build-servers --filter Category=Netns
