"""Stand-in for a whois server (RFC 3912), as no served package has one. Listens on
127.0.0.1:43, reads one query line and answers with the entry of that name from a data file
(entries.txt beside this file, or the first argument), then closes the connection."""
import os
import socketserver
import sys

DATA = sys.argv[1] if len(sys.argv) > 1 else os.path.join(os.path.dirname(os.path.abspath(__file__)), 'entries.txt')


def read_entries(path):
    """Entries are separated by blank lines; each is keyed by the value of its first line."""
    entries = {}
    for block in open(path, encoding='utf-8').read().split('\n\n'):
        if block.strip():
            key = block.strip().splitlines()[0].split(':', 1)[-1].strip().lower()
            entries[key] = block.strip() + '\n'
    return entries


class Handler(socketserver.StreamRequestHandler):
    def handle(self):
        query = self.rfile.readline().decode('ascii', 'replace').strip()
        entry = read_entries(DATA).get(query.lower(), 'No match for "%s".\n' % query)
        self.wfile.write(entry.replace('\n', '\r\n').encode('ascii', 'replace'))


if __name__ == '__main__':
    socketserver.TCPServer.allow_reuse_address = True
    socketserver.TCPServer(('127.0.0.1', 43), Handler).serve_forever()
