#!/usr/bin/env bash
# Builds the whole suite and runs every test under Mono (Windows Forms under Xvfb).
# Usage: ./test.sh [xunit.console options, e.g. -class Namespace.Class]
# The runner is copied beside the tests and runs them in its own application domain, with the tests' App.config as
# its configuration: under Mono, a SOAP client made in a second application domain loses that domain's app config.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Enterprise.sln -nologo -v q -clp:ErrorsOnly
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
bin=tests/Enterprise.Tests/bin/Debug
cp "$packages"/xunit.runner.console/2.9.3/tools/net472/{xunit.console.exe,xunit.abstractions.dll,xunit.runner.reporters.net452.dll,xunit.runner.utility.net452.dll} "$bin/"
cp "$bin/Enterprise.Tests.dll.config" "$bin/xunit.console.exe.config"
exec xvfb-run -a mono "$bin/xunit.console.exe" "$bin/Enterprise.Tests.dll" -noappdomain -parallel none "$@"
