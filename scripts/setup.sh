#!/usr/bin/env bash
# Installs the Debian packages that the portal needs (build, host, database, mail, PDF reading)
# and trusts the local mail server's certificate. Called by scripts/start.sh and scripts/test.sh.
set -e
pacotes="mono-complete mono-fastcgi-server4 nginx-light postgresql python3-aiosmtpd poppler-utils ca-certificates-mono openssl"
faltam=""
for p in $pacotes; do
  dpkg -s "$p" >/dev/null 2>&1 || faltam="$faltam $p"
done
if [ -n "$faltam" ]; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -qq
  apt-get install -y -qq $faltam >/dev/null
fi
