"""Stand-in for the expert knowledge-base REST API (setting ExpertAPI): versions, languages, themes,
semiotics, sign mappings, signs and values, diagnosis and questionnaire scores, served from expert.json.

Score rule (api/SignvalueParameter/Get*Score): every answer value of a questionnaire sign has a SCORE
parameter (its scale entry's "Score"). For each key of the route, over the posted answers whose sign
carries that key: score = round(100 * sum of the answers' SCOREs / sum of each answered sign's highest
SCORE, 2). Diagnosis: an entity is returned when a posted sign meets one of its criteria (same sign and
value, or the value compared by the operator); its Score is the matched share of the criteria's LinkForce.
"""
import argparse, base64, json, os, re, unicodedata
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

SCORES = {"getsf12score": ["PhysicalScore", "MentalScore"], "getfaospainscore": ["PainScore"],
          "getfaosdailylifescore": ["DailyLifeScore"], "getfaossportsscore": ["SportsScore"],
          "getfaosqualityscore": ["QualityScore"], "getfaosotherscore": ["OtherScore"]}
ID_LISTS = {"api/semiotic/getbylistid": "sem", "api/semiotic/getpicturesbyidlist": "sem",
            "api/theme/getpicturesbyidlist": "thm", "api/diagnostic/getdiagnosticsfromentitiesids": "ent"}
OPS = {">=": float.__ge__, "<=": float.__le__, ">": float.__gt__, "<": float.__lt__, "=": float.__eq__}


class NotFound(Exception):
    pass


def load(path):
    d = json.load(open(path, encoding="utf-8"))
    for s in d["signs"]:
        if "Scale" in s:  # a questionnaire sign's values: its scale's entries, ids sign id * 10 + position
            s["Values"] = [dict(e, Id=s["Id"] * 10 + i) for i, e in enumerate(d["scales"][s["Scale"]])]
        for v in s.get("Values", []):
            v["SigId"] = s["Id"]
    d["sem"] = {x["Id"]: x for x in d["semiotics"]}
    d["sig"] = {x["Id"]: x for x in d["signs"]}
    d["siguid"] = {x["UniqueId"]: x for x in d["signs"]}
    d["sva"] = {v["Id"]: v for s in d["signs"] for v in s.get("Values", [])}
    d["thm"] = {x["Id"]: x for x in d["themes"]}
    d["ent"] = {x["Id"]: x for x in d["entities"]}
    return d


