#!/usr/bin/env bash
# Installs the Debian packages that the portal needs (build, host, database, mail, PDF reading)
# and trusts the local mail server's certificate. Called by scripts/start.sh and scripts/test.sh.
set -e
pacotes="mono-complete mono-fastcgi-server4 nginx-light postgresql python3-aiosmtpd poppler-utils ca-certificates-mono openssl curl"
faltam=""
for p in $pacotes; do
  dpkg -s "$p" >/dev/null 2>&1 || faltam="$faltam $p"
done
if [ -n "$faltam" ]; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -qq
  apt-get install -y -qq $faltam >/dev/null
fi

# Certificate of the local mail server (stubs/smtp.py) for localhost, trusted by the system and Mono.
cert=/usr/local/share/ca-certificates/belrevex-smtp.crt
if [ ! -f "$cert" ] || [ ! -f /etc/ssl/private/belrevex-smtp.key ]; then
  mkdir -p /etc/ssl/private
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=localhost" -addext "subjectAltName=DNS:localhost" \
    -keyout /etc/ssl/private/belrevex-smtp.key -out "$cert" 2>/dev/null
  update-ca-certificates >/dev/null 2>&1
fi
