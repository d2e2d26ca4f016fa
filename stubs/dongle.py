#!/usr/bin/env python3
# Stand-in for the USB radio dongle and the device behind it, hardware that this machine lacks.
# Usage: dongle.py <its end of a pty pair> <memory file>
# It reads the request frames, checks their framing and CRC, answers each memory read addressed to
# the device with bytes of its memory, drops a frame whose CRC is wrong, and prints one line for
# each frame it receives.
import os
import sys

DEVICE = 0x01
READ_MEMORY, CRC_CHECK, ERASE_UPDATE_FLAG = 0x10, 0x20, 0x21


def crc16(data):
    # The radio's CRC-16: polynomial 0x8005, most significant bit first, from 0xFFFF.
    crc = 0xFFFF
    for byte in data:
        crc ^= byte << 8
        for _ in range(8):
            crc = ((crc << 1) ^ 0x8005 if crc & 0x8000 else crc << 1) & 0xFFFF
    return crc


def load_memory(path):
    # Lines "address: bytes", both in hex; '#' starts a comment. Other bytes read as 0.
    memory = {}
    for line in open(path):
        line = line.split('#')[0].strip()
        if line:
            address, data = line.split(':')
            for i, byte in enumerate(bytes.fromhex(data)):
                memory[int(address, 16) + i] = byte
    return memory


def reply(command, data):
    # The framing of a request: 0x26, frame length, payload size, fixed bytes, then the radio
    # packet (its length, address, command, data) and the CRC of that packet.
    length = 14 + len(data)
    frame = bytes([0x26, length >> 8, length & 0xFF, len(data) >> 8, len(data) & 0xFF, 0xF2, 0,
                   (length - 8) & 0xFF, 0x7F, (length - 10) & 0xFF, DEVICE, command]) + data
    crc = crc16(frame[9:])
    return frame + bytes([crc >> 8, crc & 0xFF])


def describe(frame):
    command, params = frame[11], frame[12:-2]
    if command == READ_MEMORY:
        return 'read %d bytes at 0x%06X' % (int.from_bytes(params[3:5], 'big'), int.from_bytes(params[0:3], 'big'))
    if command == CRC_CHECK:
        return 'CRC check 0x%06X-0x%06X' % (int.from_bytes(params[0:3], 'big'), int.from_bytes(params[3:6], 'big'))
    if command == ERASE_UPDATE_FLAG:
        return 'erase update flag'
    return 'command 0x%02X' % command


def main():
    port = os.open(sys.argv[1], os.O_RDWR | os.O_NOCTTY)
    memory = load_memory(sys.argv[2])
    received = b''
    while True:
        received += os.read(port, 4096)
        while len(received) >= 3:
            length = received[1] << 8 | received[2]
            if received[0] != 0x26 or length < 14:
                received = received[1:]
                continue
            if len(received) < length:
                break
            frame, received = received[:length], received[length:]
            good = crc16(frame[9:-2]) == frame[-2] << 8 | frame[-1]
            print('to 0x%02X: %s, CRC %s' % (frame[10], describe(frame), 'good' if good else 'wrong'), flush=True)
            if good and frame[10] == DEVICE and frame[11] == READ_MEMORY:
                address = int.from_bytes(frame[12:15], 'big')
                count = int.from_bytes(frame[15:17], 'big')
                os.write(port, reply(READ_MEMORY, bytes(memory.get(address + i, 0) for i in range(count))))


main()
