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

sql() { runuser -u postgres -- psql -p "$port" -v ON_ERROR_STOP=1 -qtAc "$1"; }
[ -n "$(sql "SELECT 1 FROM pg_roles WHERE rolname = 'mtescale'")" ] || sql "CREATE ROLE mtescale LOGIN PASSWORD 'mtescale'"
[ -n "$(sql "SELECT 1 FROM pg_database WHERE datname = 'mtescale'")" ] || sql "CREATE DATABASE mtescale OWNER mtescale"

odbcinst -i -s -l -r >/dev/null <<DSN
[MTeScale]
Driver=PostgreSQL Unicode
Servername=127.0.0.1
Port=$port
Database=mtescale
DSN
