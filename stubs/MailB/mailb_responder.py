"""Stand-in for a DNS server that answers QTYPE MAILB (253), which no served DNS server does.
Answers over UDP on 127.0.0.2:53 with the MB, MG and MR records of the asked name, read from the
test zone file given as the first argument (the same data NSD and BIND serve)."""
import shlex
import socket
import struct
import sys

MAILB, TYPES = 253, {'MB': 7, 'MG': 8, 'MR': 9}


def absolute(name, origin):
    if name == '@':
        return origin
    return name if name.endswith('.') else name + '.' + origin


def read_zone(path):
    """Returns {owner: [(type, ttl, target)]} for the MB, MG and MR records of a zone file."""
    records, origin, ttl, owner, pending = {}, '.', 3600, None, None
    for line in open(path, encoding='utf-8'):
        lexer = shlex.shlex(line, posix=True)
        lexer.whitespace_split, lexer.commenters = True, ';'
        tokens = list(lexer)
        if pending is not None:
            tokens, pending = pending + tokens, None
        elif line[:1] in ' \t' and tokens:
            tokens = [owner] + tokens
        if tokens.count('(') > tokens.count(')'):
            pending = tokens
            continue
        tokens = [t for t in tokens if t not in '()']
        if not tokens:
            continue
        if tokens[0] == '$ORIGIN':
            origin = absolute(tokens[1], '')
        elif tokens[0] == '$TTL':
            ttl = int(tokens[1])
        else:
            owner, rest, rrttl = absolute(tokens[0], origin), tokens[1:], ttl
            while rest and (rest[0].isdigit() or rest[0].upper() == 'IN'):
                rrttl = int(rest[0]) if rest[0].isdigit() else rrttl
                rest = rest[1:]
            if rest and rest[0].upper() in TYPES:
                records.setdefault(owner.lower(), []).append((TYPES[rest[0].upper()], rrttl, absolute(rest[1], origin)))
    return records


def encode_name(name):
    return b''.join(bytes([len(l)]) + l.encode('ascii') for l in name.rstrip('.').split('.')) + b'\0'


def answer(query, records):
    ident, flags = struct.unpack('!HH', query[:4])
    pos, labels = 12, []
    while query[pos]:
        labels.append(query[pos + 1:pos + 1 + query[pos]].decode('ascii'))
        pos += 1 + query[pos]
    qtype = struct.unpack('!H', query[pos + 1:pos + 3])[0]
    question = query[12:pos + 5]
    name = ('.'.join(labels) + '.').lower()
    found = [r for r in records.get(name, []) if qtype in (MAILB, r[0])]
    rcode = 0 if name in records or found else 3
    body = b''
    for rtype, ttl, target in found:
        rdata = encode_name(target)
        body += struct.pack('!HHHIH', 0xC00C, rtype, 1, ttl, len(rdata)) + rdata
    header = struct.pack('!HHHHHH', ident, 0x8400 | (flags & 0x7900) | rcode, 1, len(found), 0, 0)
    return header + question + body


def main():
    records = read_zone(sys.argv[1])
    sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    sock.bind(('127.0.0.2', 53))
    while True:
        data, peer = sock.recvfrom(512)
        try:
            sock.sendto(answer(data, records), peer)
        except (IndexError, struct.error, UnicodeDecodeError):
            pass


if __name__ == '__main__':
    main()
