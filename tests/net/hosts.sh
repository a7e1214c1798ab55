#!/bin/bash
# Test hosts for RENSAVIK's network tests: four network namespaces joined by
# veth links (see ../shared/DESIGN.md, "Tests and the network").
#
#   rv-client  eth0 198.51.100.2/24, default via 198.51.100.1
#   rv-r1      eth0 198.51.100.1/24, eth1 192.0.2.1/24        (hop 1)
#   rv-r2      eth0 192.0.2.2/24,    eth1 203.0.113.1/24      (hop 2)
#   rv-target  eth0 203.0.113.2/24,  default via 203.0.113.1  (hop 3)
#
# 203.0.113.128/25 leads nowhere: rv-r2 forwards it to rv-target, which
# blackholes it, so a trace to 203.0.113.200 shows hops 1 and 2, then timeouts.
# 203.0.113.64/26 is unreachable at rv-r2, which answers ICMP host unreachable.
#
# Usage (as root): tests/net/hosts.sh up|down
set -euo pipefail

NAMESPACES="rv-client rv-r1 rv-r2 rv-target"
ETC=/etc/netns/rv-client

down() {
    local ns
    for ns in $NAMESPACES; do
        ip netns del "$ns" 2>/dev/null || true
    done
    rm -rf "$ETC"
    rmdir /etc/netns 2>/dev/null || true
}

# set_sysctl <namespace> <key under /proc/sys> <value> (no need for procps' sysctl)
set_sysctl() {
    ip netns exec "$1" sh -c 'echo "$2" > "/proc/sys/$1"' sh "$2" "$3"
}

up() {
    down

    local ns
    for ns in $NAMESPACES; do
        ip netns add "$ns"
        # No IPv6 on the links (keeps router solicitations etc. out of the captures).
        set_sysctl "$ns" net/ipv6/conf/default/disable_ipv6 1 2>/dev/null || true
        # ICMP errors (TTL exceeded, port unreachable) must not be rate-limited away.
        set_sysctl "$ns" net/ipv4/icmp_ratelimit 0
        set_sysctl "$ns" net/ipv4/icmp_msgs_per_sec 100000
        set_sysctl "$ns" net/ipv4/icmp_msgs_burst 100000 2>/dev/null || true
        # No type is rate-limited (by default TTL exceeded and unreachable share an allowance).
        set_sysctl "$ns" net/ipv4/icmp_ratemask 0
        ip -n "$ns" link set lo up
    done

    # Links: <namespace> <interface> <peer namespace> <peer interface>
    ip -n rv-client link add eth0 type veth peer name eth0 netns rv-r1
    ip -n rv-r1 link add eth1 type veth peer name eth0 netns rv-r2
    ip -n rv-r2 link add eth1 type veth peer name eth0 netns rv-target

    ip -n rv-client addr add 198.51.100.2/24 dev eth0
    ip -n rv-r1 addr add 198.51.100.1/24 dev eth0
    ip -n rv-r1 addr add 192.0.2.1/24 dev eth1
    ip -n rv-r2 addr add 192.0.2.2/24 dev eth0
    ip -n rv-r2 addr add 203.0.113.1/24 dev eth1
    ip -n rv-target addr add 203.0.113.2/24 dev eth0

    ip -n rv-client link set eth0 up
    ip -n rv-r1 link set eth0 up
    ip -n rv-r1 link set eth1 up
    ip -n rv-r2 link set eth0 up
    ip -n rv-r2 link set eth1 up
    ip -n rv-target link set eth0 up

    set_sysctl rv-r1 net/ipv4/ip_forward 1
    set_sysctl rv-r2 net/ipv4/ip_forward 1

    ip -n rv-client route add default via 198.51.100.1
    ip -n rv-r1 route add 203.0.113.0/24 via 192.0.2.2
    ip -n rv-r2 route add 198.51.100.0/24 via 192.0.2.1
    ip -n rv-target route add default via 203.0.113.1

    # The dead end: hop 2 still answers (TTL exceeded), hop 3 drops silently.
    # (A blackhole on rv-r2 itself would drop before the TTL check: no hop 2.)
    ip -n rv-r2 route add 203.0.113.128/25 via 203.0.113.2
    ip -n rv-target route add blackhole 203.0.113.128/25
    # Hop 2 answers "host unreachable" for this range.
    ip -n rv-r2 route add unreachable 203.0.113.64/26

    # Names seen only inside rv-client (ip netns exec bind-mounts these over /etc).
    mkdir -p "$ETC"
    cat > "$ETC/hosts" <<'EOF'
127.0.0.1       localhost
::1             localhost ip6-localhost ip6-loopback
198.51.100.2    client.rensavik.test client
198.51.100.1    r1.rensavik.test r1
192.0.2.1       r1-b.rensavik.test r1-b
192.0.2.2       r2.rensavik.test r2
203.0.113.1     r2-b.rensavik.test r2-b
203.0.113.2     target.rensavik.test target
# stand-ins (stubs/NetServices) listening inside rv-client
127.0.1.1       whois.pwhois.net
127.0.1.2       ris.ripe.net
127.0.1.3       whois.cymru.com
127.0.1.4       api.hostip.info
EOF
    # No DNS server: names not in hosts fail at once, without leaving loopback.
    echo "nameserver 127.0.0.1" > "$ETC/resolv.conf"
}

case "${1:-}" in
    up) up ;;
    down) down ;;
    *) echo "usage: $0 up|down" >&2; exit 2 ;;
esac
