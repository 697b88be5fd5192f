#!/usr/bin/env bash
# Builds everything and runs the tests under Mono and Xvfb; prints "N passed, N failed". Xvfb
# runs with -noreset: a reset when its last client leaves refuses the connections made meanwhile.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/Tests.csproj -nologo -v q
packages="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: *//')"
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# The program keeps its workspace under XDG_CONFIG_HOME: the tests get a fresh one.
export HOME="$(mktemp -d)" MONO_IOMAP=all
export XDG_CONFIG_HOME="$HOME/.config" MONO_REGISTRY_PATH="$HOME/registry"
status=0
xvfb-run -a -s -noreset mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow -xml "$HOME/results.xml" || status=$?
totals="$(grep -o '<assembly [^>]*>' "$HOME/results.xml" | head -n 1)"
passed="$(echo "$totals" | sed -n 's/.* passed="\([0-9]*\)".*/\1/p')"
failed="$(echo "$totals" | sed -n 's/.* failed="\([0-9]*\)".*/\1/p')"
echo "${passed:-0} passed, ${failed:-0} failed"
exit $status
