#!/usr/bin/env bash
# Builds EMS.Lib with its NUnit fixtures and runs every test under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build src/EMS.Lib.csproj -c Release -nologo -v q
packages="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
MONO_IOMAP=all mono "$packages/nunit.consolerunner/3.16.3/tools/nunit3-console.exe" \
    src/bin/Release/net48/EMS.Lib.dll --noresult "$@"