class Expert:
    def __init__(self, data):
        self.d = data

    def get(self, table, key):
        if key not in self.d[table]:
            raise NotFound("%s %s not found" % (table, key))
        return self.d[table][key]

    def tr(self, name, lang):
        if not isinstance(name, dict):
            return name
        default = next(l["Culture"] for l in self.d["languages"] if l["Default"])
        return name.get(lang) or name.get(default)

    def version(self, opts):
        v = opts.get("version")
        if not v:
            return next(x for x in self.d["versions"] if x["Status"] == "Released")
        found = [x for x in self.d["versions"] if str(x["Id"]) == v]
        if not found:
            raise NotFound("version %s not found" % v)
        return found[0]

    def language(self, culture):
        found = [l for l in self.d["languages"] if l["Culture"] == culture]
        if not found:
            raise NotFound("culture %s not found" % culture)
        return found[0]

    def semiotic(self, sid, lang):
        s, parents = self.get("sem", sid), []
        p = s["IdParent"]
        while p is not None:
            parents.insert(0, self.tr(self.d["sem"][p]["Name"], lang))
            p = self.d["sem"][p]["IdParent"]
        return {"Id": sid, "Name": self.tr(s["Name"], lang), "IdParent": s["IdParent"],
                "IsParent": any(x["IdParent"] == sid for x in self.d["semiotics"]),
                "ParentsLabel": " > ".join(parents)}

    def picture(self, p):
        raw = p["Data"].encode("utf-8")
        return {"DocumentID": p["DocumentID"], "FileName": p["FileName"], "ContentType": p["ContentType"],
                "Data64": base64.b64encode(raw).decode(), "ContentLength": len(raw)}

    def theme(self, tid, lang):
        t = self.get("thm", tid)
        name = self.tr(t["Name"], lang)
        plain = unicodedata.normalize("NFKD", name).encode("ascii", "ignore").decode().lower()
        return {"Id": tid, "Name": name, "NameNormalized": plain, "PicturePath": t["PicturePath"]}

    def sign(self, sid, lang):
        s = self.get("sig", sid)
        return {"Id": sid, "Name": self.tr(s.get("Name", s["UniqueId"]), lang), "From": s.get("From"),
                "To": s.get("To"), "Increment": s.get("Increment"), "DataType": s.get("DataType", 2),
                "DataTypeLabel": "Numeric" if s.get("DataType") == 1 else "List"}

    def value(self, v, lang):
        return {"Id": v["Id"], "SigId": v["SigId"], "LocalName": self.tr(v["Name"], lang),
                "DefaultName": self.tr(v["Name"], None), "Value": v.get("Score")}

    def mapping(self, m, lang, extended=True):
        r = {"Id": m["Id"], "SemId": m["SemId"], "SigId": m["SigId"],
             "SemName": self.tr(self.get("sem", m["SemId"])["Name"], lang),
             "GeneralHealthFlag": m.get("GeneralHealthFlag", False), "ClassCSS": m.get("ClassCSS"),
             "DuplicateFromId": m["Origins"][-1]["Id"] if m.get("Origins") else None}
        if not extended:
            return dict(r, SigName=self.sign(m["SigId"], lang)["Name"])
        return dict(r, Sign=self.sign(m["SigId"], lang), SignUniqueId=self.d["sig"][m["SigId"]]["UniqueId"],
                    Values=[self.value(v, lang) for v in self.d["sig"][m["SigId"]].get("Values", [])])

    def find_mapping(self, sem, sig):
        for m in self.d["mappings"]:
            if (m["SemId"], m["SigId"]) == (sem, sig):
                return m
        raise NotFound("mapping %s/%s not found" % (sem, sig))

    def criterion(self, c, e, lang):
        v = self.d["sva"].get(c.get("SignValueId"))
        return {"Id": c["Id"], "LinkForce": c["LinkForce"], "TherapeuticEntityId": e["Id"],
                "TherapeuticEntityName": self.tr(e["Name"], lang), "Value": c.get("Value"),
                "Operator": c.get("Operator"), "SemioId": c["SemId"],
                "SemioName": self.tr(self.d["sem"][c["SemId"]]["Name"], lang), "SignId": c["SigId"],
                "SignName": self.sign(c["SigId"], lang)["Name"], "SignValueId": c.get("SignValueId"),
                "SignValueLabel": self.tr(v["Name"], lang) if v else None}

    def meets(self, c, item):
        sig = self.d["siguid"].get(item.get("SignUniqueId") or "")
        if (sig["Id"] if sig else item.get("SigId")) != c["SigId"] or item.get("SemId") not in (None, 0, c["SemId"]):
            return False
        if "SignValueId" in c:
            return item.get("SignValueUniqueId") == self.d["sva"][c["SignValueId"]]["UniqueId"]
        return item.get("Value") is not None and OPS[c["Operator"]](float(item["Value"]), float(c["Value"]))

    def diagnostic(self, e, items, lang):
        hit = [c for c in e["Criteria"] if any(self.meets(c, i) for i in items)]
        total = sum(c["LinkForce"] for c in e["Criteria"])
        return {"Entity": {"Id": e["Id"], "Name": self.tr(e["Name"], lang), "Order": e["Order"]},
                "Matching": [self.criterion(c, e, lang) for c in hit],
                "Mismatching": [self.criterion(c, e, lang) for c in e["Criteria"] if c not in hit],
                "Methods": [{"Id": m["Id"], "Name": self.tr(m["Name"], lang), "Selected": False} for m in e["Methods"]],
                "Score": round(sum(c["LinkForce"] for c in hit) / total, 2), "Selected": False}

    def score(self, route, answers):
        if route not in SCORES:
            raise NotFound("score %s not found" % route)
        sums = {}
        for sig_uid, sva_uid in answers.items():
            s = self.d["siguid"].get(sig_uid)
            v = [x for x in (s or {}).get("Values", []) if x["UniqueId"] == sva_uid]
            if not v or s.get("Score") not in SCORES[route]:
                raise ValueError("answer %s=%s is not one of %s" % (sig_uid, sva_uid, route))
            got, top = sums.get(s["Score"], (0, 0))
            sums[s["Score"]] = (got + v[0]["Score"], top + max(x["Score"] for x in s["Values"]))
        return {k: round(100.0 * got / top, 2) for k, (got, top) in sums.items()}

    def labels(self, keys, lang):
        out = {}
        for key in keys:
            sig_uid, _, sva_uid = key.partition("@")
            for v in self.d["siguid"].get(sig_uid, {}).get("Values", []):
                if v["UniqueId"] == sva_uid:
                    out[key] = self.tr(v["Name"], lang)
        return out

    def handle(self, verb, path, opts, body):
        """Answers one call: path without slashes at the ends, opts from the Accept header."""
        lang, d, p = opts.get("local-language"), self.d, path.lower()
        ver = self.version(opts)  # every route refuses a version that the data does not hold
        if p == "api/version/currentrelease":
            return ver
        if re.fullmatch(r"api/version/\d+", p):
            return self.version({"version": p.split("/")[-1]})
        if p == "api/language":
            return d["languages"]
        if p.startswith("api/language/byculture/"):
            return self.language(path.split("/")[-1])
        if verb == "POST" and p in ID_LISTS:
            ids = [i for i in body if i in d[ID_LISTS[p]]]
            if p.endswith("getbylistid"):
                return [self.semiotic(i, lang) for i in ids]
            if p.endswith("entitiesids"):
                return [self.diagnostic(d["ent"][i], [], lang) for i in ids]
            return {i: [self.picture(x) for x in d[ID_LISTS[p]][i].get("Pictures", [])] for i in ids}
        m = re.fullmatch(r"api/semioticsignmapping/(getbysemandsigid|getfromreleasedversion)/(\d+)/(\d+)", p)
        if m and m.group(1) == "getbysemandsigid":
            return self.mapping(self.find_mapping(int(m.group(2)), int(m.group(3))), lang)
        if m:  # sigId then semId, of this mapping or of one it was duplicated from; none gives null
            sig, sem = int(m.group(2)), int(m.group(3))
            found = [x for x in d["mappings"] if any((o["SemId"], o["SigId"]) == (sem, sig)
                                                     for o in [x] + x.get("Origins", []))]
            return self.mapping(found[0], lang, False) if found else None
        if p == "api/semioticsignmapping/generalhealthattributes":
            return [self.mapping(x, lang) for x in d["mappings"] if x.get("GeneralHealthFlag")]
        m = re.fullmatch(r"api/semioticsignmapping/(\d+)/origins", p)
        if m:
            found = [x for x in d["mappings"] if x["Id"] == int(m.group(1))]
            if not found:
                raise NotFound("mapping %s not found" % m.group(1))
            return found[0].get("Origins", [])
        m = re.fullmatch(r"api/semioticsignmapping/getsignsbysemioticid/(\d+)", p)
        if m:
            sem = self.get("sem", int(m.group(1)))["Id"]
            return [self.sign(x["SigId"], lang) for x in d["mappings"] if x["SemId"] == sem]
        if p == "api/theme":
            return [self.theme(t["Id"], lang) for t in d["themes"]]
        m = re.fullmatch(r"api/theme/(getpictures/)?(\d+)", p)
        if m and m.group(1):
            return [self.picture(x) for x in self.get("thm", int(m.group(2)))["Pictures"]]
        if m:
            return self.theme(int(m.group(2)), lang)
        m = re.fullmatch(r"api/themesemioticmapping/getbythemeid/(\d+)", p)
        if m:
            t = self.get("thm", int(m.group(1)))
            return [{"Id": x["Id"], "SemId": x["SemId"], "ThmId": t["Id"], "ThmName": self.tr(t["Name"], lang),
                     "SemName": self.tr(d["sem"][x["SemId"]]["Name"], lang)} for x in t["Semiotics"]]
        if p == "api/diagnostic/diagnose":
            found = [self.diagnostic(e, body, lang) for e in d["entities"]]
            return sorted([x for x in found if x["Matching"]], key=lambda x: (-x["Score"], x["Entity"]["Order"]))
        m = re.fullmatch(r"api/signvalueparameter/getbysigid/(\d+)", p)
        if m:
            return [{"Id": v["Id"], "SignValueId": v["Id"], "TechnicalId": "SCORE", "NumericalValue": v["Score"],
                     "Version": ver["Id"]} for v in self.get("sig", int(m.group(1))).get("Values", []) if "Score" in v]
        if verb == "POST" and p.startswith("api/signvalueparameter/"):
            # The callers send the answers as a JSON string holding the JSON object.
            return self.score(p.split("/")[-1], json.loads(body) if isinstance(body, str) else body)
        if p == "api/signvalue/getsignvaluesbylanguage":
            return self.labels(body, lang)
        raise NotFound("no route %s %s" % (verb, path))


