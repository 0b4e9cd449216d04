#!/bin/bash
# Stands in for a PC's network segment with one RMC on it: namespace rmcd-pc (10.253.0.1/28, MAC 02:00:00:00:00:01)
# linked by a veth pair to rmcd-dev (10.253.0.2, MAC 00:03:45:02:00:01, answers ping).
# Usage: netns.sh up|down [tag]; a tag is added to both names (run-tests.sh tags its own pair).
set -u
pc=rmcd-pc${2:-}
dev=rmcd-dev${2:-}
case "${1:-}" in
up)
	"$0" down "${2:-}"
	set -e
	ip netns add $pc
	ip netns add $dev
	ip link add rmcd0 netns $pc type veth peer name rmcd1 netns $dev
	ip -n $dev link set rmcd1 address 00:03:45:02:00:01
	ip -n $pc link set rmcd0 address 02:00:00:00:00:01
	ip -n $pc addr add 10.253.0.1/28 dev rmcd0
	ip -n $dev addr add 10.253.0.2/28 dev rmcd1
	for n in $pc $dev; do ip -n $n link set lo up; done
	ip -n $pc link set rmcd0 up
	ip -n $dev link set rmcd1 up ;;
down)
	ip netns del $pc 2>/dev/null
	ip netns del $dev 2>/dev/null
	true ;;
*)
	echo "usage: $0 up|down [tag]" >&2; exit 2 ;;
esac
