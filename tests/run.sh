#!/usr/bin/env bash
# Builds and runs every test on a clean checkout, installing what they need: the unit tests under
# Mono, then the browser test in the example list form, which this starts and stops.
set -e
cd "$(dirname "$0")/.."
apt-get update
DEBIAN_FRONTEND=noninteractive apt-get install -y chromium
setsid example/start.sh > example/start.log 2>&1 &
trap "kill -- -$!" EXIT
timeout 600 bash -c 'until curl -sf http://127.0.0.1:8080/ListForm.aspx > /dev/null; do sleep 1; done' || { cat example/start.log; exit 1; }
dotnet build tests -t:Test
node tests/popup.test.js
