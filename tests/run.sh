#!/usr/bin/env bash
# Builds the whole solution, then runs the xunit tests under Mono and prints "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
dotnet build Zenraren.slnx -nologo -v q -clp:ErrorsOnly || exit 1
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
export MONO_IOMAP=all
cd tests/bin/Debug
mono "$runner" Zenraren.Tests.dll -noshadow -xml results.xml "$@"
rc=$?
python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse('results.xml').getroot().find('assembly')
total, failed, errors = int(a.get('total')), int(a.get('failed')), int(a.get('errors'))
skipped = int(a.get('skipped'))
print('%d passed, %d failed, %d skipped' % (total - failed - skipped, failed + errors, skipped))
PY
exit $rc
