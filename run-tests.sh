#!/bin/bash
# Builds everything, runs all tests under Mono and Xvfb, and prints "N passed, M failed".
cd "$(dirname "$0")" || exit 1
dotnet build CopyDesign.slnx -nologo -v q || exit 1
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
output=$(mktemp)
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x900x24" mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow -parallel none 2>&1 | tee "$output"
code=${PIPESTATUS[0]}
summary=$(grep -E "Total: [0-9]+" "$output" | tail -1)
rm -f "$output"
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
total=${total:-0}; failed=$(( ${failed:-0} + ${errors:-0} ))
echo "$(( total - failed - ${skipped:-0} )) passed, $failed failed"
[ "$code" -eq 0 ] && [ "$failed" -eq 0 ] && [ "$total" -gt 0 ]
