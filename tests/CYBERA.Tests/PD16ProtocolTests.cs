/*
 * Checks PD16Protocol's binary frames and ASCII replies without a port. The write handler only
 * captures the bytes that would be sent. Received frames are made with BuildFrame, decoded by
 * RxDecode, and handed to the response parsers through a queue-backed receive function that
 * returns null once it is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace CYBERA.Tests
{
    public class PD16ProtocolTests
    {
        /// <summary>
        /// A fresh decoder for each call; used counts the bytes RxDecode consumed, and ok is true
        /// only for a complete valid message.
        /// </summary>
        private static MsgData Decode(byte[] frame, out bool ok, out int used)
        {
            MsgData msg = new MsgData();
            used = 0;
            ok = new PD16Protocol().RxDecode(frame, ref msg, ref used, PROTOCOL.PD16);
            return msg;
        }

        [Fact]
        public void ReadRequestAndReplyCarryModeAndRegister()
        {
            byte[] sent = null;
            PD16Protocol pd16 = new PD16Protocol();
            pd16.SetComWriteHandler((port, data, len, timeout, prot) => sent = data);
            pd16.SendReadParaValue("p", 5, PD16Protocol.PD16.MODE_32BIT_LO, 20, 300);
            // Mode byte 3 selects the LO word, followed by register 20 as two little-endian bytes.
            Assert.Equal(PD16Protocol.BuildFrame(5, PD16Protocol.CMD_READ, new byte[] { 3, 20, 0 }), sent);

            // device on RS-485 (address 5) answers the LO word from register 21
            MsgData msg = Decode(PD16Protocol.BuildFrame(5, PD16Protocol.CMD_READ, new byte[] { 3, 21, 0, 0x34, 0x12 }), out bool ok, out int used);
            Assert.True(ok);
            // 11 bytes consumed for a 5-byte payload, the whole frame.
            Assert.Equal(11, used);
            Queue<MsgData> rx = new Queue<MsgData>(new[] { msg });
            Assert.Equal(1, pd16.ParsePD16Response("p", out PD16Data d, p => rx.Count > 0 ? rx.Dequeue() : null));
            Assert.Equal(PD16Protocol.PD16.MODE_32BIT_LO, d.mode);
            Assert.Equal(21, d.parAdr);
            Assert.Equal(0x1234u, d.parValue);
            // A reply from address 5 is marked RS-485; in the detection test a device at address 0
            // comes out as PD16_232.
            Assert.Equal(PROTOCOL.PD16_485, d.protocolType);
        }

        [Fact]
        public void WriteHighModeSendsUpperWord()
        {
            byte[] sent = null;
            PD16Protocol pd16 = new PD16Protocol();
            pd16.SetComWriteHandler((port, data, len, timeout, prot) => sent = data);
            pd16.SendWriteParaValue("p", 0, PD16Protocol.PD16.MODE_32BIT_HI, 7, 0xABCD1234);
            // Mode byte 2 selects HI: the register stays 7 and only the upper word 0xABCD is sent,
            // as CD AB.
            Assert.Equal(PD16Protocol.BuildFrame(0, PD16Protocol.CMD_WRITE, new byte[] { 2, 7, 0, 0xCD, 0xAB }), sent);
        }

        [Fact]
        public void DecoderWaitsForPartialFrameAndDropsBadChecksum()
        {
            byte[] frame = PD16Protocol.BuildFrame(0, PD16Protocol.CMD_READ, new byte[] { 0, 1, 0, 9, 0 });
            // One byte short: nothing is consumed, so the bytes stay buffered until the rest
            // arrives.
            Decode(frame.Take(frame.Length - 1).ToArray(), out bool ok, out int used);
            Assert.False(ok);
            Assert.Equal(0, used);

            frame[frame.Length - 1] ^= 0xFF;
            Decode(frame, out ok, out used);
            Assert.False(ok);
            // With a bad checksum the decoder drops one byte and tries again from the next.
            Assert.Equal(1, used);
        }

        [Fact]
        public void AsciiReplyLineIsDecodedWithAddress()
        {
            MsgData msg = Decode(System.Text.Encoding.ASCII.GetBytes(">3:SP01234\nrest"), out bool ok, out int used);
            Assert.True(ok);
            // ">3:SP01234\n" is 3 + 7 + 1 = 11 bytes, so "rest" is left unread.
            Assert.Equal(11, used);
            Assert.Equal(3, msg.pd16.busAdr);
            Queue<MsgData> rx = new Queue<MsgData>(new[] { msg });
            // The reply text is what follows the address and colon, without the line end.
            Assert.Equal(1, new PD16Protocol().RecvAsciiResponse("p", out string reply, p => rx.Count > 0 ? rx.Dequeue() : null));
            Assert.Equal("SP01234", reply);
        }
    }
}
