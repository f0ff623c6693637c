#!/usr/bin/env bash
# Starts the server stand-in on this machine, then the Mac program (or, with --plugin VERB [FILE], the ScanNCutLink plugin);
# the user's actions come one a line from standard input. The programs keep their settings in the folder run/.
set -uo pipefail
root="$(cd "$(dirname "$0")" && pwd)"
url="${RENVELOR_SERVER_URL:-http://127.0.0.1:5000}"
[ -f "$root/011_ScanNCutLink/Mac/bin/Debug/net10.0/RenveLor.Plugin.Mac.dll" ] || "$root/build.sh" >&2 || exit 1
if ! curl -s -o /dev/null "$url/"; then
  dotnet "$root/stubs/server/bin/Debug/net10.0/RenveLor.Server.dll" --urls "$url" > /dev/null 2>&1 &
  server=$!
  trap 'kill $server' EXIT
  for _ in $(seq 50); do curl -s -o /dev/null "$url/" && break; sleep 0.2; done
fi
program="$root/003_RenveLorMac/bin/Debug/net10.0/RenveLor.Mac.dll"
if [ "${1:-}" = --plugin ]; then
  shift
  program="$root/011_ScanNCutLink/Mac/bin/Debug/net10.0/RenveLor.Plugin.Mac.dll"
fi
# the programs read the user's language from the culture: a language_COUNTRY one (English unless set)
case "${LANG:-}" in [a-z][a-z]_*) ;; *) export LANG=en_US.UTF-8 ;; esac
mkdir -p "$root/run"
cd "$root/run"
RENVELOR_SERVER_URL="$url" dotnet "$program" "$@"
