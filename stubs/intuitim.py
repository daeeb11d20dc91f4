"""Stand-in for the Intuitim 3D service (setting IntuitimAPI): POST api/case?token=t opens a case under
the token string as received; GET api/case?token=t[&timestamp=..] answers the case document.

A new case holds the drawing in intuitim.json ("patient": named point sets). Each job computes, for every
organ, the distance from the drawing to the organ (the least distance between their points, rounded) and
lists the organs within the job's radius, nearest first, as {code, distance}.
"""
import argparse, datetime, hashlib, json, math, os, threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit


def open_case(data, token, number):
    marks = [p for m in data["patient"] for p in m["points"]]
    jobs = []
    for job in data["jobs"]:
        near = [{"code": o["code"], "distance": round(min(math.dist(a, b) for a in marks for b in o["points"]))}
                for o in data["organs"]]
        near = sorted([x for x in near if x["distance"] <= job["radius"]], key=lambda x: x["distance"])
        jobs.append({"name": job["name"], "computed": "done", "result": {"Proximity": near}})
    expires = datetime.datetime.now(datetime.timezone.utc) + datetime.timedelta(hours=data["expirationHours"])
    return {"_id": hashlib.sha1(token.encode()).hexdigest()[:24], "expiration": expires.isoformat(),
            "token": token, "id": str(number), "__v": 0, "patient": data["patient"], "business": jobs}


def make_server(port, config, data_path=None):
    data = json.load(open(data_path or os.path.join(os.path.dirname(os.path.abspath(__file__)), "intuitim.json")))
    cases, lock = {}, threading.Lock()

    class Handler(BaseHTTPRequestHandler):
        def reply(self, code, obj):
            raw = json.dumps(obj).encode()
            self.send_response(code)
            self.send_header("Content-Type", "application/json")
            self.send_header("Content-Length", str(len(raw)))
            self.end_headers()
            self.wfile.write(raw)

        def case(self):
            url = urlsplit(self.path)
            token = parse_qs(url.query).get("token", [""])[0]
            if url.path.strip("/").lower() != "api/case":
                self.reply(404, {"message": "no route " + url.path})
            elif not token:
                self.reply(400, {"message": "token expected"})
            return url.path.strip("/").lower() == "api/case" and token

        def do_POST(self):
            self.rfile.read(int(self.headers.get("Content-Length") or 0))
            token = self.case()
            if token:
                with lock:
                    cases.setdefault(token, open_case(data, token, len(cases) + 1))
                self.reply(200, cases[token])

        def do_GET(self):
            token = self.case()
            if token:
                self.reply(200, cases[token]) if token in cases else self.reply(404, {"message": "unknown token"})

        def log_message(self, *args):
            pass

    return ThreadingHTTPServer(("127.0.0.1", port), Handler)


if __name__ == "__main__":
    ap = argparse.ArgumentParser()
    ap.add_argument("--port", type=int, default=18105)
    ap.add_argument("--data")
    a = ap.parse_args()
    make_server(a.port, {}, a.data).serve_forever()
