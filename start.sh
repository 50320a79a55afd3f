#!/usr/bin/env bash
# Construit et démarre ShowListe : le stand-in de l'ERP (stubs/Erp), fastcgi-mono-server4 servant src/,
# et nginx devant lui sur http://127.0.0.1:8080/ . Ctrl-C arrête les trois.
set -e
cd "$(dirname "$0")"
dotnet build src/ShowListe.csproj -nologo -v q
dotnet build stubs/Erp/Erp.csproj -nologo -v q -o stubs/Erp/bin/out
mkdir -p run
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; wait; exit 0' INT TERM EXIT
dotnet stubs/Erp/bin/out/Erp.dll > >(tee run/erp.log) 2>&1 &
pids+=($!)
(cd src && exec fastcgi-mono-server4 /applications=/:. /socket=tcp:127.0.0.1:9000) > run/mono.log 2>&1 &
pids+=($!)
nginx -p "$PWD/" -c deploy/nginx.conf &
pids+=($!)
echo "ShowListe : http://127.0.0.1:8080/Connection.aspx"
wait
