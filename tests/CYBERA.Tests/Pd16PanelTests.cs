/*
 * Opens the shipped AKF for device 167 with firmware 105 and checks its names, languages, flags
 * and value conversions. It then writes and reads a 32-bit register through a simulated PD16
 * device, one 16-bit half at a time.
 */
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
            // The id is 167010500; Open(1) selects the second language, English.
            PD16AKF akf = new PD16AKF(AKF_ID);
            Assert.True(akf.Open(1));
            Assert.Equal("SP01074", akf.DeviceName);
            Assert.Equal(new[] { "Deutsch", "English" }, akf.GetLanguages());
            Assert.Equal("Run-on time", akf.GetParameter(18).name);
            // Register 18 is 32-bit, which is why the second test splits it into HI and LO.
            Assert.True(akf.GetProperties(18, PD16AKF.AKF_FLAG.BIT32));
            Assert.Equal(DType.Enum, akf.GetParameter(12).dataType);
            Assert.Equal("Manual", akf.GetParameter(12).enumList[1]);
            // 0xFFF6 = 65526 read as two's complement is 65526 - 65536 = -10.
            Assert.True(akf.Digits2Value(13, 0xFFF6, out double offset, out _));     // signed 16 bit
            Assert.Equal(-10, offset);
            // 385 x 0.1 = 38.5.
            Assert.True(akf.Digits2Value(16, 385, out double temperature, out _));   // factor 0.1
            Assert.Equal(38.5, temperature);
        }

        [Fact]
        public void ThirtyTwoBitValueIsWrittenAndReadAsHighAndLowWord()
        {
            const string PORT = "/dev/ttyUSB46";
            PD16Protocol pd16 = new PD16Protocol();
            pd16.SetComWriteHandler(ComManager.Instance.Write);
            using (StandInPort device = new StandInPort(PORT, PROTOCOL.PD16, "pd16 adr=0 id=167 fw=105"))
            {
                // Waits for one parsed reply and returns it; a timeout fails the assertion,
                // because Wait then returns 0.
                PD16Data Reply()
                {
                    PD16Data d = null;
                    Assert.Equal(1, StandInPort.Wait(() => pd16.ParsePD16Response(PORT, out d, device.Next)));
                    return d;
                }

                // 70000 = 0x00011170: the HI write carries 1 and the LO write carries 0x1170 =
                // 4464.
                pd16.SendWriteParaValue(PORT, 0, PD16Protocol.PD16.MODE_32BIT_HI, 18, 70000);
                Assert.Equal(18, Reply().parAdr);
                pd16.SendWriteParaValue(PORT, 0, PD16Protocol.PD16.MODE_32BIT_LO, 18, 70000);
                // The HI reply names register 18 and the LO reply names 19.
                Assert.Equal(19, Reply().parAdr);

                pd16.SendReadParaValue(PORT, 0, PD16Protocol.PD16.MODE_32BIT_HI, 18, 300);
                PD16Data hi = Reply();
                pd16.SendReadParaValue(PORT, 0, PD16Protocol.PD16.MODE_32BIT_LO, 18, 300);
                PD16Data lo = Reply();
                Assert.Equal(PD16Protocol.PD16.MODE_32BIT_LO, lo.mode);
                // (1 << 16) + 4464 = 65536 + 4464 = 70000.
                Assert.Equal(70000u, (hi.parValue << 16) + lo.parValue);
            }
        }
    }
}
