/*
 * Drives TalmeroProtocol against a StandInPort created for PORT. Each step sends a request and
 * then waits, through StandInPort.Wait, on the matching read method, which takes its frames from
 * device.Next. ReadAllProperties first fetches the parameter count and then fetches properties in
 * batches until the array is filled. The tests build on its result to check descriptions and a
 * rising counter, a written value that is echoed and read back, and the decimal value the import
 * dialog sends. xUnit creates a new instance per test, so Dispose releases the device after each
 * one.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Xunit;

namespace CYBERA.Tests
{
    // what the TALMERO device panel sends and reads, through ComManager and TalmeroProtocol, against the stand-in
    public class TalmeroPanelTests : IDisposable
    {
        const string PORT = "/dev/ttyUSB45";
        const byte ADR = 1;
        readonly TalmeroProtocol talmero = new TalmeroProtocol();
        readonly StandInPort device = new StandInPort(PORT, PROTOCOL.TALMERO, "talmero adr=1 name=SP01100");

        public TalmeroPanelTests()
        {
            // Routes the frames that talmero sends into ComManager.Instance.Write, which is where
            // the device receives them.
            talmero.SetComWriteHandler(ComManager.Instance.Write);
        }

        public void Dispose() => device.Dispose();

        MsgData Next() => device.Next();

        static int Wait(Func<int> read) => StandInPort.Wait(read);

        Parameter[] ReadAllProperties()
        {
            talmero.SendReadParaCount(PORT, ADR);
            int count = 0;
            Assert.Equal(MSG_RESULT.MSG_OK, Wait(() => talmero.ReadParaCount(PORT, ADR, out count, Next)));
            Parameter[] pars = new Parameter[count];
            // idx advances by the n entries each reply filled. For example, a count of 10 answered
            // with 4, 4 and 2 takes three requests. Asserting n > 0 keeps an empty reply from
            // looping forever.
            for (int idx = 0; idx < count;)
            {
                talmero.SendReadParaProperties(PORT, ADR, idx, 201);
                int n = 0;
                Assert.Equal(MSG_RESULT.MSG_OK, Wait(() => talmero.ReadParaProperties(PORT, ADR, idx, ref pars, out n, Next)));
                Assert.True(n > 0);
                idx += n;
            }
            return pars;
        }

        [Fact]
        public void PanelReadsDescriptionsAndCyclicValuesChange()
        {
            Parameter[] pars = ReadAllProperties();
            Parameter speed = Array.Find(pars, p => p.parData.Name == "Speed setpoint");
            Assert.Equal(DType.U32, speed.parData.DataType);
            Assert.Equal(3000u, speed.parData.MaxValueU32);
            Assert.Equal("rpm", speed.parData.Unit);
            Assert.Contains(pars, p => p.parData.DataType == DType.GroupHeadline && p.parData.Name == "Measurement");
            Assert.Equal(2u, Array.Find(pars, p => p.parData.Name == "Operating mode").parData.ValueEnum);

            int counter = Array.FindIndex(pars, p => p.parData.Name == "Counter");
            uint first = 0;
            // The cyclic update is read twice, with a 300 ms pause after the first read. The
            // Counter value from the second read must be higher than the one saved from the first.
            for (int i = 0; i < 2; i++)
            {
                talmero.SendReadCyclicParameterUpdate(PORT, ADR, 0, 0);
                Assert.Equal(MSG_RESULT.MSG_OK, Wait(() => talmero.ReadCyclicUpdatedParameters(PORT, ADR, ref pars, pars.Length, 0, out _, Next)));
                if (i == 0) { first = pars[counter].parData.ValueU32; Thread.Sleep(300); }
            }
            Assert.True(pars[counter].parData.ValueU32 > first);
        }

        [Fact]
        public void WrittenValueIsStoredAndEchoed()
        {
            Parameter[] pars = ReadAllProperties();
            int offset = Array.FindIndex(pars, p => p.parData.Name == "Offset");
            talmero.WriteParaValue_I32(PORT, ADR, false, offset, -77);
            byte[] data = null;
            // The write response hands back the stored value as raw bytes. Decoding these four
            // bytes as an Int32 gives -77.
            Assert.Equal(MSG_RESULT.MSG_OK, Wait(() => talmero.WriteParaValueResponse(PORT, ADR, out _, out _, out _, out data, out _, Next)));
            Assert.Equal(-77, BitConverter.ToInt32(data, 0));
            Assert.Equal(4, data.Length);                               // the echoed value only, nothing past the payload

            // A separate read request follows, so the check covers the stored value and not only
            // the echo.
            talmero.ReadParaValue(PORT, ADR, false, false, offset);
            Assert.Equal(MSG_RESULT.MSG_OK, Wait(() => talmero.ReadParaValue(PORT, ADR, out _, out _, out _, out data, out _, Next)));
            Assert.Equal(-77, BitConverter.ToInt32(data, 0));
        }

        [Fact]
        public void ImportSendsADecimalValueWithThePointTheProgramWrites()
        {
            Parameter[] pars = ReadAllProperties();
            Parameter gain = Array.Find(pars, p => p.parData.Name == "Gain");
            List<string> enums = new List<string>();
            // The dialog uses the same talmero, PORT and ADR. Its private WriteParameter is called
            // by reflection with the address as four hex digits, so 0x1A becomes "001A", and with
            // the text "2.5".
            using (Form_ParameterSetImport import = new Form_ParameterSetImport("SP01100", talmero, PORT, ADR, ref pars, ref enums, pars.Length))
            {
                object result = typeof(Form_ParameterSetImport).GetMethod("WriteParameter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(import, new object[] { gain.parData.ParAddr.ToString("X4"), "2.5" });
                ComManager.Instance.ReleasePort(PORT, (Action<string, MsgData>)Delegate.CreateDelegate(typeof(Action<string, MsgData>), import, "ParameterSetImportRxHandler"));
                Assert.Equal("OK", result);
            }
            MsgData reply = null;
            Wait(() => (reply = Next()) == null ? 0 : 1);               // the raw echo: a refused value's error frame would open a message box
            // The sent float begins at payload offset 4 and must be exactly 2.5f. This means the
            // text "2.5" was parsed with its point as the decimal separator.
            Assert.Equal(2.5f, BitConverter.ToSingle(reply.talmero.payload, 4));
        }
    }
}
