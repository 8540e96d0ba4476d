using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using Xunit;

namespace CYBERA.Tests
{
    // the PD16 panel's parameter description (the shipped AKF) and its HI/LO register access against the stand-in
    public class Pd16PanelTests
    {
        const uint AKF_ID = 167 * 1000000 + 105 * 100;     // device id 167, firmware 105

        [Fact]
        public void ShippedAkfDescribesTheDeviceInTwoLanguages()
        {
            PD16AKF akf = new PD16AKF(AKF_ID);
            Assert.True(akf.Open(1));
            Assert.Equal("SP01074", akf.DeviceName);
            Assert.Equal(new[] { "Deutsch", "English" }, akf.GetLanguages());
            Assert.Equal("Run-on time", akf.GetParameter(18).name);
            Assert.True(akf.GetProperties(18, PD16AKF.AKF_FLAG.BIT32));
            Assert.Equal(DType.Enum, akf.GetParameter(12).dataType);
            Assert.Equal("Manual", akf.GetParameter(12).enumList[1]);
            Assert.True(akf.Digits2Value(13, 0xFFF6, out double offset, out _));     // signed 16 bit
            Assert.Equal(-10, offset);
            Assert.True(akf.Digits2Value(16, 385, out double temperature, out _));   // factor 0.1
            Assert.Equal(38.5, temperature);
        }

        [Fact]
        public void ThirtyTwoBitValueIsWrittenAndReadAsHighAndLowWord()
        {
            const string PORT = "/dev/ttyUSB46";
            DetectionTests.StandIn("start " + PORT + " pd16 adr=0 id=167 fw=105");
            ConcurrentQueue<MsgData> rx = new ConcurrentQueue<MsgData>();
            Action<string, MsgData> receive = (port, msg) => rx.Enqueue(msg);
            PD16Protocol pd16 = new PD16Protocol();
            pd16.SetComWriteHandler(ComManager.Instance.Write);
            try
            {
                Assert.True(ComManager.Instance.ConnectPort(PORT, PROTOCOL.PD16, receive));
                PD16Data Reply()
                {
                    Stopwatch t = Stopwatch.StartNew();
                    PD16Data d;
                    while (pd16.ParsePD16Response(PORT, out d, p => rx.TryDequeue(out MsgData m) ? m : null) != 1)
                    {
                        Assert.True(t.ElapsedMilliseconds < 2000, "no PD16 reply");
                        Thread.Sleep(5);
                    }
                    return d;
                }

                pd16.SendWriteParaValue(PORT, 0, PD16Protocol.PD16.MODE_32BIT_HI, 18, 70000);
                Assert.Equal(18, Reply().parAdr);
                pd16.SendWriteParaValue(PORT, 0, PD16Protocol.PD16.MODE_32BIT_LO, 18, 70000);
                Assert.Equal(19, Reply().parAdr);

                pd16.SendReadParaValue(PORT, 0, PD16Protocol.PD16.MODE_32BIT_HI, 18, 300);
                PD16Data hi = Reply();
                pd16.SendReadParaValue(PORT, 0, PD16Protocol.PD16.MODE_32BIT_LO, 18, 300);
                PD16Data lo = Reply();
                Assert.Equal(PD16Protocol.PD16.MODE_32BIT_LO, lo.mode);
                Assert.Equal(70000u, (hi.parValue << 16) + lo.parValue);
            }
            finally
            {
                ComManager.Instance.ReleasePort(PORT, receive);
                DetectionTests.StandIn("stop " + PORT);
            }
        }
    }
}
