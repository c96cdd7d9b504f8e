#!/bin/sh
# Starts on 127.0.0.1 the servers the tests use, where they are not running yet.
# spamd: TELL allowed, X-Spam-Report added to spam, one Bayes database that spamd can write.
if ! (echo > /dev/tcp/127.0.0.1/783) 2>/dev/null && ! bash -c 'echo > /dev/tcp/127.0.0.1/783' 2>/dev/null; then
  spamd -d --allow-tell -i 127.0.0.1 -p 783 -u debian-spamd -x --max-spare=3 --max-children=12 \
    --cf='report_safe 0' --cf='bayes_path /var/lib/spamassassin/.spamassassin/bayes' \
    -r /tmp/spamd.pid -s /tmp/spamd.log
  for i in $(seq 30); do bash -c 'echo > /dev/tcp/127.0.0.1/783' 2>/dev/null && break; sleep 1; done
fi
# SMTP sink: keeps each mail it receives in the maildir /tmp/est-smtp, with X-MailFrom and X-RcptTo.
if ! bash -c 'echo > /dev/tcp/127.0.0.1/25' 2>/dev/null; then
  nohup /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox /tmp/est-smtp >/tmp/est-smtp.log 2>&1 &
  for i in $(seq 30); do bash -c 'echo > /dev/tcp/127.0.0.1/25' 2>/dev/null && break; sleep 1; done
fi
