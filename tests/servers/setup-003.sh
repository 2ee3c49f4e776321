#!/bin/bash
# 003 DomainKeys, run by start.sh with SRV_STATE=<state dir>: a signing key and certificate with the DN of
# Constants.certificateSubjectName in Mono's LocalMachine "My" store, the key and policy TXT records for the
# mail.example zone ($SRV_STATE/zone.d/003.zone), and the SMTP server for policy reports (aiosmtpd on
# 127.0.0.1:25, mails kept in the Maildir $SRV_STATE/mail).
set -eu
d="$SRV_STATE/003"
mkdir -p "$d" "$SRV_STATE/zone.d"
subject="C=US, S=State, L=City, O=Example Corporation, OU=Mail, CN=sndr101.mail.example, E=noc@mail.example"
openssl req -x509 -newkey rsa:1024 -nodes -days 3650 -keyout "$d/key.pem" -out "$d/cert.pem" 2>/dev/null \
  -subj "/C=US/ST=State/L=City/O=Example Corporation/OU=Mail/CN=sndr101.mail.example/emailAddress=noc@mail.example"
openssl x509 -in "$d/cert.pem" -outform DER -out "$d/cert.cer"
# Mono 6.8 reads only legacy-encrypted PKCS#12
openssl pkcs12 -export -in "$d/cert.pem" -inkey "$d/key.pem" -passout pass:domainkeys -out "$d/cert.pfx" \
  -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1
for hash in $(certmgr -list -c -m My | awk -v s="$subject" '/Subject Name:/{n=substr($0,index($0,":")+1);gsub(/^ +/,"",n)} /Unique Hash:/&&n==s{print $3}'); do
  certmgr -del -c -m My "$hash" >/dev/null
done
certmgr -add -c -m My "$d/cert.cer" >/dev/null
certmgr -importKey -c -m -p domainkeys My "$d/cert.pfx" >/dev/null

p=$(openssl rsa -in "$d/key.pem" -pubout -outform DER 2>/dev/null | base64 -w0)
cat > "$SRV_STATE/zone.d/003.zone" <<ZONE
beta._domainkey.mail.example. IN TXT "k=rsa; t=y; p=$p"
prod._domainkey.mail.example. IN TXT "k=rsa; t=n; p=$p"
revoked._domainkey.mail.example. IN TXT "k=rsa; t=y; p="
nokey._domainkey.mail.example. IN TXT "k=rsa; t=y"
_domainkey.mail.example. IN TXT "t=y; o=~; r=postmaster@mail.example"
ZONE

nohup /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox "$SRV_STATE/mail" \
  >"$d/smtp.log" 2>&1 </dev/null &
echo $! >"$d/smtp.pid"
for _ in $(seq 50); do
  kill -0 "$(cat "$d/smtp.pid")" 2>/dev/null || break
  (exec 3<>/dev/tcp/127.0.0.1/25) 2>/dev/null && exit 0
  sleep 0.2
done
echo "setup-003: SMTP server did not start" >&2; cat "$d/smtp.log" >&2; exit 1
