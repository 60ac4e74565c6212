#!/usr/bin/env bash
# Builds the program, the Cassinipp library, its example and the tests, then runs the tests.
# Needs a display (xvfb-run -a bash run-tests.sh where there is none).
set -e
cd "$(dirname "$0")"
dotnet build examples/ClientScriptServer/ClientScriptServer.csproj -nologo -v q
dotnet build tests/Tests.csproj -nologo -v q
cd tests/bin/Debug/net48
# BROWSER=true keeps xdg-open from starting a browser for each page the tests make.
BROWSER=true MONO_IOMAP=all mono xunit.console.exe Tests.dll -noappdomain -parallel none
