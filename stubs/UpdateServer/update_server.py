#!/usr/bin/env python3
"""Stand-in for the vendor's web server that the tester and the update manager ask for updates.

Answers on 127.0.0.1 from a folder of release files laid out as RELEASES/<product>/<version>/...
(for example RELEASES/FunctionalTester/2.28/FunctionalTester.exe):
  /?Interest=Upgrade&product=P&vs=V  upgrade information: NeedToUpgrade when P's newest version
                                     folder is above V, that version, and WWWBase, the path of
                                     its file list (for the update manager itself, UpdateManager,
                                     the path of its MidaniaUpdateManager.exe, which the tester
                                     fetches with Common.dll and Buttons.dll beside it)
  /Updates/P/V/                      the file list XML of that version folder
  /Updates/P/V/<file>                a file of it
  /?Interest=Register...             always refused (403)
Usage: python3 update_server.py --releases DIR [--port 80]
"""
import argparse
import os
import sys
import threading
import time
from datetime import datetime
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote, urlsplit
from xml.sax.saxutils import escape

UPDATE_MANAGER = "UpdateManager"
UPDATE_MANAGER_EXE = "MidaniaUpdateManager.exe"


def versions(releases, product):
    """The version folders of a product, as (number, folder name)."""
    found = []
    folder = os.path.join(releases, product)
    if product and os.path.isdir(folder):
        for name in os.listdir(folder):
            try:
                found.append((float(name), name))
            except ValueError:
                pass
    return sorted(found)


def upgrade_reply(releases, query):
    product = query.get("product", [""])[0]
    asked = float(query.get("vs", ["0"])[0])
    found = versions(releases, product)
    if not found:
        return "<Upgrade><NeedToUpgrade>False</NeedToUpgrade></Upgrade>"
    number, name = found[-1]
    base = "Updates/%s/%s/" % (product, name)
    if product == UPDATE_MANAGER:
        base += UPDATE_MANAGER_EXE
    return ("<Upgrade><NeedToUpgrade>%s</NeedToUpgrade><ReleaseType>2</ReleaseType>"
            "<NewVersion>%.2f</NewVersion><NewFeature>%s %s</NewFeature><WWWBase>%s</WWWBase>"
            "<NeedToInstall>False</NeedToInstall></Upgrade>"
            % (number > asked, number, escape(product), escape(name), escape(base)))


def file_list(folder, name):
    """The update manager's list: <base> and, per file, <filename> as base/relative path and <date>."""
    items = []
    for root, _, files in os.walk(folder):
        for f in sorted(files):
            path = os.path.join(root, f)
            rel = os.path.relpath(path, folder).replace(os.sep, "/")
            date = datetime.fromtimestamp(os.path.getmtime(path)).strftime("%Y-%m-%dT%H:%M:%S")
            items.append("<file><date>%s</date><filename>%s/%s</filename></file>"
                         % (date, escape(name), escape(rel)))
    return "<list><base>%s</base><files>%s</files></list>" % (escape(name), "".join(items))


class Handler(BaseHTTPRequestHandler):
    releases = "."

    def send(self, status, body, content_type="text/xml"):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        url = urlsplit(self.path)
        query = parse_qs(url.query)
        interest = query.get("Interest", [""])[0]
        if interest == "Upgrade":
            return self.send(200, upgrade_reply(self.releases, query).encode("utf-8"))
        if interest:
            if interest.startswith("Regist"):
                return self.send(403, b"Registration refused.", "text/plain")
            return self.send(404, b"Not found.", "text/plain")

        parts = unquote(url.path).strip("/").split("/")
        if len(parts) >= 3 and parts[0] == "Updates":
            root = os.path.realpath(self.releases)
            target = os.path.realpath(os.path.join(root, *parts[1:]))
            if target.startswith(root + os.sep):
                if os.path.isdir(target) and len(parts) == 3:
                    return self.send(200, file_list(target, parts[2]).encode("utf-8"))
                if os.path.isfile(target):
                    with open(target, "rb") as f:
                        return self.send(200, f.read(), "application/octet-stream")
        self.send(404, b"Not found.", "text/plain")


def stop_with_parent(parent):
    """Ends the server when the process that started it (a shell, a test run) has ended."""
    while os.getppid() == parent:
        time.sleep(1)
    os._exit(0)


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--releases", required=True, help="folder of release files: <product>/<version>/...")
    parser.add_argument("--port", type=int, default=80, help="0 picks a free port")
    args = parser.parse_args()
    Handler.releases = args.releases
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    threading.Thread(target=stop_with_parent, args=(os.getppid(),), daemon=True).start()
    print("Listening on http://127.0.0.1:%d/" % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    sys.exit(main())
