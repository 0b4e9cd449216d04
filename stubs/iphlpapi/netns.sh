#!/bin/bash
# Stands in for a PC's network segment with one RMC on it: namespace rmcd-pc (10.253.0.1/28, MAC 02:00:00:00:00:01)
# linked by a veth pair to rmcd-dev (10.253.0.2, MAC 00:03:45:02:00:01, answers ping). Usage: netns.sh up|down
set -u
case "${1:-}" in
up)
	"$0" down
	set -e
	ip netns add rmcd-pc
	ip netns add rmcd-dev
	ip link add rmcd0 netns rmcd-pc type veth peer name rmcd1 netns rmcd-dev
	ip -n rmcd-dev link set rmcd1 address 00:03:45:02:00:01
	ip -n rmcd-pc link set rmcd0 address 02:00:00:00:00:01
	ip -n rmcd-pc addr add 10.253.0.1/28 dev rmcd0
	ip -n rmcd-dev addr add 10.253.0.2/28 dev rmcd1
	for n in rmcd-pc rmcd-dev; do ip -n $n link set lo up; done
	ip -n rmcd-pc link set rmcd0 up
	ip -n rmcd-dev link set rmcd1 up ;;
down)
	ip netns del rmcd-pc 2>/dev/null
	ip netns del rmcd-dev 2>/dev/null
	true ;;
*)
	echo "usage: $0 up|down" >&2; exit 2 ;;
esac
