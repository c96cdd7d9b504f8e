#!/bin/sh
# Starts on 127.0.0.1 the servers the tests use, where they are not running yet.
# spamd: the service SpamdServiceControl in the service control stand-in (bin/ServiceControl.exe),
# run by bin/spamdservice.exe with the SpamD settings: TELL allowed, X-Spam-Report added to spam,
# one Bayes database that spamd can write, the product's .cf files of SpamD.SiteRulesFolder.
bin=$(cd "$(dirname "$0")/../bin" && pwd)
# spamd.exe of SpamAssassin for Windows (stand-in over Debian's spamd) where SpamD.EXEFileLocation is.
install -D "$bin/spamd.exe" /opt/IxbeBex/SpamAssassin/spamd.exe
mono "$bin/ServiceControl.exe" install SpamdServiceControl "mono $bin/spamdservice.exe" >/dev/null
if ! bash -c 'echo > /dev/tcp/127.0.0.1/783' 2>/dev/null; then
  mono "$bin/ServiceControl.exe" start SpamdServiceControl
  for i in $(seq 30); do bash -c 'echo > /dev/tcp/127.0.0.1/783' 2>/dev/null && break; sleep 1; done
fi
# SMTP sink: keeps each mail it receives in the maildir /tmp/est-smtp, with X-MailFrom and X-RcptTo.
if ! bash -c 'echo > /dev/tcp/127.0.0.1/25' 2>/dev/null; then
  nohup /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox /tmp/est-smtp >/tmp/est-smtp.log 2>&1 &
  for i in $(seq 30); do bash -c 'echo > /dev/tcp/127.0.0.1/25' 2>/dev/null && break; sleep 1; done
fi
# slapd: the domain's directory (Active Directory's stand-in) on 127.0.0.1:10389, DC=corp,DC=local,
# its config and database under /tmp/est-slapd, filled from tests/ActiveDirectory/directory.ldif.
if ! bash -c 'echo > /dev/tcp/127.0.0.1/10389' 2>/dev/null; then
  ad=$(cd "$(dirname "$0")/ActiveDirectory" && pwd)
  rm -rf /tmp/est-slapd && mkdir -p /tmp/est-slapd/db
  cat > /tmp/est-slapd/slapd.conf <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
include $ad/ad.schema
modulepath /usr/lib/ldap
moduleload back_mdb
pidfile /tmp/est-slapd/slapd.pid
database mdb
suffix "DC=corp,DC=local"
rootdn "CN=admin,DC=corp,DC=local"
rootpw secret
directory /tmp/est-slapd/db
CONF
  slapadd -q -f /tmp/est-slapd/slapd.conf -l "$ad/directory.ldif"
  slapd -f /tmp/est-slapd/slapd.conf -h ldap://127.0.0.1:10389/
  for i in $(seq 30); do bash -c 'echo > /dev/tcp/127.0.0.1/10389' 2>/dev/null && break; sleep 1; done
fi
# PostgreSQL: the MailSafe archive database "mailsafe" on 127.0.0.1:5433 (user est, trust), its
# cluster under /tmp/est-pgsql, run as the postgres user.
if ! bash -c 'echo > /dev/tcp/127.0.0.1/5433' 2>/dev/null; then
  pg=/usr/lib/postgresql/$(ls /usr/lib/postgresql | sort -n | tail -1)/bin
  rm -rf /tmp/est-pgsql && mkdir -p /tmp/est-pgsql && chown postgres /tmp/est-pgsql
  runuser -u postgres -- $pg/initdb -A trust -U est -D /tmp/est-pgsql/data >/dev/null
  runuser -u postgres -- $pg/pg_ctl -D /tmp/est-pgsql/data -l /tmp/est-pgsql/log -w \
    -o "-h 127.0.0.1 -p 5433 -k /tmp/est-pgsql" start >/dev/null
  $pg/createdb -h 127.0.0.1 -p 5433 -U est mailsafe
fi
# ClamAV's signature updates: freshclam with /tmp/est-clamav/freshclam.conf (the setting
# CYSARENFreshclamConfig) takes the custom database est.ndb from the local mirror folder
# /tmp/est-clamav/mirror into clamd's database folder, no official database.
mkdir -p /tmp/est-clamav/db /tmp/est-clamav/mirror
[ -f /tmp/est-clamav/mirror/est.ndb ] || echo 'Eicar-Test-Signature:0:*:58354f2150254041505b345c505a58353428505e2937434329377d2445494341522d5354414e444152442d414e544956495255532d544553542d46494c452124482b482a' > /tmp/est-clamav/mirror/est.ndb
printf 'DatabaseDirectory /tmp/est-clamav/db\nDatabaseOwner root\nPrivateMirror 127.0.0.1\nExcludeDatabase daily\nExcludeDatabase main\nExcludeDatabase bytecode\nDatabaseCustomURL file:///tmp/est-clamav/mirror/est.ndb\n' > /tmp/est-clamav/freshclam.conf
# clamd: Debian's clamav-daemon on 127.0.0.1:3310, with its config and one signature (the EICAR test
# file, as Eicar-Test-Signature) under /tmp/est-clamav, since no signatures can be downloaded.
if ! bash -c 'echo > /dev/tcp/127.0.0.1/3310' 2>/dev/null; then
  cp /tmp/est-clamav/mirror/est.ndb /tmp/est-clamav/db/est.ndb
  cat > /tmp/est-clamav/clamd.conf <<CONF
TCPSocket 3310
TCPAddr 127.0.0.1
DatabaseDirectory /tmp/est-clamav/db
PidFile /tmp/est-clamav/clamd.pid
LogFile /tmp/est-clamav/clamd.log
CONF
  clamd -c /tmp/est-clamav/clamd.conf
  for i in $(seq 30); do bash -c 'echo > /dev/tcp/127.0.0.1/3310' 2>/dev/null && break; sleep 1; done
fi
