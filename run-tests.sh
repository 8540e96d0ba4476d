#!/bin/sh
# Builds the program and the tests, and runs the tests under Mono (with Xvfb, since some tests open windows).
set -e
cd "$(dirname "$0")"
dotnet build tests/CYBERA.Tests/CYBERA.Tests.csproj -nologo -v q
RUNNER=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48" -name xunit.console.exe)
export XDG_DATA_HOME="${XDG_DATA_HOME:-$(mktemp -d)}"      # the settings file of the test runs stays out of the user's
xvfb-run -a -s "-screen 0 1280x900x24" mono "$RUNNER" tests/CYBERA.Tests/bin/Debug/net48/CYBERA.Tests.dll "$@"
