#!/bin/bash
# Starts the local servers the tests use, on loopback (run as root):
#   NSD primary on 127.0.0.1:5353 with the test zones (mail.example, 2.0.192.in-addr.arpa),
#   BIND secondary by zone transfer on 127.0.0.1:53 (recursion no),
#   stubs/MailB (QTYPE MAILB on 127.0.0.2:53) and stubs/Whois (127.0.0.1:43),
# and writes NameServer=127.0.0.1 to HKLM\SYSTEM\CurrentControlSet\Services\Tcpip\Parameters in Mono's registry.
# Hooks: every tests/servers/setup-*.sh runs first with SRV_STATE=<state dir>; records they write to
# $SRV_STATE/zone.d/*.zone are appended to the mail.example zone. Idempotent: a second run restarts all.
set -u
here=$(cd "$(dirname "$0")" && pwd)
root=$(cd "$here/../.." && pwd)
export SRV_STATE=${SRV_STATE:-/tmp/systems-servers}
bash "$here/stop.sh"
sleep 0.5
rm -rf "$SRV_STATE" && mkdir -p "$SRV_STATE/zone.d" "$SRV_STATE/nsd" "$SRV_STATE/bind" "$SRV_STATE/stubs"
for hook in "$here"/setup-*.sh; do [ -f "$hook" ] && { bash "$hook" || exit 1; }; done

zone=$SRV_STATE/nsd/mail.example.zone
cp "$here/mail.example.zone" "$zone"
for f in "$SRV_STATE"/zone.d/*.zone; do [ -f "$f" ] && { echo '$ORIGIN mail.example.'; cat "$f"; echo; } >> "$zone"; done
cp "$here/2.0.192.in-addr.arpa.zone" "$SRV_STATE/nsd/"

cat > "$SRV_STATE/nsd/nsd.conf" <<CONF
server:
  ip-address: 127.0.0.1@5353
  username: ""
  chroot: ""
  database: ""
  server-count: 1
  zonesdir: "$SRV_STATE/nsd"
  zonelistfile: "$SRV_STATE/nsd/zone.list"
  xfrdfile: "$SRV_STATE/nsd/xfrd.state"
  xfrdir: "$SRV_STATE/nsd"
  pidfile: "$SRV_STATE/nsd/nsd.pid"
  logfile: "$SRV_STATE/nsd/nsd.log"
remote-control:
  control-enable: no
pattern:
  name: "test"
  provide-xfr: 127.0.0.0/8 NOKEY
zone:
  name: "mail.example"
  zonefile: "mail.example.zone"
  include-pattern: "test"
zone:
  name: "2.0.192.in-addr.arpa"
  zonefile: "2.0.192.in-addr.arpa.zone"
  include-pattern: "test"
CONF
nsd -c "$SRV_STATE/nsd/nsd.conf" || { cat "$SRV_STATE/nsd/nsd.log"; exit 1; }

cat > "$SRV_STATE/bind/named.conf" <<CONF
options {
  directory "$SRV_STATE/bind";
  pid-file "$SRV_STATE/bind/named.pid";
  session-keyfile "$SRV_STATE/bind/session.key";
  managed-keys-directory "$SRV_STATE/bind";
  listen-on port 53 { 127.0.0.1; };
  listen-on-v6 { none; };
  recursion no;
  dnssec-validation no;
  allow-query { any; };
};
controls { };
zone "mail.example" { type secondary; primaries { 127.0.0.1 port 5353; }; file "mail.example.db"; };
zone "2.0.192.in-addr.arpa" { type secondary; primaries { 127.0.0.1 port 5353; }; file "reverse.db"; };
CONF
named -c "$SRV_STATE/bind/named.conf" -L "$SRV_STATE/bind/named.log" || { cat "$SRV_STATE/bind/named.log"; exit 1; }

nohup python3 "$root/stubs/MailB/mailb_responder.py" "$zone" > "$SRV_STATE/stubs/MailB.log" 2>&1 &
echo $! > "$SRV_STATE/stubs/MailB.pid"
nohup python3 "$root/stubs/Whois/whois_server.py" > "$SRV_STATE/stubs/Whois.log" 2>&1 &
echo $! > "$SRV_STATE/stubs/Whois.pid"

csharp -e 'Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters").SetValue("NameServer", "127.0.0.1");' || exit 1

# Wait until BIND has both zones by transfer.
for i in $(seq 1 50); do
  [ -s "$SRV_STATE/bind/mail.example.db" ] && [ -s "$SRV_STATE/bind/reverse.db" ] && exit 0
  sleep 0.2
done
echo "BIND did not load the zones by transfer" >&2; cat "$SRV_STATE/bind/named.log" >&2; exit 1
