#!/usr/bin/env python3
"""Stand-in for the script server on 127.0.0.1:8080. The script expiration check stays in force:
like a licence server, this stand-in refuses every request (HTTP 403)."""
from http.server import BaseHTTPRequestHandler, HTTPServer


class Refuse(BaseHTTPRequestHandler):
    def do_GET(self):
        self.send_error(403, "Refused by the stand-in script server")


HTTPServer(("127.0.0.1", 8080), Refuse).serve_forever()
