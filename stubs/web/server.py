#!/usr/bin/env python3
"""Stand-in for the video sites that the site extensions of SVD read (YouTube, Vimeo,
Dailymotion, Vine and the others in sites/). The real sites can't be reached here.

It is an ordinary HTTP proxy: plain http requests come with their absolute URL, https ones through
CONNECT, answered with TLS and a certificate for the asked host signed by a CA that it makes once in
.state/ (not committed). Each module in sites/ registers the hosts it renders with @site(...) and
holds a small catalogue of videos; media are small real videos that ffmpeg makes on first use.
Prints the proxy address on its first line, then serves until it is stopped.
"""
import http.server, importlib, json, os, pkgutil, ssl, subprocess, sys, threading, urllib.parse

HERE = os.path.dirname(os.path.abspath(__file__))
STATE = os.path.join(HERE, '.state')
SITES = {}
CATALOGUES = {}
_lock = threading.Lock()
_contexts = {}


def site(*hosts):
    """Registers a handler(req) for these host names; it returns a reply or None for 404."""
    def register(handler):
        for h in hosts:
            SITES[h] = handler
        return handler
    return register


def catalogue(name):
    """A site's list of videos (dicts with id, title, description); a module that hands a video
    to another site's extension adds it to that site's list."""
    return CATALOGUES.setdefault(name, [])


def reply(body, ctype='text/html; charset=utf-8', status=200, headers=None):
    if isinstance(body, str):
        body = body.encode('utf-8')
    return status, dict(headers or {}, **{'Content-Type': ctype}), body


def json_reply(obj):
    return reply(json.dumps(obj), 'application/json')


def xml_reply(text):
    return reply(text, 'text/xml; charset=utf-8')


def redirect(url):
    return reply('', status=302, headers={'Location': url})


def matching(catalogue, query):
    """The catalogue's videos whose title holds every word of the query."""
    words = urllib.parse.unquote_plus(query or '').lower().split()
    return [v for v in catalogue if all(w in v['title'].lower() for w in words)]


def by_id(videos, vid):
    """The video of this id in a catalogue, or None."""
    return next((v for v in videos if v['id'] == vid), None)


def media_path(name, ext):
    """A small real video made with ffmpeg on first use; name tells the videos apart."""
    path = os.path.join(STATE, 'media', '%s.%s' % (name, ext))
    with _lock:
        if not os.path.exists(path):
            os.makedirs(os.path.dirname(path), exist_ok=True)
            fmt = {'flv': 'flv', 'webm': 'webm', 'mov': 'mov', '3gp': '3gp', 'avi': 'avi'}.get(ext, 'mp4')
            subprocess.run(['ffmpeg', '-loglevel', 'error', '-y', '-f', 'lavfi', '-i',
                            'testsrc=duration=1:size=160x120:rate=10', '-f', 'lavfi', '-i',
                            'sine=duration=1', '-shortest', '-metadata', 'title=' + name,
                            '-f', fmt, path + '.part'], check=True)
            os.rename(path + '.part', path)
    return path


def media(name, ext):
    with open(media_path(name, ext), 'rb') as f:
        return reply(f.read(), 'video/' + ext)


class Request:
    def __init__(self, handler, scheme, host, target):
        u = urllib.parse.urlsplit(target)
        self.method, self.scheme, self.host = handler.command, scheme, host.split(':')[0].lower()
        self.path, self.raw_query = u.path, u.query
        self.query = {k: v[0] for k, v in urllib.parse.parse_qs(u.query, keep_blank_values=True).items()}
        self.headers = handler.headers
        n = int(handler.headers.get('Content-Length') or 0)
        self.body = handler.rfile.read(n) if n else b''
        self.form = {k: v[0] for k, v in urllib.parse.parse_qs(self.body.decode('latin-1')).items()}
        self.url = '%s://%s%s' % (scheme, host, target if target.startswith('/') else u.path + ('?' + u.query if u.query else ''))


