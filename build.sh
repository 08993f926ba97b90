#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb), builds the solution and runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"

packages="mono-runtime mono-devel libmono-system-windows-forms4.0-cil libmono-system-data4.0-cil xvfb xauth"
missing=$(for p in $packages; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
if [ -n "$missing" ]; then
  sudo=""; [ "$(id -u)" = 0 ] || sudo=sudo
  $sudo apt-get update
  $sudo env DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi

dotnet build TierGenerator.slnx

runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# the window test needs a display; a modal message box would wait for ever, hence the timeout
timeout 900 xvfb-run -a mono "$runner" tests/TierGenerator.Tests/bin/Debug/net48/TierGenerator.Tests.dll
