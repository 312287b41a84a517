#!/usr/bin/env bash
# Builds the solution and runs the tests under Mono, in a virtual X display since tests open
# windows; ends with the plain line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
dotnet build EzBacktest.slnx -c Release -v q -nologo || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out=$(mktemp)
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" tests/EzBacktest.Tests/bin/Release/net48/EzBacktest.Tests.dll -parallel none -noshadow 2>&1 | tee "$out"
summary=$(grep -oE 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' "$out" | tail -1)
read -r total errors failed skipped <<<"$(echo "$summary" | grep -oE '[0-9]+' | tr '\n' ' ')"
total=${total:-0}; errors=${errors:-0}; failed=${failed:-0}; skipped=${skipped:-0}
echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed, $skipped skipped"
[ "$total" -gt 0 ] && [ "$errors" -eq 0 ] && [ "$failed" -eq 0 ]
