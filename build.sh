#!/usr/bin/env bash
# Builds the native stand-ins (stubs/native) and the whole solution; `./build.sh test` also runs every test.
set -euo pipefail
cd "$(dirname "$0")"
cmake -S stubs/native -B stubs/native/build -DCMAKE_BUILD_TYPE=Release >/dev/null
cmake --build stubs/native/build
dotnet build RenveLor.sln
if [ "${1:-}" = test ]; then
  set +e
  dotnet test RenveLor.sln --no-build 2>&1 | tee /tmp/renvelor-test.log
  rc=${PIPESTATUS[0]}
  awk -F'[:,]' '/^(Passed|Failed)!/ { f += $2; p += $4 } END { printf "%d passed, %d failed\n", p, f }' /tmp/renvelor-test.log
  exit $rc
fi
