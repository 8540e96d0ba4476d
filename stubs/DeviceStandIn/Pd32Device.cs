// DEVICE STAND-IN: a PD32 device on the bus (config service and parameter memory), see Program.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CYBERA.StandIn
{
    public class Pd32Device : IDevice
    {
        const byte SERVICE_CONFIG = 0x00;
        const byte SERVICE_BOOTLOADER = 0x01;
        const byte SERVICE_PARADESK = 0x02;
        const byte SERVICE_RS485_OU = 0x0A;
        const byte REPLY = 0x80;
        readonly PD32Protocol codec = new PD32Protocol();
        readonly byte adr;
        readonly uint id;
        readonly uint img;
        ushort fw;
        bool btlMode;
        readonly string imageFile;                  // where a received firmware image is written, if named
        readonly List<byte> image = new List<byte>();
        const uint APPL_START = 0x08004000, APPL_MAX = 0x3C000, PAGE = 512;
        const uint BTL_IMG = 904;                   // image number of the operating units' bootloader in PD32Protocol's device table
        readonly SortedDictionary<uint, uint> memory = new SortedDictionary<uint, uint>();     // (module << 16) | address
        readonly Dictionary<uint, string> descriptions = new Dictionary<uint, string>();
        readonly DateTime start = DateTime.Now;
        const int BLOCK_ENTRIES = 16;
        readonly byte opUnit;       // operating unit behind this address: 0x81 COB, 0x82 ECOB, 0 none
        readonly Dictionary<byte, string> opUnitState = new Dictionary<byte, string>();

        public Pd32Device(byte adr, uint id, uint img, ushort fw, string ou, string imageFile = null)
        {
            this.imageFile = imageFile;
            this.adr = adr;
            this.id = id;
            this.img = img;
            this.fw = fw;
            opUnit = ou == "cob" ? (byte)0x81 : ou == "ecob" ? (byte)0x82 : (byte)0;
            Add(0, 0, id, "Device ID");
            Add(0, 1, fw, "Firmware");
            if (opUnit != 0)
            {
                Add(1, 0, 80, "Brightness");
                Add(1, 1, 1, "Key beep");
                return;
            }
            Add(1, 0, 1500, "Speed setpoint");
            Add(1, 1, 150, "Gain");
            Add(1, 2, 1, "Operating mode");
            Add(1, 3, unchecked((uint)-10), "Offset");
            Add(1, 4, 1000, "Service interval");
            Add(2, 0, 0, "Temperature");
            Add(2, 1, 0, "Counter");
            Add(2, 2, 0, "Overtemperature");
            for (uint i = 0; i < 12; i++)
                Add(3, i, i * 10, "Spare " + i);
        }

        void Add(uint mod, uint adr, uint value, string description)
        {
            memory[(mod << 16) | adr] = value;
            descriptions[(mod << 16) | adr] = description;
        }

        ushort Services => (ushort)(btlMode ? (1 << SERVICE_CONFIG) | (1 << SERVICE_BOOTLOADER)
            : (1 << SERVICE_CONFIG) | (1 << SERVICE_PARADESK) | (opUnit != 0 ? 1 << SERVICE_RS485_OU : 0));

        // operating unit requests: keys and potentiometer change over time, settings are kept
        byte[] OpUnitAnswer(byte[] data)
        {
            double s = (DateTime.Now - start).TotalSeconds;
            List<byte> r = new List<byte> { data[0], opUnit };
            switch (data[0])
            {
                case 1:     // cyclic: key code and potentiometer in % (COB), 24 key bits (ECOB)
                    if (opUnit == 0x81)
                        r.AddRange(new[] { (byte)((int)(s / 2) % 6), (byte)(50 + 50 * Math.Sin(s)) });
                    else
                        r.AddRange(BitConverter.GetBytes(1u << ((int)s % 24)).Take(3));
                    break;
                case 2: case 3: case 4: case 5:     // light switch, key LEDs, LCD, digital outputs
                    opUnitState[data[0]] = data[0] == 4 ? Encoding.ASCII.GetString(data, 2, data.Length - 2) : Program.Hex(data.Skip(1));
                    Program.Log(string.Format("op unit {0} = {1}", new[] { "", "", "light", "key LEDs", "LCD", "outputs" }[data[0]], opUnitState[data[0]]));
                    break;
                case 6:     // digital type plate: all fields or one; the component type is the operating unit's type
                    memory.TryGetValue((0x0Au << 16) | 6, out uint date);
                    memory.TryGetValue((0x0Au << 16) | 7, out uint time);
                    uint[] plate = { 0, opUnit, 4711, 2, fw, 904, date, time };
                    r.Add(data[1]);
                    for (int f = 1; f < plate.Length; f++)
                        if (data[1] == 0 || data[1] == f)
                            r.AddRange(BitConverter.GetBytes(plate[f]));
                    break;
            }
            return r.ToArray();
        }

        // bootloader commands: info, erase, page writes in address order, verify, start the application
        byte[] Bootloader(byte[] data)
        {
            PD32Protocol.BL_ERROR error = PD32Protocol.BL_ERROR.NO_ERROR;
            switch ((PD32Protocol.BL_CMD)data[0])
            {
                case PD32Protocol.BL_CMD.BL_INFO:
                    return new byte[] { data[0], 0, 1, 0 }.Concat(Encoding.ASCII.GetBytes("Dec 10 2026 12:00:00"))
                        .Concat(new uint[] { 0x413, 0x410FC241, 0x40000, 0x08000000, 0x4000, APPL_START, APPL_MAX, 0x08040000, 0x800 }.SelectMany(BitConverter.GetBytes)).ToArray();
                case PD32Protocol.BL_CMD.BL_ER_FLASH:
                    image.Clear();
                    break;
                case PD32Protocol.BL_CMD.BL_WR_FLASH:
                    if (BitConverter.ToUInt32(data, 4) != APPL_START + image.Count)
                        error = PD32Protocol.BL_ERROR.E_ADDRESS_ALIGNMENT;
                    else if (data.Length - 8 != PAGE)
                        error = PD32Protocol.BL_ERROR.E_PAGESIZE;
                    else
                        image.AddRange(data.Skip(8));
                    break;
                case PD32Protocol.BL_CMD.BL_VERIFY:
                    break;
                case PD32Protocol.BL_CMD.BL_START_APP:
                    string text = Encoding.ASCII.GetString(image.ToArray());
                    int vers = text.IndexOf(":VERS=");
                    if (vers < 0)
                        error = PD32Protocol.BL_ERROR.E_NO_APP;
                    else
                    {
                        string[] v = text.Substring(vers + 6, text.IndexOf('\0', vers) - vers - 6).Split('.');
                        fw = (ushort)(uint.Parse(v[0]) * 100 + uint.Parse(v[1]));
                        memory[1] = fw;
                        Program.Log(string.Format("image received: {0} bytes, version {1}", image.Count, fw));
                        if (imageFile != null)
                            System.IO.File.WriteAllBytes(imageFile, image.ToArray());
                        btlMode = false;
                    }
                    break;
            }
            return new[] { data[0], (byte)error };
        }

        // measured values change over time
        void Simulate()
        {
            double s = (DateTime.Now - start).TotalSeconds;
            memory[(2 << 16) | 0] = (uint)(400 + 50 * Math.Sin(s / 3));
            memory[(2 << 16) | 1] = 100000 + (uint)(s * 10);
            memory[(2 << 16) | 2] = memory[(2 << 16) | 0] > 440 ? 1u : 0u;
        }

        public static byte[] Frame(byte service, byte busAdr, byte[] data)
        {
            byte sum = 0;
            foreach (byte b in data)
                sum += b;
            return new byte[] { service, busAdr, (byte)data.Length, (byte)(data.Length >> 8) }.Concat(data).Concat(new[] { (byte)(~sum + 1) }).ToArray();
        }

        public List<byte[]> Handle(List<byte> rx, out int consumed)
        {
            List<byte[]> replies = new List<byte[]>();
            MsgData msg = new MsgData();
            consumed = 0;
            // the header carries the length: take exactly one frame, its checksum checked by the program's decoder
            if (rx.Count < PD32Protocol.HEADER_SIZE || rx.Count < PD32Protocol.OVERHEAD_SIZE + rx[2] + (rx[3] << 8))
                return replies;
            byte[] frame = rx.Take(PD32Protocol.OVERHEAD_SIZE + rx[2] + (rx[3] << 8)).ToArray();
            if (frame.Length > PD32Protocol.OVERHEAD_SIZE && !codec.RxDecode(frame, ref msg, ref consumed))
                return replies;
            consumed = frame.Length;
            byte service = frame[0];
            byte[] data = frame.Skip(PD32Protocol.HEADER_SIZE).Take(frame.Length - PD32Protocol.OVERHEAD_SIZE).ToArray();
            Program.Log(string.Format("RX svc={0:X2} adr={1} {2}", service, frame[1], Program.Hex(data)));
            if (frame[1] != adr)
                return replies;
            byte[] reply = Answer(service, data);
            if (reply != null)
                replies.Add(Frame((byte)(service | REPLY), adr, reply));
            return replies;
        }

        byte[] Answer(byte service, byte[] data)
        {
            if (service == SERVICE_CONFIG)
            {
                if (data.Length == 0)
                    return opUnit != 0 ? new byte[] { SERVICE_CONFIG, SERVICE_PARADESK, SERVICE_RS485_OU } : new byte[] { SERVICE_CONFIG, SERVICE_PARADESK };     // list of services
                switch (data[0])
                {
                    case 1:     // detect: detect reply
                        return new byte[] { 2, 0, adr, 0, 0, 0 }
                            .Concat(BitConverter.GetBytes(1000u + adr)).Concat(BitConverter.GetBytes(fw))
                            .Concat(BitConverter.GetBytes(Services))
                            .Concat(BitConverter.GetBytes(0u)).Concat(BitConverter.GetBytes(0u)).ToArray();
                    case 6:     // start the bootloader (no reply)
                        btlMode = true;
                        Program.Log("bootloader started");
                        return null;
                    case 8:     // image header
                        return new byte[] { 8, 0 }.Concat(Encoding.ASCII.GetBytes(string.Format("ID={0}\0IMG={1}\0VERS={2}.{3:D2}\0", id, btlMode ? BTL_IMG : img, fw / 100, fw % 100))).ToArray();
                }
                return null;
            }
            if (btlMode)
                return service == SERVICE_BOOTLOADER && data.Length >= 2 ? Bootloader(data) : null;
            if (opUnit == 0)
                Simulate();
            if (service == SERVICE_RS485_OU && opUnit != 0 && data.Length >= 1)
                return OpUnitAnswer(data);
            if (service == SERVICE_PARADESK && data.Length == 2 && data[0] == 0 && (data[1] & 0xC0) == (PD32Protocol.PARA_EXT_CMD | PD32Protocol.PARA_READ_BLOCK))
            {
                // block read: page of 16 entries {flash adr, mod, adr, value, description[24]}
                int page = data[1] & PD32Protocol.PARA_BLOCK_COUNT_MSK;
                List<byte> r = new List<byte> { 0, data[1] };
                int flashAdr = page * BLOCK_ENTRIES;
                foreach (var kv in memory.Skip(page * BLOCK_ENTRIES).Take(BLOCK_ENTRIES))
                {
                    r.AddRange(BitConverter.GetBytes((ushort)flashAdr++));
                    r.AddRange(BitConverter.GetBytes((ushort)(kv.Key >> 16)));
                    r.AddRange(BitConverter.GetBytes((ushort)kv.Key));
                    r.AddRange(BitConverter.GetBytes(kv.Value));
                    r.AddRange(Encoding.ASCII.GetBytes(descriptions[kv.Key].PadRight(24, '\0').Substring(0, 24)));
                }
                return r.ToArray();
            }
            if (service == SERVICE_PARADESK && data.Length >= 8 && (data[0] == PD32Protocol.PARA_READ || data[0] == PD32Protocol.PARA_WRITE))
            {
                uint key = ((uint)BitConverter.ToUInt16(data, 4) << 16) | BitConverter.ToUInt16(data, 6);
                if (data.Length >= 12 && data[0] == PD32Protocol.PARA_WRITE)
                {
                    memory[key] = BitConverter.ToUInt32(data, 8);
                    Program.Log(string.Format("stored ({0},{1}) = {2}", key >> 16, key & 0xFFFF, memory[key]));
                }
                memory.TryGetValue(key, out uint value);
                return data.Take(8).Concat(BitConverter.GetBytes(value)).ToArray();
            }
            return null;
        }
    }
}
