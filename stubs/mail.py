"""Stand-in for the SMTP server that MailServices sends through: accepts every message (any AUTH)
and saves it, as received, to a file in the StubMailFolder setting."""
import os, socketserver, time


class Handler(socketserver.StreamRequestHandler):
    def reply(self, text):
        self.wfile.write(text.encode() + b'\r\n')

    def handle(self):
        self.reply('220 127.0.0.1 stub SMTP')
        sender, rcpts = None, []
        while line := self.rfile.readline():
            verb, _, arg = line.decode('utf-8', 'replace').strip().partition(' ')
            verb = verb.upper()
            if verb == 'EHLO':
                self.reply('250-127.0.0.1\r\n250-AUTH LOGIN PLAIN\r\n250 8BITMIME')
            elif verb == 'HELO':
                self.reply('250 127.0.0.1')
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

    def save(self, message):
        folder = self.server.folder
        os.makedirs(folder, exist_ok=True)
        with open(os.path.join(folder, '%d.eml' % time.time_ns()), 'wb') as f:
            f.write(message)


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = daemon_threads = True


def make_server(port, config):
    server = Server(('127.0.0.1', port), Handler)
    server.folder = config['StubMailFolder']
    return server
