#!/usr/bin/env bash
# Builds the whole suite and runs every test under Mono (Windows Forms under Xvfb).
# Usage: ./test.sh [xunit.console options, e.g. -class Namespace.Class]
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Enterprise.sln -nologo -v q -clp:ErrorsOnly
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
export MONO_IOMAP=all
exec xvfb-run -a mono "$runner" tests/Enterprise.Tests/bin/Debug/Enterprise.Tests.dll -noshadow -parallel none "$@"
