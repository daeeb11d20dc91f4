"""Starts the five stand-ins of stubs/ on 127.0.0.1, with the ports (and mail folder) read from a .NET
config file: python3 stubs/run.py --config PATH [--wait]."""
import argparse, socket, threading, time
from urllib.parse import urlsplit
from xml.etree import ElementTree

import backoffice, cyberen, expert, intuitim, mail


def read_config(path):
    root = ElementTree.parse(path).getroot()
    config = {a.get('key'): a.get('value') for a in root.findall('appSettings/add')}
    endpoint = root.find("system.serviceModel/client/endpoint[@contract='ServiceCyberen.FendeLixWsSoap']")
    ports = {cyberen: urlsplit(endpoint.get('address')).port, backoffice: urlsplit(config['BackOfficeAPI']).port,
             mail: int(config['emailPort']), expert: urlsplit(config['ExpertAPI']).port,
             intuitim: urlsplit(config['IntuitimAPI']).port}
    return config, ports


def wait(ports, seconds=30):
    """Returns once every port accepts a connection, or fails after the given seconds."""
    deadline = time.time() + seconds
    for port in ports:
        while True:
            try:
                socket.create_connection(('127.0.0.1', port), 1).close()
                break
            except OSError:
                if time.time() > deadline:
                    raise SystemExit('stand-in on port %d is not listening' % port)
                time.sleep(0.2)


def main():
    parser = argparse.ArgumentParser(description=__doc__)
    parser.add_argument('--config', required=True)
    parser.add_argument('--wait', action='store_true', help='only wait until all stand-ins listen')
    args = parser.parse_args()
    config, ports = read_config(args.config)
    if args.wait:
        return wait(ports.values())
    for module, port in ports.items():
        threading.Thread(target=module.make_server(port, config).serve_forever, daemon=True).start()
    threading.Event().wait()


if __name__ == '__main__':
    try:
        main()
    except KeyboardInterrupt:
        pass
