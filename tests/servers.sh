#!/bin/sh
# Starts on 127.0.0.1 the servers the tests use, where they are not running yet.
# spamd: the service SpamdServiceControl in the service control stand-in (bin/ServiceControl.exe),
# run by bin/spamdservice.exe with the SpamD settings: TELL allowed, X-Spam-Report added to spam,
# one Bayes database that spamd can write.
cd "$(dirname "$0")/.."
mono bin/ServiceControl.exe install SpamdServiceControl "mono $PWD/bin/spamdservice.exe" >/dev/null
if ! bash -c 'echo > /dev/tcp/127.0.0.1/783' 2>/dev/null; then
  mono bin/ServiceControl.exe start SpamdServiceControl
  for i in $(seq 30); do bash -c 'echo > /dev/tcp/127.0.0.1/783' 2>/dev/null && break; sleep 1; done
fi
