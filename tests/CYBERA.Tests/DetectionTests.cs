using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CYBERA.Tests
{
    // the connections window of the started program finds the stand-in's devices on ptys
    public class DetectionTests
    {
        public static string Root()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs the parent directories from the test binaries until one of them holds
            // stubs/standin.sh, and that directory is taken as the root.
            while (!File.Exists(Path.Combine(dir, "stubs", "standin.sh")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }

        public static void StandIn(string args)
        {
            // This blocks until the script exits, so a start or stop call has finished before the
            // test goes on.
            Process.Start(new ProcessStartInfo("sh", Path.Combine(Root(), "stubs", "standin.sh") + " " + args) { UseShellExecute = false }).WaitForExit();
        }

        public static bool Pump(Form_Main main, Func<bool> done, int seconds)
        {
            Stopwatch t = Stopwatch.StartNew();
            // The form runs on the test's own thread, so window messages are pumped here while
            // polling every 5 ms. The last check after the loop still counts a condition that is
            // met right at the deadline.
            while (!done() && t.Elapsed.TotalSeconds < seconds)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return done();
        }

        [Fact]
        public void ConnectionsWindowListsTalmeroPd16AndPd32DevicesAndSeesALostOne()
        {
            StandIn("start /dev/ttyUSB40 talmero adr=2 name=SP01100 -- /dev/ttyUSB41 pd16 adr=0 id=1234 fw=105 -- /dev/ttyUSB42 pd32 adr=35 -- /dev/ttyUSB43 pd16 adr=0 id=1234 fw=0");   // firmware 0 is read once, the scan goes on
            try
            {
                Settings.Instance.UserLevel = USERLEVEL_E.UL_BASIC;
                // Every preset protocol is switched on so that the scan can recognise each kind of
                // device.
                Settings.Instance.ProtocolPreset().ForEach(p => p.active = true);
                Devices devices = Devices.Instance;
                Form_Main main = new Form_Main(new string[0]);
                main.Show();
                Pump(main, () => devices.devices.Count(d => d.port.StartsWith("/dev/ttyUSB4") && d.connected) == 4, 60);   // found and pinged

                Device talmero = devices.GetDeviceInfo("/dev/ttyUSB40", 2);
                Device pd16 = devices.GetDeviceInfo("/dev/ttyUSB41", 0);
                Device pd32 = devices.GetDeviceInfo("/dev/ttyUSB42", 35);
                Assert.Equal(PROTOCOL.TALMERO, talmero.protocolType);
                Assert.Equal("SP01100", talmero.name);
                Assert.Equal(PROTOCOL.PD16_232, pd16.protocolType);
                Assert.Equal(1234010500u, pd16.akf);
                Assert.Equal(1234000000u, devices.GetDeviceInfo("/dev/ttyUSB43", 0).akf);
                Assert.Equal(PROTOCOL.PD32, pd32.protocolType);
                Assert.Equal("SP01165", pd32.name);

                StandIn("stop /dev/ttyUSB42");
                Pump(main, () => !devices.GetDeviceInfo("/dev/ttyUSB42", 35).connected, 20);
                Assert.False(devices.GetDeviceInfo("/dev/ttyUSB42", 35).connected);
                main.Close();
            }
            finally
            {
                StandIn("stop");
            }
        }
    }
}
