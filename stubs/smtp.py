#!/usr/bin/python3
# Stand-in for the fund's mail server (not available here): an SMTP server on 127.0.0.1, built on
# Debian's python3-aiosmtpd, with STARTTLS and AUTH, that keeps each message it receives as a
# .eml file in the folder given (the portal's contact form sends to it).
import argparse, asyncio, os, ssl, time
from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult, LoginPassword

parser = argparse.ArgumentParser()
parser.add_argument("--porta", type=int, required=True)
parser.add_argument("--pasta", required=True)
parser.add_argument("--cert", required=True)
parser.add_argument("--chave", required=True)
parser.add_argument("--usuario", required=True)
parser.add_argument("--senha", required=True)
args = parser.parse_args()
os.makedirs(args.pasta, exist_ok=True)


class Caixa:
    async def handle_DATA(self, server, session, envelope):
        nome = os.path.join(args.pasta, "%d-%d.eml" % (time.time() * 1000, os.getpid()))
        with open(nome, "wb") as arquivo:
            arquivo.write(envelope.original_content or envelope.content)
        return "250 Message accepted for delivery"


def autentica(server, session, envelope, mechanism, auth_data):
    ok = isinstance(auth_data, LoginPassword) and \
        auth_data.login.decode() == args.usuario and auth_data.password.decode() == args.senha
    return AuthResult(success=ok)


contexto = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
contexto.load_cert_chain(args.cert, args.chave)
# Mono's TLS client only agrees with the server once these are opened up.
contexto.set_ciphers("ALL:@SECLEVEL=0")
contexto.minimum_version = ssl.TLSVersion.MINIMUM_SUPPORTED

controller = Controller(Caixa(), hostname="127.0.0.1", port=args.porta, tls_context=contexto,
                        require_starttls=True, authenticator=autentica, auth_require_tls=True)
controller.start()
try:
    asyncio.get_event_loop().run_forever()
finally:
    controller.stop()
