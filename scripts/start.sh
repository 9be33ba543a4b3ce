#!/usr/bin/env bash
# Starts the portal: PostgreSQL (creating and loading the database when it is missing),
# fastcgi-mono-server4, nginx on 127.0.0.1:8080 and the mail server stand-in. Prints the address.
set -e
raiz=$(cd "$(dirname "$0")/.." && pwd)
run="$raiz/.run"
mkdir -p "$run/nginx"
bash "$raiz/scripts/setup.sh"
(cd "$raiz/src" && dotnet build -nologo -v q >"$run/build.log" 2>&1) || { cat "$run/build.log"; exit 1; }

# PostgreSQL
versao=$(pg_lsclusters -h | awk 'NR==1 {print $1}')
if [ -z "$versao" ]; then
  versao=$(ls /usr/lib/postgresql | sort -n | tail -1)
  pg_createcluster "$versao" main >/dev/null
fi
pg_ctlcluster "$versao" main start 2>/dev/null || true
until su postgres -c "psql -qtAc 'SELECT 1'" >/dev/null 2>&1; do sleep 1; done
# BANCO_NOVO=1 (the tests) loads the database anew from the two files.
[ -z "$BANCO_NOVO" ] || su postgres -c "dropdb --if-exists --force belrevex"
if ! su postgres -c "psql -qtAc \"SELECT 1 FROM pg_database WHERE datname='belrevex'\"" | grep -q 1; then
  su postgres -c "psql -q -c \"CREATE ROLE belrevex LOGIN PASSWORD 'belrevex'\"" 2>/dev/null || true
  su postgres -c "createdb -O belrevex belrevex"
  for f in schema.sql dados.sql; do
    PGPASSWORD=belrevex psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U belrevex -d belrevex -f "$raiz/db/$f" >/dev/null
  done
fi

# ASP.NET under Mono (FastCGI) behind nginx; restarted with a new database, whose drop broke its pooled connections
vivo() { [ -f "$run/$1.pid" ] && kill -0 "$(cat "$run/$1.pid")" 2>/dev/null; }
if [ -n "$BANCO_NOVO" ] && vivo fastcgi; then kill "$(cat "$run/fastcgi.pid")"; sleep 2; fi
if ! vivo fastcgi; then
  MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$raiz/src/" /socket=tcp:127.0.0.1:9000 \
    >"$run/fastcgi.log" 2>&1 &
  echo $! >"$run/fastcgi.pid"
fi
# Mail server stand-in for the contact form; messages land in .run/correio
if ! vivo smtp; then
  nohup /usr/bin/python3 "$raiz/stubs/smtp.py" --porta 8025 --pasta "$run/correio" \
    --cert /usr/local/share/ca-certificates/belrevex-smtp.crt --chave /etc/ssl/private/belrevex-smtp.key \
    --usuario portal@belrevex.local --senha portal >"$run/smtp.log" 2>&1 &
  echo $! >"$run/smtp.pid"
fi
cat >"$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  access_log off;
  client_body_temp_path $run/nginx/body;
  fastcgi_temp_path $run/nginx/fastcgi;
  proxy_temp_path $run/nginx/proxy;
  uwsgi_temp_path $run/nginx/uwsgi;
  scgi_temp_path $run/nginx/scgi;
  server {
    listen 127.0.0.1:8080;
    root $raiz/src;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:9000;
    }
  }
}
CONF
vivo nginx || nginx -c "$run/nginx.conf"

for i in $(seq 1 120); do
  curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:8080/Default.aspx 2>/dev/null | grep -q 200 && break
  sleep 1
done
echo "Portal Belrevex: http://127.0.0.1:8080/Default.aspx"
