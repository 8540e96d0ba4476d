// DEVICE STAND-IN (not a device): plays the TALMERO, PD16 or PD32 devices on one simulated serial port, for runs and
// tests without hardware. One process per port, reached through socat (stubs/standin.sh), talking on stdin/stdout;
// it logs each request and reply to stderr. It answers only the requests it gets, from the state it keeps.
//   DeviceStandIn.exe talmero adr=1 name=SP01100 [mode=btl] [image=file]      (image: where a received firmware image is written)
//   DeviceStandIn.exe pd16 adr=0 id=1234 fw=105 hw=2 [mode=btl] [image=file]      (adr 0: RS-232, else RS-485 bus address)
//   DeviceStandIn.exe pd32 adr=35 id=4 img=200 fw=102 [ou=cob|ecob] [image=file]      (ou: an operating unit answers at this address)
//   DeviceStandIn.exe fieldbus role=device|netx dev=sp01075|sp01262 [cycle=ms]     (NetX90 link, see FieldbusDevice.cs)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CYBERA.StandIn
{
    public interface IDevice
    {
        // decodes what it can from the buffer and returns the replies; consumed = bytes used
        List<byte[]> Handle(List<byte> rx, out int consumed);
    }

    // a side that also sends by itself, every Cycle ms
    public interface ICyclic
    {
        int Cycle { get; }
        byte[] Tick();
    }

    public static class Program
    {
        public static Dictionary<string, string> Args(string[] args)
        {
            return args.Skip(1).Select(a => a.Split(new[] { '=' }, 2)).ToDictionary(a => a[0], a => a.Length > 1 ? a[1] : "");
        }

        public static uint Num(Dictionary<string, string> a, string key, uint def)
        {
            return a.TryGetValue(key, out string v) ? uint.Parse(v) : def;
        }

        public static void Log(string text)
        {
            Console.Error.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + text);
        }

        public static string Hex(IEnumerable<byte> data) => string.Join(" ", data.Select(b => b.ToString("X2")));

        public static IDevice Create(string[] args)
        {
            var a = Args(args);
            bool btl = a.TryGetValue("mode", out string m) && m == "btl";
            switch (args[0])
            {
                case "talmero": return new TalmeroDevice((byte)Num(a, "adr", 1), a.TryGetValue("name", out string n) ? n : "SP01100", btl, a.TryGetValue("image", out string img) ? img : null);
                case "pd16": return new Pd16Device((byte)Num(a, "adr", 0), (ushort)Num(a, "id", 167), (ushort)Num(a, "fw", 105), (ushort)Num(a, "hw", 2), btl, a.TryGetValue("image", out string pdimg) ? pdimg : null);
                case "pd32": return new Pd32Device((byte)Num(a, "adr", 35), Num(a, "id", 4), Num(a, "img", 200), (ushort)Num(a, "fw", 102), a.TryGetValue("ou", out string ou) ? ou : "", a.TryGetValue("image", out string pimg) ? pimg : null);
                case "fieldbus":
                    bool netx = a.TryGetValue("role", out string r) && r == "netx";
                    return new FieldbusDevice(netx, a.TryGetValue("dev", out string d) && d == "sp01262", (int)Num(a, "cycle", netx ? 500u : 0u));
            }
            throw new ArgumentException("protocol talmero, pd16, pd32 or fieldbus");
        }

        static void Send(Stream output, byte[] frame)
        {
            Log("TX " + Hex(frame));
            output.Write(frame, 0, frame.Length);
            output.Flush();
        }

        public static int Main(string[] args)
        {
            IDevice device = Create(args);
            Stream input = Console.OpenStandardInput();
            Stream output = Console.OpenStandardOutput();
            List<byte> rx = new List<byte>();
            byte[] buffer = new byte[4096];
            DateTime lastRx = DateTime.MinValue;
            Log("stand-in " + string.Join(" ", args));
            if (device is ICyclic cyclic && cyclic.Cycle > 0)
                new System.Threading.Thread(() =>
                {
                    while (true)
                    {
                        System.Threading.Thread.Sleep(cyclic.Cycle);
                        lock (output)
                            Send(output, cyclic.Tick());
                    }
                }) { IsBackground = true }.Start();
            int n;
            while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                if ((DateTime.Now - lastRx).TotalMilliseconds > 50)
                {
                    rx.Clear();     // a request comes in one piece: drop what is left of an earlier one (another protocol's)
                }
                lastRx = DateTime.Now;
                rx.AddRange(buffer.Take(n));
                int consumed;
                do
                {
                    lock (output)
                        foreach (byte[] reply in device.Handle(rx, out consumed))
                            Send(output, reply);
                    rx.RemoveRange(0, Math.Min(consumed, rx.Count));
                }
                while (consumed > 0 && rx.Count > 0);
            }
            return 0;
        }
    }
}
