#!/usr/bin/env python3
"""STAND-IN for the licensing web service at https://licensing.example/webservice.aspx, which
can't be had here. It serves HTTPS on 127.0.0.1:443 (stubs/setup.sh points licensing.example at
this machine and makes its certificate). POST /webservice.aspx with the SOAP action Execute: it
reads Xmltext from the body, keeps a GXAuthorize document that names at least one Product with
ProductID, VersionID and SiteCode as the numbered file <STATE>/requests/<n>.xml, and answers
ExecuteResponse with Wclnro = n. Anything else gets a SOAP fault. It issues no licence and no key.
"""
import http.server
import os
import ssl
import threading
import xml.etree.ElementTree as ET
from xml.sax.saxutils import escape

STATE = "/var/lib/licensing-stand-in"
REQUESTS = os.path.join(STATE, "requests")
CERT = "/usr/local/share/ca-certificates/licensing.example.crt"
KEY = os.path.join(STATE, "licensing.example.key")

SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
ACTION = "RequestKeyaction/AWSDVELOP.Execute"
ENVELOPE = ('<?xml version="1.0" encoding="utf-8"?><s:Envelope xmlns:s="%s"><s:Body>%%s</s:Body></s:Envelope>' % SOAP)

lock = threading.Lock()


def keep(document):
    """Keeps the request and returns its number; raises ValueError for one it can't take."""
    try:
        root = ET.fromstring(document.encode("utf-8"))
    except ET.ParseError as e:
        raise ValueError("Xmltext is not XML: %s" % e)
    products = [p for p in root.iter("Product")
                if all((p.findtext(tag) or "").strip() for tag in ("ProductID", "VersionID", "SiteCode"))]
    if root.tag != "GXAuthorize" or not products:
        raise ValueError("no GXAuthorize Product with ProductID, VersionID and SiteCode")
    with lock:
        os.makedirs(REQUESTS, exist_ok=True)
        numbers = [int(name[:-4]) for name in os.listdir(REQUESTS) if name.endswith(".xml") and name[:-4].isdigit()]
        number = max(numbers, default=0) + 1
        with open(os.path.join(REQUESTS, "%d.xml" % number), "w", encoding="utf-8") as f:
            f.write(document)
    return number


class Handler(http.server.BaseHTTPRequestHandler):
    def do_POST(self):
        if self.path.split("?")[0] != "/webservice.aspx":
            self.send_error(404)
            return
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        try:
            if self.headers.get("SOAPAction", "").strip('"') != ACTION:
                raise ValueError("unknown SOAP action")
            try:
                envelope = ET.fromstring(body)
            except ET.ParseError as e:
                raise ValueError("the body is not XML: %s" % e)
            texts = [e.text or "" for e in envelope.iter() if e.tag.rsplit("}", 1)[-1] == "Xmltext"]
            if not texts:
                raise ValueError("no Xmltext in the body")
            number = keep(texts[0])
            self.answer(200, '<ExecuteResponse xmlns="RequestKey"><Wclnro>%d</Wclnro></ExecuteResponse>' % number)
        except ValueError as e:
            self.answer(500, "<s:Fault><faultcode>s:Client</faultcode><faultstring>%s</faultstring></s:Fault>" % escape(str(e)))

    def answer(self, status, content):
        data = (ENVELOPE % content).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


def main():
    server = http.server.ThreadingHTTPServer(("127.0.0.1", 443), Handler)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(CERT, KEY)
    server.socket = context.wrap_socket(server.socket, server_side=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
