#!/usr/bin/env bash
# Builds the solution and runs every test under Mono with xunit's console runner.
# The Active Directory tests need the Samba server: bash stubs/samba-ad.sh start
set -o pipefail
cd "$(dirname "$0")/.."
dotnet build Security.slnx -v q -nologo || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
export MONO_ENV_OPTIONS="--debug"
xvfb-run -a mono "$runner" tests/Security.Tests/bin/Debug/Security.Tests.dll -noshadow | tee /tmp/security-tests.out
rc=$?
awk '/Total:/ { gsub(",", ""); for (i = 1; i <= NF; i++) { if ($i == "Total:") t = $(i+1); if ($i == "Failed:") f = $(i+1); if ($i == "Errors:") e = $(i+1); if ($i == "Skipped:") s = $(i+1) } }
     END { printf "%d passed, %d failed\n", t - f - e - s, f + e }' /tmp/security-tests.out
exit $rc
