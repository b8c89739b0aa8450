#!/bin/bash
# Starts the site: builds all five parts, puts the assemblies into site/bin, starts a private
# MariaDB on 127.0.0.1:3317 with the schema (created once, data under .data/), and serves site/
# at http://127.0.0.1:18090/ through fastcgi-mono-server4 behind nginx. `bash start.sh stop` stops it.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
ROOT=$PWD
DATA=$ROOT/.data
PORT=18090 FCGI=19010 DBPORT=3317

stop() {
    for p in nginx fastcgi mariadb; do
        [ -f "$DATA/$p.pid" ] || continue
        pid=$(cat "$DATA/$p.pid")
        kill "$pid" 2>/dev/null || true
        for i in $(seq 100); do kill -0 "$pid" 2>/dev/null || break; sleep 0.2; done
        rm -f "$DATA/$p.pid"
    done
}
if [ "${1:-}" = stop ]; then stop; exit 0; fi
stop

dotnet build Spaces.sln -nologo -v q
mkdir -p site/bin site/App_Data site/upload "$DATA/nginx"
for part in 001_ExamplePlug 002_AccessDataProvider 003_SpacesData 005_LanguagePack; do
    cp "$part"/bin/Debug/net48/*.dll site/bin/
done

fresh=0
if [ ! -d "$DATA/mariadb" ]; then
    mariadb-install-db --datadir="$DATA/mariadb" --lower-case-table-names=1 --auth-root-authentication-method=socket >"$DATA/install.log" 2>&1
    fresh=1
fi
mariadbd --datadir="$DATA/mariadb" --lower-case-table-names=1 --socket="$DATA/mariadb.sock" --port=$DBPORT \
    --bind-address=127.0.0.1 --user=root --log-error="$DATA/mariadb.log" --pid-file="$DATA/mariadb.pid" &
for i in $(seq 60); do mariadb -S "$DATA/mariadb.sock" -uroot -e "select 1" >/dev/null 2>&1 && break; sleep 0.5; done
if [ $fresh = 1 ]; then
    mariadb -S "$DATA/mariadb.sock" -uroot -e "CREATE DATABASE spaces CHARACTER SET utf8mb4;
      CREATE USER 'spaces'@'127.0.0.1' IDENTIFIED BY 'spaces'; GRANT ALL ON spaces.* TO 'spaces'@'127.0.0.1';"
    mariadb -S "$DATA/mariadb.sock" -uroot spaces < 003_SpacesData/sql/spaces.sql
fi

# The host works in site/, where the upload folder of web.config is.
(cd site && exec fastcgi-mono-server4 /applications=/:"$ROOT/site" /socket=tcp:127.0.0.1:$FCGI \
    >"$DATA/fastcgi.log" 2>&1) &
echo $! >"$DATA/fastcgi.pid"
cat >"$DATA/nginx.conf" <<CONF
worker_processes 1;
pid $DATA/nginx.pid;
error_log $DATA/nginx-error.log;
events { worker_connections 64; }
http {
    access_log off;
    client_body_temp_path $DATA/nginx/body;
    fastcgi_temp_path $DATA/nginx/fastcgi;
    proxy_temp_path $DATA/nginx/proxy;
    uwsgi_temp_path $DATA/nginx/uwsgi;
    scgi_temp_path $DATA/nginx/scgi;
    server {
        listen 127.0.0.1:$PORT;
        root $ROOT/site;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param HTTP_HOST \$host:\$server_port;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$FCGI;
        }
    }
}
CONF
nginx -c "$DATA/nginx.conf" -p "$DATA/nginx" -e "$DATA/nginx-error.log"
for i in $(seq 120); do
    curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:$PORT/plugins.aspx | grep -q 200 && break
    sleep 1
done
echo "Spaces: http://127.0.0.1:$PORT/ (stop: bash start.sh stop)"
