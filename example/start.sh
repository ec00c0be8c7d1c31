#!/usr/bin/env bash
# Starts the example list form at http://127.0.0.1:8080/ListForm.aspx, installing what it needs:
# nginx serves /_layouts/ and hands the pages to Mono's ASP.NET FastCGI server.
set -e
cd "$(dirname "$0")/.."
apt-get update
DEBIAN_FRONTEND=noninteractive apt-get install -y mono-runtime libmono-system-web4.0-cil mono-fastcgi-server4 nginx
npm ci
dotnet build src -o example/bin
nginx -p "$PWD/" -c example/nginx.conf -g "daemon off;" &
exec fastcgi-mono-server4 /applications=/:"$PWD/example" /socket=tcp:127.0.0.1:9000
