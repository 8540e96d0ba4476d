#!/bin/sh
# Builds the program, the device stand-in and the tests, and runs the tests under Mono (with Xvfb, since some tests
# open windows, and with the pty shim, since the detection test talks to the stand-in on pseudo-terminals).
set -e
cd "$(dirname "$0")"
dotnet build tests/CYBERA.Tests/CYBERA.Tests.csproj -nologo -v q
stubs/standin.sh build
RUNNER=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48" -name xunit.console.exe)
export XDG_DATA_HOME="${XDG_DATA_HOME:-$(mktemp -d)}"      # the settings file of the test runs stays out of the user's
xvfb-run -a -s "-screen 0 1280x900x24" env LD_PRELOAD="$PWD/stubs/bin/libptyshim.so" \
    mono "$RUNNER" tests/CYBERA.Tests/bin/Debug/net48/CYBERA.Tests.dll "$@"
