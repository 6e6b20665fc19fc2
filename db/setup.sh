#!/usr/bin/env bash
# Sets up the database that the library runs on here, as root: PostgreSQL listening on
# 127.0.0.1, the role and database mtescale (password mtescale), and the ODBC DSN MTeScale
# ("PostgreSQL Unicode" driver) that the Database setting names. Safe to run again.
set -euo pipefail

if ! dpkg -s postgresql unixodbc odbc-postgresql >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql unixodbc odbc-postgresql
fi

read -r version cluster port _ < <(pg_lsclusters -h | head -n 1)
pg_ctlcluster "$version" "$cluster" status >/dev/null || pg_ctlcluster "$version" "$cluster" start -- -o "-c listen_addresses=127.0.0.1"

sql() { runuser -u postgres -- psql -p "$port" -v ON_ERROR_STOP=1 -qtA "$@"; }
[ -n "$(sql -c "SELECT 1 FROM pg_roles WHERE rolname = 'mtescale'")" ] || sql -c "CREATE ROLE mtescale LOGIN PASSWORD 'mtescale'"
[ -n "$(sql -c "SELECT 1 FROM pg_database WHERE datname = 'mtescale'")" ] || sql -c "CREATE DATABASE mtescale OWNER mtescale"

odbcinst -i -s -l -r >/dev/null <<DSN
[MTeScale]
Driver=PostgreSQL Unicode
Servername=127.0.0.1
Port=$port
Database=mtescale
DSN

# The example's table, made once.
[ -n "$(sql -d mtescale -c "SELECT to_regclass('tradeinfo_btwin')")" ] || \
    PGPASSWORD=mtescale psql -h 127.0.0.1 -p "$port" -U mtescale -d mtescale -v ON_ERROR_STOP=1 -q -f "$(dirname "$0")/example.sql"
