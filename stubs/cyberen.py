"""Stand-in for the Cyberen patient registry: the SOAP 1.1 service (FendeLixWs) that the WCF client
in src/ServiceCyberen calls. Keeps patients in memory; login and password are in settings.json."""
import json, os, threading
from datetime import datetime
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.etree import ElementTree
from xml.sax.saxutils import escape

SETTINGS = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), 'settings.json')))
FIELDS = ('Birthdate', 'Box', 'City', 'EmailAddress', 'FileReference', 'Firstname', 'Gender', 'InstitutionId',
          'Name', 'Niss', 'Number', 'PatientReference', 'PhoneNumber', 'PostalCode', 'Street', 'Country')
# Birth dates come as the JSON dates of the client, as the registry's own day/month/year, or, in
# searches, as the caller's DateTime text ("Mon, 03 Nov 1980 00:00:00 ", "11/03/1980 00:00:00").
DATE_FORMATS = ('%Y-%m-%d', '%d/%m/%Y', '%a, %d %b %Y %H:%M:%S', '%m/%d/%Y %H:%M:%S', '%m/%d/%Y %I:%M:%S %p')
MESSAGES = {400: 'Error on creating user', 401: 'Login failed', 404: 'no patients found'}


def parse_date(text):
    text = (text or '').strip()
    if text in ('', 'null'):
        return None
    for f in DATE_FORMATS:
        try:
            return datetime.strptime(text[:10] if text[4:5] == '-' else text, f).date()
        except ValueError:
            pass
    raise ValueError('unreadable date ' + text)


class Registry:
    def __init__(self):
        self.patients, self.lock = {}, threading.Lock()

    def envelope(self, code, message=None):
        if message is None:
            message = '' if code == 204 else MESSAGES.get(code, '')
        elif not isinstance(message, str):
            out = lambda p: dict(p, Birthdate=p['Birthdate'] and p['Birthdate'].strftime('%d/%m/%Y'))
            message = json.dumps([out(p) for p in message] if isinstance(message, list) else out(message))
        return json.dumps({'Code': code, 'Message': message, 'success': code in (200, 204)})

    def record(self, text, id_patient):
        data = json.loads(text)
        patient = {k: data.get(k) for k in FIELDS}
        patient['Birthdate'] = parse_date(data.get('Birthdate'))
        patient['InstitutionId'] = int(data.get('InstitutionId') or 0)
        patient['PostalCode'] = int(data.get('PostalCode') or 0)
        patient['IdPatient'] = id_patient
        return patient

    def call(self, op, a):
        if a.get('login_') != SETTINGS['CyberenLogin'] or a.get('password_') != SETTINGS['CyberenPwd']:
            return self.envelope(401)
        with self.lock:
            if op == 'CreatePatient':
                try:
                    patient = self.record(a.get('patientJson_'), max(self.patients, default=0) + 1)
                except ValueError:
                    return self.envelope(400)
                self.patients[patient['IdPatient']] = patient
                return self.envelope(200, patient)
            if op == 'SavePatient':
                try:
                    patient_id = int(json.loads(a.get('patientJson_'))['IdPatient'])
                    patient = self.record(a.get('patientJson_'), patient_id)
                except (ValueError, KeyError, TypeError):
                    return self.envelope(400)
                if patient_id not in self.patients:
                    return self.envelope(404)
                self.patients[patient_id] = patient
                return self.envelope(200, patient)
            if op == 'GetPatientById':
                patient = self.patients.get(int(a.get('id_') or 0))
                return self.envelope(200, patient) if patient else self.envelope(204)
            if op in ('GetAllPatients', 'GetPatients'):
                found = [p for p in self.patients.values() if p['InstitutionId'] == int(a.get('institutionId_') or 0)]
                if op == 'GetPatients':
                    try:
                        found = self.search(found, a)
                    except ValueError as e:
                        return self.envelope(400, str(e))
                return self.envelope(200, found) if found else self.envelope(204)

    def search(self, patients, a):
        """Keeps the patients that match every criterion given; empty values and "null" are no criterion."""
        wanted = {f: (a.get(arg) or '').strip().lower() for f, arg in (
            ('Name', 'name_'), ('Firstname', 'firstname_'), ('PatientReference', 'patientReference_'),
            ('FileReference', 'fileReference_'), ('Country', 'country_'))}
        wanted = {f: v for f, v in wanted.items() if v not in ('', 'null')}
        birthdate = parse_date(a.get('birthdate_'))
        return [p for p in patients if (birthdate is None or p['Birthdate'] == birthdate)
                and all((p[f] or '').strip().lower() == v for f, v in wanted.items())]


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def do_POST(self):
        body = ElementTree.fromstring(self.rfile.read(int(self.headers.get('Content-Length', 0))))
        request = body.find('{http://schemas.xmlsoap.org/soap/envelope/}Body')[0]
        op = request.tag.split('}')[-1]
        args = {child.tag.split('}')[-1]: child.text or '' for child in request}
        result = self.server.registry.call(op, args)
        status, xml = (200, '<%sResponse xmlns="http://tempuri.org/"><%sResult>%s</%sResult></%sResponse>' % (
            op, op, escape(result), op, op)) if result else (500, '<s:Fault><faultcode>s:Client</faultcode>'
            '<faultstring>Unknown operation %s</faultstring></s:Fault>' % escape(op))
        data = ('<?xml version="1.0" encoding="utf-8"?><s:Envelope xmlns:s="http://schemas.xmlsoap.org/soap/envelope/">'
                '<s:Body>%s</s:Body></s:Envelope>' % xml).encode()
        self.send_response(status)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


def make_server(port, config):
    server = ThreadingHTTPServer(('127.0.0.1', port), Handler)
    server.registry = Registry()
    return server
