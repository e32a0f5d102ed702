#!/usr/bin/env python3
"""Stand-in for the panel controller, the device that the program configures; not the real device.

It keeps one set of addresses (IP, net mask, controller, gateway and the connected controller)
and serves both of the program's transports from it until it is stopped:
  UDP on BIND:812  - type 2 frames set the flagged addresses, type 4 frames read them back;
  a pseudo-terminal linked at LINK - "ips" + 16 bytes + "\\n" sets, "ipg\\n" reads (or answers VALUES).
"""
import argparse, os, select, signal, socket, struct, sys, tty

PORT = 812
FIELDS = ("ip", "netmask", "controller", "gateway")

parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
parser.add_argument("--bind", default="127.0.0.2")
parser.add_argument("--link", default="/dev/ttyACM0")
for name, value in zip(FIELDS + ("connected",), ("192.168.1.20", "255.255.255.0", "192.168.1.1", "192.168.1.254", "0.0.0.0")):
    parser.add_argument("--" + name, default=value)
parser.add_argument("--values", help='the line answered to "ipg\\n" in place of the addresses')
args = parser.parse_args()
state = {name: socket.inet_aton(getattr(args, name)) for name in FIELDS + ("connected",)}


def on_datagram(data, sender):
    if len(data) < 16 or struct.unpack(">I", data[:4])[0] != 0x0A:
        return
    frame_type = struct.unpack(">I", data[12:16])[0]
    if frame_type == 2 and len(data) >= 20:
        flags, at = struct.unpack(">I", data[16:20])[0], 20
        for bit, name in zip((0x80000000, 0x40000000, 0x20000000, 0x10000000), FIELDS):
            if flags & bit:
                state[name] = data[at:at + 4]
                at += 4
    elif frame_type == 4:
        body = b"\xff" * 4 + b"".join(state[name] for name in FIELDS) + bytes(6) + state["connected"]
        reply = struct.pack(">IIII", 0x0A, 0, 16 + len(body), 4) + body
        udp.sendto(reply, (sender[0], PORT))


def on_serial(buffer):
    """Handles every whole command at the front of buffer and returns what is left."""
    while buffer:
        if buffer.startswith(b"ipg\n"):
            values = args.values or "".join(state[name].hex() for name in FIELDS + ("connected",)).upper()
            os.write(master, b"ipg\r\nIP      NM      CTRL    GW      CONN\r\n" + values.encode() + b"\r\n")
            buffer = buffer[4:]
        elif buffer.startswith(b"ips"):
            if len(buffer) < 20:
                return buffer
            for i, name in enumerate(FIELDS):
                state[name] = buffer[3 + 4 * i:7 + 4 * i]
            buffer = buffer[20:]
        elif b"ipg\n".startswith(buffer) or b"ips".startswith(buffer):
            return buffer
        else:
            buffer = buffer[1:]
    return buffer


udp = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
udp.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
udp.bind((args.bind, PORT))
master, slave = os.openpty()
tty.setraw(slave)
if os.path.lexists(args.link):
    os.remove(args.link)
os.symlink(os.ttyname(slave), args.link)
signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
print("panel device on %s:%d and %s" % (args.bind, PORT, args.link), flush=True)
try:
    pending = b""
    while True:
        for ready in select.select([udp, master], [], [])[0]:
            if ready is udp:
                on_datagram(*udp.recvfrom(2048))
            else:
                pending = on_serial(pending + os.read(master, 1024))
finally:
    os.remove(args.link)
