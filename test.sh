#!/bin/bash
# Builds everything, starts the servers the tests use, runs all tests (under Xvfb, for the tests
# that create controls; a run that hangs ends after 45 minutes) and prints "N passed, N failed".
set -e
cd "$(dirname "$0")"
dotnet build ExchangeServerToolbox.slnx -nologo -v q
tests/servers.sh
export MONO_IOMAP=all MONO_EVENTLOG_TYPE=local:/tmp/est-eventlog
rm -f /tmp/est-tests.xml
timeout -k 60 2700 xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe bin/ExchangeServerToolbox.Tests.dll -noshadow -verbose -xml /tmp/est-tests.xml || true
python3 - <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    a = ET.parse('/tmp/est-tests.xml').getroot().find('assembly')
    passed, failed = int(a.get('passed')), int(a.get('failed')) + int(a.get('errors', 0))
except Exception:
    passed, failed = 0, 1
print(f"{passed} passed, {failed} failed")
sys.exit(1 if failed else 0)
PY
