#!/usr/bin/env bash
# Installs what the library needs (Debian), starts PostgreSQL and loads the schema into the
# databases gst (with the sample data of stubs/) and gst_test, then:
#   bash run.sh test      builds and runs the tests, and ends with a line "N passed, N failed"
#   bash run.sh example   builds and runs the example
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v pg_lsclusters >/dev/null; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-devel libmono-system-windows-forms4.0-cil \
        libmono-system-data4.0-cil xvfb xauth libgdiplus postgresql
fi
read -r pgversion pgcluster _ < <(pg_lsclusters -h)
pg_ctlcluster "$pgversion" "$pgcluster" start 2>/dev/null || true
su postgres -c "psql -tAc \"select 1 from pg_roles where rolname = 'gst'\"" | grep -q 1 \
    || su postgres -c "psql -q -c \"create role gst login password 'gst'\""
for db in gst gst_test; do
    su postgres -c "psql -q -c 'drop database if exists $db' -c 'create database $db owner gst'"
done
PGPASSWORD=gst psql -h 127.0.0.1 -U gst -d gst -v ON_ERROR_STOP=1 -q -f db/schema.sql -f stubs/sample.sql

# The code's backslash paths, and the culture that the program's users run.
export MONO_IOMAP=all LANG=en_IN.UTF-8
case "${1:-test}" in
test)
    log=$(mktemp)
    status=0
    xvfb-run -a dotnet test tests/GSTReturns.Tests 2>&1 | tee "$log" || status=$?
    passed=$(grep -oE 'Passed: +[0-9]+' "$log" | grep -oE '[0-9]+' | tail -1)
    failed=$(grep -oE 'Failed: +[0-9]+' "$log" | grep -oE '[0-9]+' | tail -1)
    echo "${passed:-0} passed, ${failed:-0} failed"
    exit $status
    ;;
example)
    dotnet build -v q -nologo example
    xvfb-run -a mono example/bin/Debug/net48/Example.exe
    ;;
esac
