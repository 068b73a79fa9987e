#!/usr/bin/env python3
"""Stand-in for the program's web service, the address in the FCAvailableURL setting, so that the
crash report, the log upload and the update check can be tried on this machine.

GET  /update.php  answers the update feed read from FEED: the XML that NewVersion.CheckNewVersion
                  parses (Update, Soft with Name, VersonP, VersonA, DownLoadURL, UpDate).
POST /upload.php  stores the file that HttpUpload.uploadFile posts (form fields softName, type
                  and file) in FOLDER as <softName>_<type>_<time>.txt and answers "OK"; a post
                  with no file is answered "NO FILE".

usage: python3 stubs/fc_web.py PORT FEED FOLDER   (listens on 127.0.0.1 only)
"""
import email.parser
import email.policy
import os
import sys
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

port, feed, folder = int(sys.argv[1]), sys.argv[2], sys.argv[3]


class Handler(BaseHTTPRequestHandler):
    def answer(self, code, body, content_type="text/plain; charset=utf-8"):
        self.send_response(code)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        if self.path.split("?")[0] != "/update.php":
            return self.answer(404, b"NOT FOUND")
        with open(feed, "rb") as f:
            self.answer(200, f.read(), "text/xml; charset=utf-8")

    def do_POST(self):
        if self.path.split("?")[0] != "/upload.php":
            return self.answer(404, b"NOT FOUND")
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        head = b"Content-Type: " + self.headers.get("Content-Type", "").encode() + b"\r\n\r\n"
        form = email.parser.BytesParser(policy=email.policy.HTTP).parsebytes(head + body)
        fields = {}
        for part in form.iter_parts() if form.is_multipart() else []:
            fields[part.get_param("name", header="content-disposition")] = part.get_payload(decode=True)
        if "file" not in fields:
            return self.answer(200, b"NO FILE")
        name = "%s_%s_%d.txt" % (fields.get("softName", b"").decode(), fields.get("type", b"").decode(), time.time_ns())
        with open(os.path.join(folder, os.path.basename(name)), "wb") as f:
            f.write(fields["file"])
        self.answer(200, b"OK")


ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
