#!/bin/bash
# Builds the site, creates its database from db/ when it is absent, starts fastcgi-mono-server4 on a
# loopback port and nginx in front of it, and prints the URL. Stops both on Ctrl-C or SIGTERM.
#   PORT       nginx port (default 8080)
#   FCGI_PORT  fastcgi-mono-server4 port (default PORT+1000)
#   SITE_DIR   where the site folder is laid out (default out/site); a copy of the build is made there
#   NO_BUILD=1 skip the build
set -e
ROOT="$(cd "$(dirname "$0")" && pwd)"
PORT="${PORT:-8080}"
FCGI_PORT="${FCGI_PORT:-$((PORT + 1000))}"
BUILT="$ROOT/out/site"
SITE="${SITE_DIR:-$BUILT}"
if [ -z "$NO_BUILD" ]; then
    dotnet build "$ROOT/Enterprise.sln" -nologo -v q
fi
if [ "$SITE" != "$BUILT" ]; then
    mkdir -p "$SITE"
    (cd "$BUILT" && tar cf - --exclude=./App_Data .) | (cd "$SITE" && tar xf -)
fi
# The addresses of this machine that web.config names (the site's own, the stand-ins') follow the port.
sed -i -E "s|http://127\.0\.0\.1:[0-9]+/|http://127.0.0.1:$PORT/|g" "$SITE/web.config"
STATE="$SITE/App_Data"
mkdir -p "$STATE/Logs"
SQLCMD="$ROOT/stubs/SqlServer/bin/Debug/net48/SqlServerStandIn.exe"
if [ ! -f "$STATE/Enterprise.db" ] && [ -f "$SQLCMD" ] && [ -f "$ROOT/db/tables.sql" ]; then
    shopt -s nullglob
    mono "$SQLCMD" -d "$STATE/Enterprise.db" -i "$ROOT/db/tables.sql" "$ROOT"/db/procedures/*.sql "$ROOT/db/data.sql" \
        || { rm -f "$STATE/Enterprise.db"; exit 1; }
fi
sed -e "s|@STATE@|$STATE|g" -e "s|@SITE@|$SITE|g" -e "s|@PORT@|$PORT|g" -e "s|@FCGI_PORT@|$FCGI_PORT|g" \
    "$ROOT/conf/nginx.conf.template" > "$STATE/nginx.conf"
export MONO_IOMAP=all
cd "$SITE"
fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$FCGI_PORT /loglevels=Error >"$STATE/fastcgi.log" 2>&1 &
FCGI_PID=$!
nginx -c "$STATE/nginx.conf" -p "$STATE" &
NGINX_PID=$!
trap 'kill $NGINX_PID $FCGI_PID 2>/dev/null; wait; exit 0' INT TERM
echo "http://127.0.0.1:$PORT/"
wait
