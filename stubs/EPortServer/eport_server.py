#!/usr/bin/env python3
"""Stand-in for the E-Port servers behind QPAuth's ParaDown and DCAProxy web references.

Speaks the SOAP 1.1 (document/literal) that the proxies send, on 127.0.0.1 only:
  /ParaDown  getParameter        -> validateIp: this server's own address
  /DCAProxy  getEmsDownLoadAuth  -> gzipped XML of a manual's rights for a card (signature checked)
             sendAgentMessage    -> keeps the authorizations sent (card / manual / all / delete), refuses unknown
                                    manuals and manuals not entrusted to the sender, records a reply
             getReply            -> the replies recorded for an agent since the last call
             getAgentEms         -> the manuals entrusted to an agent
The manuals come from a JSON data file (manuals.json beside this script); the authorizations it holds are
written to a JSON state file after each change.
Usage: eport_server.py [--port 8090] [--data manuals.json] [--state state.json]
"""
import argparse, base64, gzip, hashlib, json, os, xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

SOAP = "http://schemas.xmlsoap.org/soap/envelope/"


def local(tag):
    return tag.rsplit("}", 1)[-1]


class EPort:
    def __init__(self, data, state, address):
        with open(data, encoding="utf-8") as f:
            self.manuals = {m["cop_ems_no"]: m for m in json.load(f)}
        self.state, self.address = state, address
        self.auths, self.replies = [], {}

    def save(self):
        with open(self.state, "w", encoding="utf-8") as f:
            json.dump(self.auths, f, ensure_ascii=False, indent=1)

    def getParameter(self):
        return "<validateIp>%s</validateIp>" % self.address

    def getEmsDownLoadAuth(self, manualNo, icCode, questTime, certNo, signData, **_):
        expected = base64.b64encode(hashlib.sha1(("%s|%s|%s||%s" % (icCode, certNo, manualNo, questTime)).encode()).digest()).decode()
        manual = next((m for m in self.manuals.values() if m["ems_no"] == manualNo), None)
        if signData != expected:
            body = "<ResultInfo>签名验证失败</ResultInfo><GetAuthInfoResponse></GetAuthInfoResponse>"
        elif manual is None:
            body = "<ResultInfo>手册 %s 不存在</ResultInfo><GetAuthInfoResponse></GetAuthInfoResponse>" % escape(manualNo)
        else:
            body = "<ResultInfo>成功</ResultInfo><GetAuthInfoResponse><AuthInfo><ManualNo>%s</ManualNo><AuthCode>%s</AuthCode><CopEmsNo>%s</CopEmsNo></AuthInfo></GetAuthInfoResponse>" % (
                escape(manualNo), manual["cards"].get(icCode, "000000"), escape(manual["cop_ems_no"]))
        text = '<?xml version="1.0" encoding="UTF-8"?><Response>%s</Response>' % body
        return base64.b64encode(gzip.compress(text.encode("utf-8"))).decode()

    def sendAgentMessage(self, msgType, agentCode, key, rows):
        rows = [{local(c.tag): c.text or "" for c in row} for row in ET.fromstring(rows)] if rows else []
        for row in rows:
            manual = self.manuals.get(row.get("cop_ems_no"))
            if manual is None:
                raise ValueError("手册 %s 不存在" % row.get("cop_ems_no"))
            if manual["agent"] != agentCode:
                raise ValueError("手册 %s 未委托给报关行 %s" % (row["cop_ems_no"], agentCode))
        mine = lambda a: a["agent"] == agentCode
        covered = {"card": lambda a: mine(a) and a["card_code"] == key,
                   "manual": lambda a: mine(a) and a["cop_ems_no"] == key,
                   "all": mine,
                   "delete": lambda a: mine(a) and any(a["card_code"] == r.get("card_code") and a["cop_ems_no"] == r.get("cop_ems_no") for r in rows)}[msgType]
        self.auths = [a for a in self.auths if not covered(a)]
        if msgType != "delete":
            self.auths += [{"agent": agentCode, "card_code": r.get("card_code", ""), "cop_ems_no": r["cop_ems_no"], "ems_no": r.get("ems_no", ""),
                            "auth_code": r.get("auth_code", ""), "all_operator": r.get("all_operator", "")} for r in rows]
        self.save()
        self.replies.setdefault(agentCode, []).append("%s %s：已接收 %d 条" % (msgType, key, len(rows)))
        return None

    def getReply(self, agentCode):
        return escape("\n".join(self.replies.pop(agentCode, [])))

    def getAgentEms(self, agentCode):
        manuals = "".join('<Manual biz_type="%s" trade_code="%s" cop_ems_no="%s" ems_no="%s" auth_code="%s"/>' % tuple(
            escape(m[k], {'"': "&quot;"}) for k in ("biz_type", "trade_code", "cop_ems_no", "ems_no", "auth_code"))
            for m in self.manuals.values() if m["agent"] == agentCode)
        return escape("<Manuals>%s</Manuals>" % manuals)


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        call = next(iter(ET.fromstring(body).find("{%s}Body" % SOAP)))
        method, ns = local(call.tag), call.tag[1:].split("}")[0]
        args = {local(c.tag): c.text or "" for c in call}
        try:
            if method not in ("getParameter", "getEmsDownLoadAuth", "sendAgentMessage", "getReply", "getAgentEms"):
                raise ValueError("未知方法 " + method)
            result = getattr(self.server.eport, method)(**args)
            inner = "" if result is None else "<{0}Result>{1}</{0}Result>".format(method, result)
            payload, status = '<{0}Response xmlns="{1}">{2}</{0}Response>'.format(method, ns, inner), 200
        except Exception as e:
            payload, status = "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>%s</faultstring></soap:Fault>" % escape(str(e)), 500
        data = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body>%s</soap:Body></soap:Envelope>' % (SOAP, payload)).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    here = os.path.dirname(os.path.abspath(__file__))
    p = argparse.ArgumentParser()
    p.add_argument("--port", type=int, default=8090)
    p.add_argument("--data", default=os.path.join(here, "manuals.json"))
    p.add_argument("--state", default=os.path.join(here, "state.json"))
    a = p.parse_args()
    server = ThreadingHTTPServer(("127.0.0.1", a.port), Handler)
    server.eport = EPort(a.data, a.state, "127.0.0.1:%d" % a.port)
    print("E-Port stand-in on 127.0.0.1:%d" % a.port, flush=True)
    server.serve_forever()
