using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using Xunit;

namespace CYBERA.Tests
{
    // a stand-in device on a pty, connected through ComManager the way the device windows connect
    sealed class StandInPort : IDisposable
    {
        public readonly string Port;
        readonly ConcurrentQueue<MsgData> rx = new ConcurrentQueue<MsgData>();

        public StandInPort(string port, PROTOCOL protocol, string device)
        {
            Port = port;
            DetectionTests.StandIn("start " + port + " " + device);
            // Receive is the same delegate that Dispose passes to ReleasePort.
            Assert.True(ComManager.Instance.ConnectPort(port, protocol, Receive));
        }

        void Receive(string port, MsgData msg) => rx.Enqueue(msg);

        public MsgData Next() => rx.TryDequeue(out MsgData m) ? m : null;

        public MsgData Next(string port) => Next();

        // polls a receive call while it has nothing yet (0), as the windows' state machines do, for 2 s at most
        public static int Wait(Func<int> read)
        {
            Stopwatch t = Stopwatch.StartNew();
            int r;
            // Returns the last result, so a timeout gives 0.
            while ((r = read()) == 0 && t.ElapsedMilliseconds < 2000)
                Thread.Sleep(5);
            return r;
        }

        public void Dispose()
        {
            ComManager.Instance.ReleasePort(Port, Receive);
            DetectionTests.StandIn("stop " + Port);
        }
    }
}
