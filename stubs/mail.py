"""Stand-in for the SMTP server that MailServices sends through: offers STARTTLS and takes AUTH and
mail only after it, accepts every message (any AUTH) and saves it, as received, to a file in the
StubMailFolder setting. Its certificate is self-signed, made at each start with the openssl command;
the certificate (never the key) is written to tls/smtp.crt in that folder for the host to trust."""
import os, shutil, socketserver, ssl, subprocess, tempfile, time


class Handler(socketserver.StreamRequestHandler):
    def reply(self, text):
        self.wfile.write(text.encode() + b'\r\n')

    def handle(self):
        self.reply('220 127.0.0.1 stub SMTP')
        sender, rcpts, secure = None, [], False
        while line := self.rfile.readline():
            verb, _, arg = line.decode('utf-8', 'replace').strip().partition(' ')
            verb = verb.upper()
            if verb == 'EHLO':
                self.reply('250-127.0.0.1\r\n%s\r\n250 8BITMIME' % ('250-AUTH LOGIN PLAIN' if secure else '250-STARTTLS'))
            elif verb == 'HELO':
                self.reply('250 127.0.0.1')
            elif verb == 'STARTTLS' and not secure:
                self.reply('220 Ready to start TLS')
                self.connection = self.server.context.wrap_socket(self.connection, server_side=True)
                self.rfile, self.wfile = self.connection.makefile('rb'), self.connection.makefile('wb', buffering=0)
                sender, rcpts, secure = None, [], True
            elif verb in ('AUTH', 'MAIL', 'RCPT', 'DATA') and not secure:
                self.reply('530 5.7.0 Must issue a STARTTLS command first')
            elif verb == 'AUTH':
                # LOGIN asks for user and password, PLAIN for both at once when not given inline
                for _ in range(2 if arg.upper() == 'LOGIN' else 1 if arg.upper() == 'PLAIN' else 0):
                    self.reply('334 ')
                    self.rfile.readline()
                self.reply('235 Authentication succeeded')
            elif verb == 'MAIL':
                sender, rcpts = arg.partition(':')[2].strip(), []
                self.reply('250 OK')
            elif verb == 'RCPT':
                rcpts.append(arg.partition(':')[2].strip())
                self.reply('250 OK')
            elif verb == 'DATA':
                if not sender or not rcpts:
                    self.reply('503 MAIL and RCPT first')
                    continue
                self.reply('354 End data with <CR><LF>.<CR><LF>')
                lines = []
                while (data := self.rfile.readline()) not in (b'.\r\n', b'.\n', b''):
                    lines.append(data[1:] if data.startswith(b'..') else data)
                self.save(b''.join(lines))
                sender, rcpts = None, []
                self.reply('250 OK queued')
            elif verb == 'RSET':
                sender, rcpts = None, []
                self.reply('250 OK')
            elif verb == 'NOOP':
                self.reply('250 OK')
            elif verb == 'QUIT':
                self.reply('221 Bye')
                return
            else:
                self.reply('502 Command not implemented')

    def finish(self):
        super().finish()
        self.connection.close()

    def save(self, message):
        folder = self.server.folder
        os.makedirs(folder, exist_ok=True)
        with open(os.path.join(folder, '%d.eml' % time.time_ns()), 'wb') as f:
            f.write(message)


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = daemon_threads = True


def tls_context(folder):
    """A new self-signed certificate for 127.0.0.1; its key is made in a temporary folder, removed once
    loaded, and the certificate is written to tls/smtp.crt under the mail folder."""
    certificate, keys = os.path.join(folder, 'tls', 'smtp.crt'), tempfile.mkdtemp()
    os.makedirs(os.path.dirname(certificate), exist_ok=True)
    try:
        key = os.path.join(keys, 'smtp.key')
        subprocess.run(['openssl', 'req', '-x509', '-newkey', 'rsa:2048', '-nodes', '-days', '2', '-subj', '/CN=127.0.0.1',
                        '-addext', 'subjectAltName=IP:127.0.0.1', '-keyout', key, '-out', certificate],
                       check=True, capture_output=True)
        context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
        context.load_cert_chain(certificate, key)
        # Mono's SmtpClient starts TLS asking for TLS 1.0 at most (SslProtocols.Default).
        context.minimum_version = ssl.TLSVersion.TLSv1
        context.set_ciphers('DEFAULT:@SECLEVEL=0')
    finally:
        shutil.rmtree(keys)
    return context


def make_server(port, config):
    server = Server(('127.0.0.1', port), Handler)
    server.folder = config['StubMailFolder']
    server.context = tls_context(server.folder)
    return server