def make_server(port, config, data_path=None):
    expert = Expert(load(data_path or os.path.join(os.path.dirname(os.path.abspath(__file__)), "expert.json")))

    class Handler(BaseHTTPRequestHandler):
        def reply(self, code, obj):
            raw = json.dumps(obj).encode()
            self.send_response(code)
            self.send_header("Content-Type", "application/json; charset=utf-8")
            self.send_header("Content-Length", str(len(raw)))
            self.end_headers()
            self.wfile.write(raw)

        def answer(self, verb):
            # Options travel in Accept: "application/json;version=1;local-language = en_GB".
            opts = {k.strip().lower(): v.strip() for k, _, v in
                    (x.partition("=") for x in (self.headers.get("Accept") or "").split(";")[1:])}
            raw = self.rfile.read(int(self.headers.get("Content-Length") or 0))
            while self.headers.get("Transfer-Encoding") == "chunked":  # how Mono's HttpClient posts JSON
                size = int(self.rfile.readline().split(b";")[0], 16)
                raw += self.rfile.read(size + 2)[:size]
                if not size:
                    break
            try:
                body = json.loads(raw) if raw else None
                self.reply(200, expert.handle(verb, self.path.split("?")[0].strip("/"), opts, body))
            except NotFound as e:
                self.reply(404, {"Message": str(e)})
            except (ValueError, TypeError, KeyError, AttributeError) as e:
                self.reply(400, {"Message": "bad request: %s" % e})

        def do_GET(self):
            self.answer("GET")

        def do_POST(self):
            self.answer("POST")

        def log_message(self, *args):
            pass

    return ThreadingHTTPServer(("127.0.0.1", port), Handler)


if __name__ == "__main__":
    ap = argparse.ArgumentParser()
    ap.add_argument("--port", type=int, default=18104)
    ap.add_argument("--data")
    a = ap.parse_args()
    make_server(a.port, {}, a.data).serve_forever()
