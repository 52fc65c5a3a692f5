#!/usr/bin/env bash
# Builds the protection stand-in (protect.c, see its top): ProtAuth.dll into stubs/protect/bin,
# the folder that stands for the IDE's install folder, and Protect.dll into /usr/lib, where the
# machine-wide library stands (that copy needs root). gcc is installed by stubs/setup.sh.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
mkdir -p "$here/bin"
gcc -shared -fPIC -O2 -Wall -Wno-unused-parameter -o "$here/bin/ProtAuth.dll" "$here/protect.c"
install -m 644 "$here/bin/ProtAuth.dll" /usr/lib/Protect.dll
