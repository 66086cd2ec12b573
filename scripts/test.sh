#!/usr/bin/env bash
# The one test command: installs what is missing (Mono, PostgreSQL), loads a fresh database,
# builds the site and the tests into site/bin, and runs xunit under Mono. Non-zero on failure.
set -euo pipefail
cd "$(dirname "$0")/.."

missing=()
command -v mono >/dev/null || missing+=(mono-complete)
command -v pg_ctlcluster >/dev/null || missing+=(postgresql)
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y "${missing[@]}"
fi
command -v dotnet >/dev/null || { echo "the dotnet SDK is needed to build" >&2; exit 1; }

bash scripts/db.sh
dotnet build tests/Tests.csproj -nologo -v q -clp:ErrorsOnly

runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
log=$(mktemp)
status=0
(cd site/bin && MONO_IOMAP=all mono "$runner" Tests.dll -noshadow) 2>&1 | tee "$log" || status=$?
# The plain closing line: "N passed, N failed".
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" |
    { read -r total errors failed skipped && echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"; } || true
rm -f "$log"
exit $status
