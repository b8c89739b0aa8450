#!/bin/bash
# The README's test command: builds all five parts, starts a private MariaDB on a loopback port
# with the schema loaded into a fresh database, runs the tests under Mono and stops the server.
set -euo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
ROOT=$PWD
DATA=$ROOT/.data/test-mariadb
PORT=3317
dotnet build Spaces.sln -nologo -v q

rm -rf "$DATA" && mkdir -p "$DATA"
mariadb-install-db --datadir="$DATA/db" --lower-case-table-names=1 --auth-root-authentication-method=socket >"$DATA/install.log" 2>&1
mariadbd --datadir="$DATA/db" --lower-case-table-names=1 --socket="$DATA/sock" --port=$PORT --bind-address=127.0.0.1 --user=root \
    --log-error="$DATA/error.log" --pid-file="$DATA/pid" &
SERVER=$!
trap 'kill $SERVER 2>/dev/null; wait $SERVER 2>/dev/null || true' EXIT
for i in $(seq 60); do mariadb -S "$DATA/sock" -uroot -e "select 1" >/dev/null 2>&1 && break; sleep 0.5; done
mariadb -S "$DATA/sock" -uroot -e "CREATE DATABASE spaces_test CHARACTER SET utf8mb4;
  CREATE USER 'spaces'@'127.0.0.1' IDENTIFIED BY 'spaces'; GRANT ALL ON spaces_test.* TO 'spaces'@'127.0.0.1';"
mariadb -S "$DATA/sock" -uroot spaces_test < 003_SpacesData/sql/spaces.sql

rm -f tests/Spaces.Tests/bin/Debug/net48/spaces_test.mdb
dotnet test tests/Spaces.Tests --no-build -nologo
