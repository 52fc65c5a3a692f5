#!/usr/bin/env bash
# Sets the stand-ins up on this machine (run as root; safe to run again): builds the protection
# stand-in, points licensing.example at this machine, makes and trusts a certificate for it, and
# starts the licensing stand-in (stubs/licensing/server.py) in the background unless it is running.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
state=/var/lib/licensing-stand-in
cert=/usr/local/share/ca-certificates/licensing.example.crt

need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v gcc >/dev/null || need+=(gcc libc6-dev)
command -v openssl >/dev/null || need+=(openssl)
command -v python3 >/dev/null || need+=(python3)
dpkg -s ca-certificates-mono >/dev/null 2>&1 || need+=(ca-certificates-mono)
if [ ${#need[@]} -gt 0 ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y "${need[@]}"
fi

"$here/protect/build.sh"

grep -q '[[:space:]]licensing\.example\([[:space:]]\|$\)' /etc/hosts || echo "127.0.0.1 licensing.example" >> /etc/hosts

mkdir -p "$state"
if [ ! -f "$cert" ] || [ ! -f "$state/licensing.example.key" ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=licensing.example \
        -addext subjectAltName=DNS:licensing.example -keyout "$state/licensing.example.key" -out "$cert" 2>/dev/null
    update-ca-certificates >/dev/null
fi

listening() { (exec 3<>/dev/tcp/127.0.0.1/443) 2>/dev/null; }
if ! listening; then
    setsid nohup python3 "$here/licensing/server.py" </dev/null >"$state/server.log" 2>&1 &
    for _ in $(seq 50); do listening && break; sleep 0.2; done
    listening || { cat "$state/server.log"; exit 1; }
fi
