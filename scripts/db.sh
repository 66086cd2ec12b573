#!/bin/bash
# Starts PostgreSQL, makes the role and database tds (password tds) if missing, and loads
# db/schema.sql into a fresh public schema. Safe to run again: every run leaves an empty,
# freshly seeded database.
set -e
cd "$(dirname "$0")/.."

service postgresql start >/dev/null
until pg_isready -h 127.0.0.1 -p 5432 -q; do
    sleep 1
done

su postgres -c "psql -q -v ON_ERROR_STOP=1" <<'SQL'
SELECT 'CREATE ROLE tds LOGIN PASSWORD ''tds''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'tds')\gexec
SELECT 'CREATE DATABASE tds OWNER tds' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'tds')\gexec
SQL

export PGPASSWORD=tds PGOPTIONS="-c client_min_messages=warning"
psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p 5432 -U tds -d tds -c "DROP SCHEMA public CASCADE; CREATE SCHEMA public;"
psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p 5432 -U tds -d tds -f db/schema.sql
