#!/bin/bash
# Installs and starts what the back end needs: Mono, PostgreSQL with the CalriLin databases made afresh,
# and stubs/SqlServer, the stand-in for SQL Server.
set -e
cd "$(dirname "$0")"
missing=""
command -v mono >/dev/null || missing+=" mono-complete"
command -v pg_ctlcluster >/dev/null || missing+=" postgresql"
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi

pg_ctlcluster 15 main status >/dev/null || pg_ctlcluster 15 main start
runuser -u postgres -- psql -qc "CREATE ROLE calrilin LOGIN PASSWORD 'calrilin'" 2>/dev/null || true
export PGPASSWORD=calrilin
for db in CalriLin CalriLin_1; do
    runuser -u postgres -- dropdb --if-exists --force $db
    runuser -u postgres -- createdb -O calrilin $db
done
sql() { psql -q -v ON_ERROR_STOP=1 -h localhost -U calrilin -d $1 -f src/DataWebService/App_Data/$2; }
sql CalriLin CalriLin.sql
sql CalriLin_1 CalriLin_Account.sql
sql CalriLin Sample.sql

if ! (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null; then
    dotnet build -v q -o stubs/SqlServer/bin stubs/SqlServer
    setsid nohup dotnet stubs/SqlServer/bin/SqlServer.dll >/tmp/sqlserver-stand-in.log 2>&1 &
    until (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null; do sleep 0.2; done
fi
