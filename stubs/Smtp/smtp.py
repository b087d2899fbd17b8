# Stand-in for the SMTP server that CheckSheet's mst_Config names (smtp, port): runs Debian's aiosmtpd, a real SMTP
# server, with STARTTLS and a login that takes any name and password, and keeps every message it receives as a
# file in a Maildir (DIR/new). A launcher rather than aiosmtpd's own command line, because Mono's TLS here offers
# only signature algorithms that OpenSSL's default security level refuses: this TLS context lowers that level.
import argparse, asyncio, ssl
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import SMTP, AuthResult

parser = argparse.ArgumentParser()
parser.add_argument('--port', type=int, required=True)
parser.add_argument('--dir', required=True)
parser.add_argument('--cert', required=True)
parser.add_argument('--key', required=True)
args = parser.parse_args()
SMTP.line_length_limit = 1 << 20  # Mono's SmtpClient sends an HTML body unwrapped: approval mails have lines over RFC 5321's 1000

tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
tls.set_ciphers('DEFAULT:@SECLEVEL=0')
tls.load_cert_chain(args.cert, args.key)
SMTP.line_length_limit = 1 << 20  # Mono's SmtpClient sends an HTML body unwrapped, on one line longer than RFC 5321's 1000
handler = Mailbox(args.dir)
SMTP.line_length_limit = 1 << 20   # Mono's SmtpClient sends an HTML body of 7-bit text as one line, as Postfix takes it
loop = asyncio.new_event_loop()
loop.run_until_complete(loop.create_server(lambda: SMTP(handler, hostname='127.0.0.1', tls_context=tls, require_starttls=True,
    authenticator=lambda *login: AuthResult(success=True)), '127.0.0.1', args.port))
print('smtp listening on 127.0.0.1:%d, mail kept in %s/new' % (args.port, args.dir), flush=True)
loop.run_forever()
