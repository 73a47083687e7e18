#!/usr/bin/env bash
# Builds the solution and runs every test under Mono with xunit's console runner.
# The Active Directory tests need the Samba server: bash stubs/samba-ad.sh start
set -o pipefail
cd "$(dirname "$0")/.."
dotnet build Security.slnx -v q -nologo || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
export MONO_ENV_OPTIONS="--debug"
out=/tmp/security-tests.out
# Mono's LDAP client (Novell.Directory.Ldap, under System.DirectoryServices) can crash the whole
# process while closing a connection (a race with its reader thread). On one core it rarely does;
# a run that dies without a summary is run once more.
for attempt in 1 2; do
  xvfb-run -a taskset -c 0 mono "$runner" tests/Security.Tests/bin/Debug/Security.Tests.dll -noshadow 2>&1 | tee $out
  rc=$?
  grep -q "TEST EXECUTION SUMMARY" $out && break
  echo "The test runner died inside Mono (exit $rc) without a summary; running again."
done
awk '/Total:/ { gsub(",", ""); for (i = 1; i <= NF; i++) { if ($i == "Total:") t = $(i+1); if ($i == "Failed:") f = $(i+1); if ($i == "Errors:") e = $(i+1); if ($i == "Skipped:") s = $(i+1) } }
     END { printf "%d passed, %d failed\n", t - f - e - s, f + e }' $out
grep -q "TEST EXECUTION SUMMARY" $out || exit 1
exit $rc
