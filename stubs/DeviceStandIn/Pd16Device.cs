// DEVICE STAND-IN: a PD16 device (register map, application and bootloader mode), in the frames of PD16Protocol.
// Its bootloader is the kind BtlDeviceProperties gives for its id: MBTL01 (ASCII BTL PENDING/START/FINISHED and
// bootloader commands 1-5) or Freescale (started by writing its start register, then raw S-records with text replies).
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
        readonly BtlDeviceProperties.BtlDeviceProp btlKind;
        readonly bool freescale;
        readonly string imageFile;                  // where a received firmware image is written, if named
        readonly List<byte> image = new List<byte>();
        uint nextSeq;
        bool pending;
        const byte BTL_ADR = 1;                     // the bootloader's (and its ASCII commands') address, as Form_Bootloader uses it

        public Pd16Device(byte adr, ushort id, ushort fw, ushort hw, bool btl, string imageFile = null)
        {
            this.adr = adr;
            this.imageFile = imageFile;
            btlKind = new BtlDeviceProperties().GetDeviceInfo(id);
            freescale = !btlKind.deviceName.Contains("MBTL01");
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
            if (btlMode && freescale)
                return Freescale(data, out consumed);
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
            if (adr != 0 && msg.pd16.busAdr != adr && !(btlMode && msg.pd16.busAdr <= BTL_ADR))
                return replies;
            if (msg.pd16.cmd == PD16Protocol.CMD_BTL)
            {
                string answer = btlMode && p.Length >= 1 ? Mbtl01(p[0], p.Skip(1).ToArray()) : null;
                if (answer != null)
                    replies.Add(PD16Protocol.BuildFrame(adr, PD16Protocol.CMD_BTL, new byte[] { p[0], 0 }.Concat(Encoding.ASCII.GetBytes(answer)).ToArray()));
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
                if (freescale && reg == btlKind.btlStartParNr && registers[reg] == 1)
                {
                    btlMode = true;         // the Freescale bootloader starts and says so
                    Program.Log("bootloader started");
                    replies.Add(Encoding.ASCII.GetBytes(string.Format("Bootloader {0} V1.0 - Waiting for S-record file\n", btlKind.hexFileBaseName)));
                    return replies;
                }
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

        // MBTL01 bootloader commands: 1 info, 2 device name, 3 erase, 4 write [u32 seq, data] in sequence, 5 complete [u32 count]
        string Mbtl01(byte cmd, byte[] arg)
        {
            switch (cmd)
            {
                case 1: return "V1.0(standin)";
                case 2: return Encoding.ASCII.GetString(arg) == DeviceName ? "OK" : "ERR " + TalmeroProtocol.BTL_WRONG_DEVICE;
                case 3:
                    image.Clear();
                    nextSeq = 0;
                    return "OK";
                case 4:
                    if (BitConverter.ToUInt32(arg, 0) != nextSeq)
                        return "ERR " + TalmeroProtocol.BTL_WRONG_WR_SEQ_NR;
                    image.AddRange(arg.Skip(4));
                    nextSeq++;
                    return "OK";
                case 5:
                    Received();
                    return "OK";
            }
            return null;
        }

        string DeviceName => string.Format("SP{0:D5}", registers[1]);

        void Received()
        {
            Program.Log(string.Format("image received: {0} bytes", image.Count));
            if (imageFile != null)
                System.IO.File.WriteAllBytes(imageFile, image.ToArray());
        }

        // Freescale bootloader: one S-record a line (CR), each answered; the end record completes the download
        List<byte[]> Freescale(byte[] data, out int consumed)
        {
            List<byte[]> replies = new List<byte[]>();
            int end = Array.IndexOf(data, (byte)'\r');
            consumed = end + 1;
            if (end < 0)
                return replies;
            string record = Encoding.ASCII.GetString(data, 0, end).Trim();
            Program.Log("RX " + record);
            if (record.Length < 4 || record[0] != 'S')
                return replies;
            byte[] bytes = Enumerable.Range(0, (record.Length - 2) / 2).Select(i => Convert.ToByte(record.Substring(2 + 2 * i, 2), 16)).ToArray();
            if ((bytes.Aggregate(0, (a, b) => a + b) & 0xFF) != 0xFF)
            {
                replies.Add(Encoding.ASCII.GetBytes("Error: 0001\n"));     // checksum error
                return replies;
            }
            int adrLen = record[1] == '0' || record[1] == '1' || record[1] == '9' ? 2 : record[1] == '2' || record[1] == '8' ? 3 : 4;
            byte[] payload = bytes.Skip(1 + adrLen).Take(bytes.Length - 2 - adrLen).ToArray();
            if (record[1] == '0')
            {
                image.Clear();
                var v = System.Text.RegularExpressions.Regex.Match(Encoding.ASCII.GetString(payload), @"V(\d+)\.(\d+)");
                if (v.Success)
                    registers[2] = (ushort)(ushort.Parse(v.Groups[1].Value) * 100 + ushort.Parse(v.Groups[2].Value));     // version of the received firmware
            }
            else if (record[1] >= '1' && record[1] <= '3')
                image.AddRange(payload);
            else if (record[1] >= '7')
            {
                Received();
                btlMode = false;
                registers[(ushort)btlKind.btlStartParNr] = 0;
                replies.Add(Encoding.ASCII.GetBytes("Download Complete\n"));
                return replies;
            }
            replies.Add(Encoding.ASCII.GetBytes("OK\n"));
            return replies;
        }

        // "adr:CMD ARG" requests
        string Ascii(string line)
        {
            Program.Log("RX " + line);
            string[] parts = line.Split(new[] { ':', ' ' }, 3);
            if (parts.Length < 3 || (adr != 0 && parts[0] != adr.ToString() && parts[0] != "0" && parts[0] != BTL_ADR.ToString()))
                return null;
            switch (parts[1] + " " + parts[2])
            {
                case "BTL PENDING":
                    pending = !freescale;
                    return null;
                case "BTL START":
                    btlMode |= pending;
                    Program.Log(btlMode ? "bootloader started" : "not pending");
                    return null;
                case "BTL FINISHED":
                    btlMode = pending = false;
                    return null;
            }
            if (btlMode)
                return null;
            switch (parts[1] + " " + parts[2])
            {
                case "GET DEVICENAME": return string.Format(">{0}:{1}\n", adr, DeviceName);
                case "GET FWVERSION": return string.Format(">{0}:{1}.{2:D2}\n", adr, registers[2] / 100, registers[2] % 100);
            }
            return null;
        }
    }
}