def _make_ca():
    os.makedirs(os.path.join(STATE, 'certs'), exist_ok=True)
    ca = os.path.join(STATE, 'ca.pem')
    if not os.path.exists(ca):
        subprocess.run(['openssl', 'req', '-x509', '-newkey', 'rsa:2048', '-nodes', '-days', '3650',
                        '-subj', '/CN=stubs-web CA ' + os.urandom(4).hex(), '-keyout', os.path.join(STATE, 'ca.key'),
                        '-out', ca], check=True, capture_output=True)
    key = os.path.join(STATE, 'host.key')
    if not os.path.exists(key):
        subprocess.run(['openssl', 'genrsa', '-out', key, '2048'], check=True, capture_output=True)
    return ca


def _context(host):
    with _lock:
        if host not in _contexts:
            certs = os.path.join(STATE, 'certs')
            pem, csr, ext = (os.path.join(certs, host + s) for s in ('.pem', '.csr', '.ext'))
            if not os.path.exists(pem):
                with open(ext, 'w') as f:
                    f.write('subjectAltName=DNS:%s\nbasicConstraints=CA:FALSE\n' % host)
                subprocess.run(['openssl', 'req', '-new', '-key', os.path.join(STATE, 'host.key'),
                                '-subj', '/CN=' + host, '-out', csr], check=True, capture_output=True)
                subprocess.run(['openssl', 'x509', '-req', '-in', csr, '-CA', os.path.join(STATE, 'ca.pem'),
                                '-CAkey', os.path.join(STATE, 'ca.key'), '-CAcreateserial', '-days', '825',
                                '-sha256', '-extfile', ext, '-out', pem], check=True, capture_output=True)
            ctx = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
            ctx.load_cert_chain(pem, os.path.join(STATE, 'host.key'))
            _contexts[host] = ctx
        return _contexts[host]


class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'
    tls_host = None

    def log_message(self, fmt, *args):
        if os.environ.get('STUB_WEB_LOG'):
            sys.stderr.write('%s %s\n' % (self.tls_host or '', fmt % args))

    def do_CONNECT(self):
        host = self.path.split(':')[0].lower()
        self.send_response(200, 'Connection established')
        self.end_headers()
        self.wfile.flush()
        try:
            conn = _context(host).wrap_socket(self.connection, server_side=True)
        except (ssl.SSLError, OSError):
            self.close_connection = True
            return
        type('TLSHandler', (Handler,), {'tls_host': host})(conn, self.client_address, self.server)
        self.close_connection = True

    def _serve(self):
        if self.tls_host:
            req = Request(self, 'https', self.headers.get('Host') or self.tls_host, self.path)
        elif self.path.startswith('/'):
            req = Request(self, 'http', self.headers.get('Host', ''), self.path)
        else:
            u = urllib.parse.urlsplit(self.path)
            req = Request(self, u.scheme, u.netloc, self.path)
        handler = SITES.get(req.host)
        try:
            out = handler(req) if handler else None
        except Exception as e:
            sys.stderr.write('stubs/web: %s %s: %r\n' % (req.method, req.url, e))
            out = reply('error: %r' % e, 'text/plain', 500)
        status, headers, body = out or reply('not found: ' + req.url, 'text/plain', 404)
        self.send_response(status)
        for k, v in headers.items():
            self.send_header(k, v)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        if self.command != 'HEAD':
            self.wfile.write(body)

    do_GET = do_POST = do_HEAD = _serve


def load_sites():
    sys.modules.setdefault('server', sys.modules[__name__])
    for m in pkgutil.iter_modules([os.path.join(HERE, 'sites')]):
        importlib.import_module('sites.' + m.name)


if __name__ == '__main__':
    sys.path.insert(0, HERE)
    _make_ca()
    if '--make-ca' in sys.argv:
        sys.exit(0)
    load_sites()
    server = http.server.ThreadingHTTPServer(('127.0.0.1', 0), Handler)
    server.daemon_threads = True
    print('http://127.0.0.1:%d' % server.server_address[1], flush=True)
    server.serve_forever()
