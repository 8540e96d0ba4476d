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
        readonly List<TalmeroParameter> table;
        readonly DateTime start = DateTime.Now;
        readonly string imageFile;                          // where the received firmware image is written, if named
        readonly List<byte> image = new List<byte>();
        readonly TalmeroRecorder recorder;
        uint nextSeq;
        bool btlMode;

        public TalmeroDevice(byte adr, string name, bool btl, string imageFile = null)
        {
            this.adr = adr;
            this.name = name;
            table = TalmeroParameter.Table(name);
            recorder = new TalmeroRecorder(table, start);
            btlMode = btl;
            this.imageFile = imageFile;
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
            byte ftype = m.ftype;
            byte[] reply;
            try
            {
                reply = Answer(m.ftype, payload);
            }
            catch (DeviceError e)
            {
                Program.Log("error " + e.error);
                ftype = 0x90;
                reply = new[] { (byte)e.error };
            }
            if (reply != null)
                replies.Add(Frame(PC, me, ftype, reply));
            return replies;
        }

        class DeviceError : Exception
        {
            public readonly TalmeroProtocol.ERROR error;
            public DeviceError(TalmeroProtocol.ERROR e) { error = e; }
        }

        static readonly byte[] ProtocolVersion = new byte[] { TalmeroProtocol.PROTOCOL_V_MAJ, TalmeroProtocol.PROTOCOL_V_MIN }.Concat(Encoding.UTF8.GetBytes("TALMERO")).ToArray();

        // parameter by index or (mode bit0) by address
        TalmeroParameter Find(byte mode, byte[] payload, out int idx)
        {
            int key = BitConverter.ToUInt16(payload, 1);
            idx = (mode & TalmeroProtocol.MODE_USE_ADDR) != 0 ? table.FindIndex(p => p.addr == key) : key;
            if (idx < 0 || idx >= table.Count)
                throw new DeviceError((mode & TalmeroProtocol.MODE_USE_ADDR) != 0 ? TalmeroProtocol.ERROR.PARA_ADDR_INVALID : TalmeroProtocol.ERROR.PARA_INDEX_INVALID);
            TalmeroParameter par = table[idx];
            if (par.signal != null)
                par.value = par.signal((DateTime.Now - start).TotalSeconds);
            return par;
        }

        byte[] ValueReply(byte mode, int idx, TalmeroParameter par)
        {
            return new byte[] { mode, (byte)idx, (byte)(idx >> 8), (byte)par.type }.Concat(par.ValueBytes()).ToArray();
        }

        // stores a written value, or refuses it with the protocol's error
        void Write(TalmeroParameter par, byte mode, DType type, byte[] data)
        {
            if ((par.access & (ushort)EAccessRights.writeAll) == 0)
                throw new DeviceError(TalmeroProtocol.ERROR.WRITE_DENIED);
            if (type != par.type)
                throw new DeviceError(TalmeroProtocol.ERROR.DATA_TYPE_INVALID);
            double v;
            switch (type)
            {
                case DType.String: par.text = Encoding.UTF8.GetString(data); return;
                case DType.Bool: par.value = data[0] != 0 ? 1 : 0; return;
                case DType.Enum:
                    v = (mode & TalmeroProtocol.MODE_USE_ENUMSTR) != 0 ? Array.IndexOf(TalmeroParameter.EnumStrings, Encoding.UTF8.GetString(data)) : BitConverter.ToUInt16(data, 0);
                    if (!par.enums.Contains((ushort)v))
                        throw new DeviceError(TalmeroProtocol.ERROR.ENUM_INDEX_INVALID);
                    par.value = v;
                    return;
                case DType.U32: case DType.Time: v = BitConverter.ToUInt32(data, 0); break;
                case DType.I32: v = BitConverter.ToInt32(data, 0); break;
                default: v = BitConverter.ToSingle(data, 0); break;
            }
            if (v > par.max)
                throw new DeviceError(TalmeroProtocol.ERROR.VALUE_TOO_HIGH);
            if (v < par.min)
                throw new DeviceError(TalmeroProtocol.ERROR.VALUE_TOO_LOW);
            par.value = v;
        }

        byte[] Answer(byte ftype, byte[] payload)
        {
            int idx;
            List<byte> r = new List<byte>();
            if (btlMode ? ftype < 0xE0 && ftype != 0x08 : ftype > 0xE1)
                return null;
            switch (ftype)
            {
                case 0xE0:  // start the bootloader: from now on it answers at its own address
                    if (btlMode)
                        return null;
                    btlMode = true;
                    nextSeq = 0;
                    Program.Log("bootloader started");
                    return new[] { BTL_ADR };
                case 0xE3:  // device name of the firmware file
                    return new[] { Encoding.UTF8.GetString(payload) == name ? TalmeroProtocol.BTL_OK : TalmeroProtocol.BTL_WRONG_DEVICE };
                case 0xE4:  // erase
                    image.Clear();
                    nextSeq = 0;
                    return new[] { TalmeroProtocol.BTL_OK };
                case 0xE5:  // write block [u32 seq, data], in sequence
                    if (BitConverter.ToUInt32(payload, 0) != nextSeq)
                        return new[] { TalmeroProtocol.BTL_WRONG_WR_SEQ_NR };
                    image.AddRange(payload.Skip(4));
                    nextSeq++;
                    return new[] { TalmeroProtocol.BTL_OK };
                case 0xE6:  // complete [u32 block count]: back to the application
                    if (BitConverter.ToUInt32(payload, 0) != nextSeq)
                        return new[] { TalmeroProtocol.BTL_WRONG_WR_SEQ_NR };
                    Program.Log(string.Format("image received: {0} blocks, {1} bytes", nextSeq, image.Count));
                    if (imageFile != null)
                        System.IO.File.WriteAllBytes(imageFile, image.ToArray());
                    btlMode = false;
                    return new[] { TalmeroProtocol.BTL_OK };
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
                    return new byte[] { payload[0], (byte)(TalmeroProtocol.DEVICE_INFO_STATUS.BTL_STATE_SW_RESET | TalmeroProtocol.DEVICE_INFO_STATUS.SUPPORT_DATAREC_MSK) }.Concat(Encoding.UTF8.GetBytes(text)).ToArray();     // state: bootloader reachable by software reset, data recorder
                case 0x40:  // data recorder configuration
                    return recorder.Configure(payload);
                case 0x41:  // data recorder samples
                    return recorder.Samples();
                case 0x01:  // protocol version
                case 0x08:
                    return ProtocolVersion;
                case 0x03:  // parameter count
                    return BitConverter.GetBytes((ushort)table.Count);
                case 0x04:  // enum string count
                    return BitConverter.GetBytes((ushort)TalmeroParameter.EnumStrings.Length);
                case 0x06:  // max. string length
                    return new byte[] { 32 };
                case 0x07:  // enum strings from index, a few a reply
                    for (idx = BitConverter.ToUInt16(payload, 0); idx < TalmeroParameter.EnumStrings.Length && r.Count < 40; idx++)
                    {
                        byte[] str = Encoding.UTF8.GetBytes(TalmeroParameter.EnumStrings[idx]);
                        r.AddRange(BitConverter.GetBytes((ushort)idx));
                        r.Add((byte)str.Length);
                        r.AddRange(str);
                    }
                    return r.ToArray();
                case 0x11:  // parameter properties from index, a few a reply
                    r.AddRange(payload.Take(2));
                    for (idx = BitConverter.ToUInt16(payload, 0); idx < table.Count && r.Count < 150; idx++)
                    {
                        Find(0, new byte[] { 0, (byte)idx, (byte)(idx >> 8) }, out _);
                        r.AddRange(table[idx].Record());
                    }
                    return r.ToArray();
                case 0x20:  // read value
                    return ValueReply(payload[0], BitConverter.ToUInt16(payload, 1), Find(payload[0], payload, out idx));
                case 0x21:  // write value: echo what is stored
                    TalmeroParameter par = Find(payload[0], payload, out idx);
                    Write(par, payload[0], (DType)payload[3], payload.Skip(4).ToArray());
                    Program.Log(string.Format("stored {0} = {1}", par.name, par.type == DType.String ? par.text : par.value.ToString()));
                    return ValueReply(payload[0], BitConverter.ToUInt16(payload, 1), par);
                case 0x32:  // values of the cyclic parameters from index on
                    int first = BitConverter.ToUInt16(payload, 0);
                    r.AddRange(BitConverter.GetBytes((ushort)first));
                    r.AddRange(BitConverter.GetBytes((ushort)0));      // next index: all in this reply
                    for (idx = first; idx < table.Count; idx++)
                    {
                        if (!table[idx].cyclic)
                            continue;
                        byte[] v = Find(0, new byte[] { 0, (byte)idx, (byte)(idx >> 8) }, out _).ValueBytes();
                        if (table[idx].type == DType.String)
                            r.Add((byte)v.Length);
                        r.AddRange(v);
                    }
                    return r.ToArray();
            }
            return null;
        }
    }
}
