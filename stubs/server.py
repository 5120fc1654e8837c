# Stand-in for the game's server (http://game-server.example/app.php) and the outside web, reached as an HTTP proxy.
import json
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

# 1x1 transparent GIF: the online check's pixel and every VK photo
BLANK_GIF = bytes.fromhex('47494638396101000100800000000000ffffff21f90401000000002c00000000010001000002024401003b')
FIELDS = ('money', 'life', 'ur', 'ur_2')
players = {}  # viewer_id -> {field: value as a string}


class Proxy(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        if url.hostname == 'game-server.example' and url.path == '/app.php':
            self.app({k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()})
        else:
            self.answer(200, BLANK_GIF, 'image/gif')

    def app(self, query):
        method, viewer = query.get('method'), query.get('viewer_id')
        if not viewer:
            return self.json(400, {'error': 'viewer_id is missing'})
        if method == 'put':
            missing = [f for f in FIELDS if f not in query]
            if missing:
                return self.json(400, {'error': 'missing ' + ', '.join(missing)})
            players[viewer] = {f: query[f] for f in FIELDS}
            return self.json(200, {'response': 1})
        if method == 'login':
            return self.json(200, {'response': [players[viewer]] if viewer in players else []})
        self.json(400, {'error': 'unknown method'})

    def json(self, status, value):
        self.answer(status, json.dumps(value, separators=(',', ':')).encode(), 'application/json')

    def answer(self, status, body, content_type):
        self.send_response(status)
        self.send_header('Content-Type', content_type)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, format, *args):
        pass


def main():
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 0
    server = ThreadingHTTPServer(('127.0.0.1', port), Proxy)
    print('listening on %d' % server.server_address[1], flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == '__main__':
    main()
