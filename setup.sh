#!/bin/bash
# Installs and starts what the back end needs: Mono, PostgreSQL with the CalriLin databases made afresh,
# and stubs/SqlServer, the stand-in for SQL Server. `bash setup.sh start` then runs the web service
# on fastcgi-mono-server4 behind nginx on 127.0.0.1:$PORT (8080 unless set) until Ctrl-C.
set -e
cd "$(dirname "$0")"
missing=""
command -v mono >/dev/null || missing+=" mono-complete"
command -v pg_ctlcluster >/dev/null || missing+=" postgresql"
command -v fastcgi-mono-server4 >/dev/null || missing+=" mono-fastcgi-server4"
command -v nginx >/dev/null || missing+=" nginx"
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi

timeout 60 bash -c 'until pg_isready -q; do pg_ctlcluster 15 main start || sleep 1; done'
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

pkill -f stubs/SqlServer/bin/SqlServer.dll || true
dotnet build -v q -o stubs/SqlServer/bin stubs/SqlServer
setsid nohup dotnet stubs/SqlServer/bin/SqlServer.dll >/tmp/sqlserver-stand-in.log 2>&1 &
timeout 60 bash -c 'until (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null; do sleep 0.2; done'

[ "$1" = start ] || exit 0
dotnet build -v q src/DataWebService
sed "s#PORT#${PORT:-8080}#; s#ROOT#$PWD/src/DataWebService#" nginx.conf >/tmp/calrilin-nginx.conf
nginx -c /tmp/calrilin-nginx.conf
trap 'nginx -c /tmp/calrilin-nginx.conf -s stop' EXIT
echo "DataWebService: http://127.0.0.1:${PORT:-8080}/DataWebService.asmx (Ctrl-C stops it)"
fastcgi-mono-server4 /applications=/:src/DataWebService /socket=tcp:127.0.0.1:9000
