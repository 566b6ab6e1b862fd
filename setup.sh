#!/bin/bash
# Installs what the back end needs: Mono.
set -e
cd "$(dirname "$0")"
missing=""
command -v mono >/dev/null || missing+=" mono-complete"
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi
