"""Stand-in for the back office sign-in and account service (BackOfficeAPI): the institution, user and
role routes of src/Services/TalvolixBackOffice. Starts from backoffice.json and keeps what it is sent."""
import json, os, re, threading, uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit

DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), 'backoffice.json')
DOCTOR_ROLES, PATIENT_ROLE = (0, 1), 4  # EnumerationUtils.Role: Doctor, DoctorExpert; Patient
SUCCESS, DATA_NOT_FOUND, INVALID_HEADER = 0, 8, 12  # EnumerationUtils.ResponseCode


def reply(code=SUCCESS, body=None, ids=None, id=None, result=False):
    return {'ResponseCode': code, 'Body': body, 'Ids': ids, 'Id': id, 'OperationResult': result}


def guid(text):
    return str(uuid.UUID(str(text)))


class BackOffice:
    def __init__(self):
        with open(DATA) as f:
            data = json.load(f)
        self.institutions = {i['InstitutionId']: i for i in data['institutions']}
        self.users, self.tokens, self.codes = {}, {}, {}
        for user in data['users']:
            user['UserId'] = guid(user['UserId'])
            self.tokens[guid(user.pop('Token'))] = user['UserId']
            self.users[user['UserId']] = user
        self.lock = threading.Lock()

    def full(self, user):
        return dict(user, FullName='%s %s' % (user.get('FirstName') or '', user.get('LastName') or ''))

    def members(self, ins, roles):
        return [u for u in self.users.values() if ins in u.get('institutions', []) and u.get('roleValue') in roles]

    def member(self, ins, user_id):
        return ins in self.users.get(guid(user_id), {}).get('institutions', [])

    def save(self, user_id, data):
        user = self.users.setdefault(user_id, {'UserId': user_id, 'institutions': []})
        user.update({k: v for k, v in data.items() if v is not None and k not in ('UserId', 'FullName')})
        return reply(id=user_id)

    # Each route: method, path pattern, handler(groups, body) returning the reply envelope.
    def routes(self):
        G, N, users, ins = '([0-9a-fA-F]{8}(?:-[0-9a-fA-F]{4}){3}-[0-9a-fA-F]{12})', '(-?[0-9]+)', self.users, self.institutions
        known = lambda user_id, f: f(guid(user_id)) if guid(user_id) in users else reply(DATA_NOT_FOUND)
        return [
            ('GET', 'api/Institution/?', lambda g, b: reply(body=list(ins.values()))),
            ('GET', 'api/Institution/GetInstitutionsByUserId/' + G, lambda g, b: reply(
                body=[ins[i] for i in users.get(guid(g[0]), {}).get('institutions', []) if i in ins])),
            ('PUT', 'api/Institution/MapPatient/%s/%s' % (N, G), lambda g, b: known(g[1], lambda u: self.map(int(g[0]), u))),
            ('GET', 'api/Institution/Exists/%s/%s' % (N, G), lambda g, b: reply(result=self.member(int(g[0]), g[1]))),
            ('POST', 'api/Institution/GetByIds', lambda g, b: reply(
                body={'Results': {str(i): ins[i]['Name'] for i in b['Ids'] if i in ins}})),
            ('GET', 'api/Institution/GetDoctorList/' + N, lambda g, b: reply(body=[
                {'UserId': u['UserId'], 'FirstName': u.get('FirstName'), 'LastName': u.get('LastName'),
                 'Email': u.get('Email'), 'Login': u.get('Login'), 'RoleValue': u.get('roleValue'),
                 'Gender': u.get('GenderId') or 0} for u in self.members(int(g[0]), DOCTOR_ROLES)])),
            ('GET', 'api/Institution/GetPatientList/' + N, lambda g, b: reply(
                ids=[u['UserId'] for u in self.members(int(g[0]), (PATIENT_ROLE,))])),
            ('POST', 'api/Institution/FilterUserIdListByInstitutionId/' + N, lambda g, b: reply(
                ids=[guid(u) for u in b if self.member(int(g[0]), u)])),
            ('GET', 'api/Institution/GetById/' + N, lambda g, b: reply(body=ins[int(g[0])])
             if int(g[0]) in ins else reply(DATA_NOT_FOUND)),
            ('POST', 'api/User/GetNameByIds', lambda g, b: reply(body={'GuidResults': {
                guid(u): self.full(users[guid(u)])['FullName'] for u in b['Ids'] if guid(u) in users}})),
            ('POST', 'api/User/?', lambda g, b: self.save(str(uuid.uuid4()), b)),
            ('PUT', 'api/User/%s/%s' % (G, G), lambda g, b: known(g[1], lambda u: self.save(u, b))),
            ('GET', 'api/User/GetUser/' + G, lambda g, b: known(g[0], lambda u: reply(body=self.full(users[u])))),
            ('PUT', 'api/User/SetSecurityCode/%s/%s' % (G, G), lambda g, b: known(g[1], self.set_code)),
            ('GET', 'api/User/GetUserIdBySecurityCode/' + G, lambda g, b: reply(id=self.codes[guid(g[0])])
             if guid(g[0]) in self.codes else reply(DATA_NOT_FOUND)),
            ('DELETE', 'api/User/DeleteSecurityCode/%s/%s' % (G, G), lambda g, b: known(g[1], self.delete_code)),
            ('GET', 'api/User/GenerateTokenSignUp/' + G, lambda g, b: known(g[0], self.new_token)),
            ('GET', 'api/User/GetPatientUsersbyToken/' + G, lambda g, b: reply(ids=list(dict.fromkeys(
                u['UserId'] for i in users[self.tokens[guid(g[0])]].get('institutions', [])
                for u in self.members(i, (PATIENT_ROLE,))))) if guid(g[0]) in self.tokens else reply(INVALID_HEADER)),
            ('GET', 'api/Roles/GetRoleByUserId/' + G, lambda g, b: known(g[0], lambda u: reply(
                body=[{'RoleValue': users[u].get('roleValue')}]))),
        ]

    def map(self, ins, user_id):
        if ins not in self.institutions:
            return reply(DATA_NOT_FOUND)
        if not self.member(ins, user_id):
            self.users[user_id]['institutions'].append(ins)
        return reply()

    def set_code(self, user_id):
        self.delete_code(user_id)
        code = str(uuid.uuid4())
        self.codes[code] = user_id
        return reply(id=code)

    def delete_code(self, user_id):
        for code in [c for c, u in self.codes.items() if u == user_id]:
            del self.codes[code]
        return reply()

    def new_token(self, user_id):
        token = str(uuid.uuid4())
        self.tokens[token] = user_id
        return reply(id=token)

    def handle(self, method, path, body):
        for m, pattern, handler in self.routes():
            match = re.fullmatch(pattern, path)
            if m == method and match:
                with self.lock:
                    return handler(match.groups(), body)
        return None


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def serve(self):
        length = int(self.headers.get('Content-Length', 0))
        body = json.loads(self.rfile.read(length)) if length else None
        result = self.server.backoffice.handle(self.command, urlsplit(self.path).path.lstrip('/'), body)
        data = json.dumps(result if result else {'Message': 'No route for %s %s' % (self.command, self.path)}).encode()
        self.send_response(200 if result else 404)
        self.send_header('Content-Type', 'application/json; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    do_GET = do_POST = do_PUT = do_DELETE = serve

    def log_message(self, *args):
        pass


def make_server(port, config):
    server = ThreadingHTTPServer(('127.0.0.1', port), Handler)
    server.backoffice = BackOffice()
    return server
