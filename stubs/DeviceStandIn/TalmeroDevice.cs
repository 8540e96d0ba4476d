// DEVICE STAND-IN: a TALMERO-protocol device (application and bootloader mode), see Program.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CYBERA.StandIn
{
    public class TalmeroDevice : IDevice
    {
        const byte PC = 0xFF;
        const byte BTL_ADR = 0xE0;
        readonly TalmeroProtocol codec = new TalmeroProtocol();
        readonly byte adr;
        readonly string name;
        bool btlMode;

        public TalmeroDevice(byte adr, string name, bool btl)
        {
            this.adr = adr;
            this.name = name;
            btlMode = btl;
        }

        public static byte[] Frame(byte dst, byte src, byte ftype, IEnumerable<byte> payload)
        {
            List<byte> raw = new List<byte> { dst, src, ftype };
            raw.AddRange(payload);
            ushort crc = 0;                 // CRC-16/XMODEM
            foreach (byte b in raw)
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                    crc = (ushort)((crc & 0x8000) != 0 ? (crc << 1) ^ 0x1021 : crc << 1);
            }
            raw.Add((byte)crc);
            raw.Add((byte)(crc >> 8));
            List<byte> frame = new List<byte> { 0xF0 };
            foreach (byte b in raw)
            {
                if (b >= 0xF0 && b <= 0xF2)
                    frame.Add(0xF2);
                frame.Add(b);
            }
            frame.Add(0xF1);
            return frame.ToArray();
        }

        public List<byte[]> Handle(List<byte> rx, out int consumed)
        {
            List<byte[]> replies = new List<byte[]>();
            MsgData msg = new MsgData();
            consumed = 0;
            if (!codec.RxDecode(rx.ToArray(), ref msg, ref consumed) || msg.talmero.src != PC)
                return replies;
            MsgData.TalmeroMsg m = msg.talmero;
            byte[] payload = m.payload.Take(m.payloadLength).ToArray();
            Program.Log(string.Format("RX dst={0:X2} ftype={1:X2} {2}", m.dst, m.ftype, Program.Hex(payload)));
            byte me = btlMode ? BTL_ADR : adr;
            if (m.dst != me && !(m.dst == 0 && !btlMode))
                return replies;     // not for this device (broadcast only reaches the application)
            byte[] reply = Answer(m.ftype, payload);
            if (reply != null)
                replies.Add(Frame(PC, me, m.ftype, reply));
            return replies;
        }

        byte[] Answer(byte ftype, byte[] payload)
        {
            switch (ftype)
            {
                case 0x00:  // address ping
                    return btlMode ? null : new byte[0];
                case 0xE1:  // bootloader ping
                    return btlMode ? new byte[0] : null;
                case 0x02:  // device info: 0 = name, 2 = key/value
                case 0xE2:
                    if (payload.Length < 1)
                        return null;
                    string text = payload[0] == 0 ? name : string.Format("DEVICE_NAME={0};PROJECT_NAME={0};BUILD_CFG={1};{2}=V1.0;ID=1",
                        name, btlMode ? "BTL" : "APP", btlMode ? "BTL_INFO" : "APP_INFO");
                    return new byte[] { payload[0], 0 }.Concat(Encoding.UTF8.GetBytes(text)).ToArray();
            }
            return null;
        }
    }
}
