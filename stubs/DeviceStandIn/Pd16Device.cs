// DEVICE STAND-IN: a PD16 device (register map, application and bootloader mode), in the frames of PD16Protocol.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CYBERA.StandIn
{
    public class Pd16Device : IDevice
    {
        readonly PD16Protocol codec = new PD16Protocol();
        readonly byte adr;          // 0: RS-232 (answers every address), else RS-485 bus address
        readonly SortedDictionary<ushort, ushort> registers = new SortedDictionary<ushort, ushort>();
        readonly DateTime start = DateTime.Now;
        bool btlMode;

        public Pd16Device(byte adr, ushort id, ushort fw, ushort hw, bool btl)
        {
            this.adr = adr;
            registers[1] = id;
            registers[2] = fw;
            registers[3] = hw;
            // the parameters of the AKF that ships for id 167: settings, a 32-bit counter (14/15), temperature, failure
            registers[10] = 1500;
            registers[11] = 50;
            registers[12] = 1;
            registers[13] = unchecked((ushort)-10);
            registers[18] = 0;
            registers[19] = 2500;
            btlMode = btl;
        }

        public List<byte[]> Handle(List<byte> rx, out int consumed)
        {
            List<byte[]> replies = new List<byte[]>();
            MsgData msg = new MsgData();
            consumed = 0;
            byte[] data = rx.ToArray();
            if (!codec.RxDecode(data, ref msg, ref consumed, PROTOCOL.PD16))
                return replies;
            if (msg.pd16.cmd == 0)
            {
                string reply = Ascii(msg.pd16.text);
                if (reply != null)
                    replies.Add(Encoding.ASCII.GetBytes(reply));
                return replies;
            }
            byte[] p = msg.pd16.data;
            Program.Log(string.Format("RX adr={0} cmd={1:X2} {2}", msg.pd16.busAdr, msg.pd16.cmd, Program.Hex(p)));
            if (adr != 0 && msg.pd16.busAdr != adr)
                return replies;
            if (msg.pd16.cmd == PD16Protocol.CMD_BTL)
            {
                if (btlMode && p.Length >= 1 && p[0] == 1)     // bootloader info
                    replies.Add(PD16Protocol.BuildFrame(adr, PD16Protocol.CMD_BTL, new byte[] { 1, 0 }.Concat(Encoding.ASCII.GetBytes("V1.0(standin)")).ToArray()));
                return replies;
            }
            if (btlMode || p.Length < 3)
                return replies;
            PD16Protocol.PD16 mode = (PD16Protocol.PD16)p[0];
            ushort reg = (ushort)(BitConverter.ToUInt16(p, 1) + (mode == PD16Protocol.PD16.MODE_32BIT_LO ? 1 : 0));
            if (msg.pd16.cmd == PD16Protocol.CMD_WRITE && p.Length >= 5)
            {
                registers[reg] = BitConverter.ToUInt16(p, 3);
                Program.Log(string.Format("stored register {0} = {1}", reg, registers[reg]));
            }
            Simulate();
            registers.TryGetValue(reg, out ushort value);
            replies.Add(PD16Protocol.BuildFrame(adr, msg.pd16.cmd, new byte[] { (byte)mode, (byte)reg, (byte)(reg >> 8), (byte)value, (byte)(value >> 8) }));
            return replies;
        }

        // measured values change over time
        void Simulate()
        {
            double s = (DateTime.Now - start).TotalSeconds;
            uint counter = 70000 + (uint)(s * 10);
            registers[14] = (ushort)(counter >> 16);
            registers[15] = (ushort)counter;
            registers[16] = (ushort)(400 + 50 * Math.Sin(s / 3));
            registers[17] = (ushort)(registers[16] > 440 ? 1 : 0);
        }

        // "adr:CMD ARG" requests
        string Ascii(string line)
        {
            Program.Log("RX " + line);
            string[] parts = line.Split(new[] { ':', ' ' }, 3);
            if (parts.Length < 3 || btlMode || (adr != 0 && parts[0] != adr.ToString()))
                return null;
            switch (parts[1] + " " + parts[2])
            {
                case "GET DEVICENAME": return string.Format(">{0}:SP{1:D5}\n", adr, registers[1]);
                case "GET FWVERSION": return string.Format(">{0}:{1}.{2:D2}\n", adr, registers[2] / 100, registers[2] % 100);
            }
            return null;
        }
    }
}
