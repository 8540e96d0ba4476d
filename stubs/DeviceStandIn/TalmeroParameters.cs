// DEVICE STAND-IN: the parameter table of the TALMERO stand-in device (see Program.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CYBERA.StandIn
{
    public class TalmeroParameter
    {
        public DType type;
        public CElement control;
        public ushort access;
        public bool cyclic;
        public ushort addr;
        public byte decimals;
        public double value, min, max;      // numbers, bool (0/1) and enum values
        public string text = "";            // string value
        public string unit = "";
        public ushort[] enums = new ushort[0];
        public string name;
        public Func<double, double> signal; // cyclic value over time (s)

        // the value bytes as 0x20/0x21/0x32 carry them
        public byte[] ValueBytes()
        {
            switch (type)
            {
                case DType.U32: case DType.Time: return BitConverter.GetBytes((uint)value);
                case DType.I32: return BitConverter.GetBytes((int)value);
                case DType.F32: return BitConverter.GetBytes((float)value);
                case DType.Bool: return new[] { (byte)(value != 0 ? 1 : 0) };
                case DType.Enum: return BitConverter.GetBytes((ushort)value);
                case DType.String: return Encoding.UTF8.GetBytes(text);
            }
            return new byte[0];
        }

        // record of a 0x11 parameter properties reply
        public byte[] Record()
        {
            List<byte> r = new List<byte> { (byte)type, (byte)control };
            r.AddRange(BitConverter.GetBytes(access));
            r.Add(0);                                   // saveNVM
            r.Add((byte)((cyclic ? 1 : 0) | (access == WRITE ? 2 : 0)));     // bit 1: default import (the user settings)
            r.AddRange(BitConverter.GetBytes(addr));
            switch (type)
            {
                case DType.U32: case DType.I32: case DType.F32: case DType.Time:
                    r.Add(decimals);
                    foreach (double v in new[] { value, min, max })
                        r.AddRange(type == DType.F32 ? BitConverter.GetBytes((float)v) : type == DType.I32 ? BitConverter.GetBytes((int)v) : BitConverter.GetBytes((uint)v));
                    byte[] u = Encoding.UTF8.GetBytes(unit);
                    r.Add((byte)u.Length);
                    r.AddRange(u);
                    break;
                case DType.Bool: r.Add((byte)(value != 0 ? 1 : 0)); break;
                case DType.Enum:
                    r.AddRange(BitConverter.GetBytes((ushort)value));
                    r.Add((byte)enums.Length);
                    foreach (ushort e in enums) r.AddRange(BitConverter.GetBytes(e));
                    break;
                case DType.String:
                    byte[] s = Encoding.UTF8.GetBytes(text);
                    r.Add((byte)s.Length);
                    r.AddRange(s);
                    break;
            }
            r.AddRange(Encoding.UTF8.GetBytes(name));
            r.Add(0xF3);                                // EOS
            return r.ToArray();
        }

        const ushort VIEW = (ushort)ACCESS_RIGHTS.VIEW, WRITE = (ushort)ACCESS_RIGHTS.WRITE, EXPERT = 0xFFC0, PRODUCTION = 0xF555;

        static TalmeroParameter P(DType t, string name, ushort access, double value = 0, double min = 0, double max = 0, string unit = "", byte decimals = 0)
        {
            CElement c = t == DType.Bool ? CElement.CheckBox : t == DType.Enum ? CElement.DropDownList : t == DType.GroupHeadline ? CElement.Label : CElement.TextBox;
            return new TalmeroParameter { type = t, name = name, access = access, value = value, min = min, max = max, unit = unit, decimals = decimals, control = access == WRITE || access == EXPERT || access == PRODUCTION ? c : CElement.Label };
        }

        public static readonly string[] EnumStrings = { "Off", "Manual", "Auto", "Idle", "Running", "Fault" };

        public static List<TalmeroParameter> Table(string deviceName)
        {
            List<TalmeroParameter> t = new List<TalmeroParameter>
            {
                P(DType.GroupHeadline, "Device", VIEW),
                new TalmeroParameter { type = DType.String, name = "Device name", access = VIEW, control = CElement.Label, text = deviceName },
                new TalmeroParameter { type = DType.String, name = "HW version", access = PRODUCTION, control = CElement.TextBox, text = "3" },
                P(DType.U32, "HW variant", PRODUCTION, 1, 0, 255),
                P(DType.U32, "Serial number", PRODUCTION, 12345, 0, uint.MaxValue),
                P(DType.Time, "Operating time", VIEW, 0, 0, uint.MaxValue, "s"),
                P(DType.GroupHeadline, "Settings", VIEW),
                P(DType.U32, "Speed setpoint", WRITE, 1500, 0, 3000, "rpm"),
                P(DType.I32, "Offset", WRITE, -20, -100, 100, "mV"),
                P(DType.F32, "Gain", WRITE, 1.5, 0, 10, "", 2),
                P(DType.Bool, "Enable", WRITE, 1),
                P(DType.Enum, "Operating mode", WRITE, 2),
                new TalmeroParameter { type = DType.String, name = "Label", access = WRITE, control = CElement.TextBox, text = "Pump A" },
                P(DType.U32, "Service interval", EXPERT, 1000, 100, 10000, "h"),
                P(DType.GroupHeadline, "Measurement", VIEW),
                P(DType.F32, "Temperature", VIEW, 40, -40, 150, "°C", 1),
                P(DType.U32, "Counter", VIEW, 0, 0, uint.MaxValue),
                P(DType.I32, "Current", VIEW, 0, -1000, 1000, "mA"),
                P(DType.Bool, "Running", VIEW),
                P(DType.Enum, "State", VIEW, 3),
            };
            t.First(p => p.name == "Operating mode").enums = new ushort[] { 0, 1, 2 };
            t.First(p => p.name == "State").enums = new ushort[] { 3, 4, 5 };
            t.First(p => p.name == "Operating time").signal = s => Math.Floor(s);
            t.First(p => p.name == "Temperature").signal = s => 40 + 5 * Math.Sin(s / 3);
            t.First(p => p.name == "Counter").signal = s => Math.Floor(s * 10);
            t.First(p => p.name == "Current").signal = s => Math.Round(500 * Math.Sin(s / 2));
            t.First(p => p.name == "Running").signal = s => Math.Floor(s / 5) % 2;
            t.First(p => p.name == "State").signal = s => 3 + Math.Floor(s / 5) % 2;
            // the device group at the addresses the import and the factory writer use (serial number 0x30, HW version 0x20, variant 0x21)
            ushort[] deviceGroup = { 0x1E, 0x1F, 0x20, 0x21, 0x30, 0x31 };
            for (int i = 0; i < t.Count; i++)
            {
                t[i].addr = i < deviceGroup.Length ? deviceGroup[i] : (ushort)(100 + i);
                t[i].cyclic = t[i].signal != null;
            }
            return t;
        }
    }
}
