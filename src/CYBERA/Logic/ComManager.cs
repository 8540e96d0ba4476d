/*
 * Keeps one shared set of open serial ports, each bound to a single protocol. Callers open a port
 * with ConnectPort, queue outgoing frames with Write, and get decoded replies through the handler
 * callbacks they registered. Write only queues; the background thread started in the constructor
 * walks all ports every 10 ms and sends the next frame of a FREE port through PortWrite, then
 * keeps that port BUSY until a reply is decoded or the frame's timeout runs out. DataReceived
 * moves incoming bytes into the port's byte queue, lets that port's protocol decoder cut whole
 * messages from its front, frees the port and passes each message to every handler. The port
 * dictionary is shared by caller threads, the send thread and serial event threads, and it is
 * changed under txQueueLock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CYBERA
{
    /// <summary>
    /// One frame waiting to be sent; the constructor copies the first len bytes of buffer, so the
    /// caller can reuse its array once Write returns, and a len larger than buffer makes Array.Copy
    /// throw.
    /// </summary>
    public class TxQueueEntry
    {
        /// <summary>
        /// Milliseconds the port stays BUSY after this frame is sent, measured with the entry's
        /// Stopwatch; zero or less means no reply is awaited and the port stays FREE.
        /// </summary>
        public int timeout { get; set; }
        public int length { get; set; }
        public byte[] data { get; set; }
        public TxQueueEntry(byte[] buffer, int len, int time)
        {
            length = len;
            data = new byte[len];
            Array.Copy(buffer, data, len);
            timeout = time;
        }
    }

    /// <summary>
    /// Per-port state stored in ComManager's dictionary under the port name; the send thread,
    /// DataReceived and the connect/release methods all read and change it.
    /// </summary>
    public class ComPortEntry
    {
        public SerialPort serialPort;
        /// <summary>
        /// The baud rate as passed to ConnectPort, so it is 0 when a protocol default was used; the
        /// rate actually in effect is serialPort.BaudRate.
        /// </summary>
        public int baudrate;
        /// <summary>
        /// Fixed at connect time; it picks the decoder in DataReceived and decides which later
        /// ConnectPort requests may share the port.
        /// </summary>
        public PROTOCOL protocolBaseType;
        /// <summary>
        /// Starts equal to the base protocol and is overwritten by Write with PD16, PD16E or PD15E,
        /// so the PD16 decoder parses replies as the variant of the most recently queued request.
        /// </summary>
        public PROTOCOL protocolPD16Type;
        /// <summary>
        /// FREE lets the send thread transmit the next frame, BUSY means a reply is awaited, and
        /// BLOCKED (set by CloseAllPorts) stops any further sending.
        /// </summary>
        public PORT_STATE portState;
        /// <summary>
        /// Reply timeout copied from the last frame sent; TxQueueHandler compares it with
        /// timer.ElapsedMilliseconds.
        /// </summary>
        public int timeOut;
        public Stopwatch timer = new Stopwatch();
        public Queue<TxQueueEntry> txQueue;
        /// <summary>
        /// Received bytes not yet consumed by a decoder; PortWrite clears it before each
        /// transmission so old bytes are not read as part of the next reply.
        /// </summary>
        public Queue<byte> rxQueue;
        /// <summary>
        /// Callbacks that get every decoded message of this port; DataReceived stays subscribed
        /// only while this list has been non-empty, and the port is closed by ReleasePort when it
        /// empties.
        /// </summary>
        public List<Action<string, MsgData>> rxHandlers;
        public MsgData rxMsgData;
    }

    public class ComManager
    {
        /// <summary>
        /// Port name to entry; the send thread enumerates it under txQueueLock, so adding or
        /// removing entries is done under the same lock.
        /// </summary>
        private Dictionary<string, ComPortEntry> comPortDict = null;
        /// <summary>
        /// Ports that failed to open with UnauthorizedAccessException; GetBlockedPorts hands them
        /// out once and clears the list.
        /// </summary>
        private List<string> blockedPorts = new List<string>();
        private TalmeroProtocol TalmeroIfc;
        private PD16Protocol PD16Ifc;
        private PD32Protocol PD32Ifc;
        private RawProtocol RawIfc;
        /// <summary>
        /// Used only to log TX and RX frames when logging is on.
        /// </summary>
        private MsgData msgData = new MsgData();
        private Thread txThread;

        /// <summary>
        /// Serializes PortWrite calls, including direct calls that bypass the queue; txQueueLock
        /// instead guards the dictionary and the queues.
        /// </summary>
        private readonly object locker = new object();
        private readonly object txQueueLock = new object();
        private bool writeBusy;

        private bool logCom;
        /// <summary>
        /// RX frames from this port are not logged even when logCom is set.
        /// </summary>
        private string suppressPort;
        /// <summary>
        /// Longest frame sent and longest Talmero receive buffer decoded since the last
        /// ClearMaxTxRxLen.
        /// </summary>
        private int maxTxLength;
        private int maxRxLength;

        private static ComManager instance;
        /// <summary>
        /// Created on first access, which also starts the send thread.
        /// </summary>
        public static ComManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ComManager();
                }
                return instance;
            }
        }

        private ComManager()
        {
            comPortDict = new Dictionary<string, ComPortEntry>();
            // Background thread, so its endless loop does not keep the process alive at exit.
            txThread = new Thread(TxQueueHandler)
            {
                Name = "TxQueue",
                IsBackground = true,
            };
            txThread.Start();

            TalmeroIfc = new TalmeroProtocol();
            PD16Ifc = new PD16Protocol();
            PD32Ifc = new PD32Protocol();
            RawIfc = new RawProtocol();
            writeBusy = false;
            logCom = false;
        }

        /// <summary>
        /// Turns frame logging on or off and names the port whose received frames are left out of
        /// the log.
        /// </summary>
        public void LogCom(bool log, string suppress)
        {
            logCom = log;
            suppressPort = suppress;
        }

        /// <summary>
        /// Returns the names the operating system reports right now, so a port unplugged later
        /// still appears in comPortDict until it is released.
        /// </summary>
        public List<string> GetPortList()
        {
            string[] portNames = SerialPort.GetPortNames();
            return portNames.ToList();
        }

        /// <summary>
        /// Returns true when the port ends up open for a compatible protocol. If the port is
        /// already open and the request fits, only the handler is added. If it does not fit and the
        /// one handler on that port is this same receiveHandler, the old port is closed and
        /// reopened with the new settings; otherwise a warning box is shown and false is returned.
        /// baudrate 0 picks the protocol default.
        /// </summary>
        public bool ConnectPort(string portName, PROTOCOL protocol, Action<string, MsgData> receiveHandler = null, int baudrate=0)
        {
            bool port_open = false;

            if (String.IsNullOrWhiteSpace(portName))
            {
                return false;
            }

            List<string> comPorts = GetPortList();
            // A name not currently reported by the system is refused before anything is opened.
            if (!comPorts.Contains(portName))
            {
                return false;
            }

            if (comPortDict.ContainsKey(portName))
            {
                // PD16, PD16E and PD15E requests may share a PD16 port, because the variant is
                // chosen per Write and not per connection.
                switch (comPortDict[portName].protocolBaseType)   // dfferent handling depending on
                {                                       // existing port open
                    case PROTOCOL.TALMERO:
                        if (protocol == PROTOCOL.TALMERO)
                        {
                            port_open = true;                                 // all open connections ok
                        }
                        break;

                    case PROTOCOL.PD16:
                        if ((protocol == PROTOCOL.PD16) ||                    // all open connections ok
                            (protocol == PROTOCOL.PD16E) ||
                            (protocol == PROTOCOL.PD15E))
                        {
                            port_open = true;
                        }
                        break;

                    case PROTOCOL.PD32:
                        if (protocol == PROTOCOL.PD32)      // only pd32 connections ok
                        {
                            port_open = true;
                        }
                        break;

                    case PROTOCOL.RAW:
                        // A baudrate of 0 stands for the 9600 default, so a RAW port opened at
                        // 9600 accepts a RAW request with 0 or 9600 but refuses one with 115200.
                        if ((protocol == PROTOCOL.RAW) && (((baudrate == 0) ? 9600 : baudrate) == comPortDict[portName].serialPort.BaudRate))      // only raw protocol conections ok with same baudrate
                        {
                            port_open = true;
                        }
                        break;
                }

                if (port_open == true)  // port already open with new request - maybe additional Action handler
                {
                    // Delegate equality compares target and method, so the same handler registered
                    // twice is kept only once and the call still returns true.
                    if ((receiveHandler != null) && (!comPortDict[portName].rxHandlers.Contains(receiveHandler)))
                    {
                        Serilog.Log.Debug("ComMgr: " + portName + ":add Handler " + receiveHandler.Method.Name);
                        // A port opened without any handler has no DataReceived subscription yet,
                        // so the first handler added also subscribes it.
                        if (comPortDict[portName].rxHandlers.Count == 0)
                        {
                            comPortDict[portName].serialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceived);             // data received handler
                        }
                        comPortDict[portName].rxHandlers.Add(receiveHandler);
                    }
                    return true;    // port open with expected properties -> done
                }
                // Reopen case: the caller is the port's sole user, so the old port is closed and
                // removed and the code falls through to open it anew; for example RAW at 9600 with
                // handler H, then RAW at 115200 with H, reopens at 115200.
                if ((comPortDict[portName].rxHandlers.Count == 1) && (comPortDict[portName].rxHandlers.Contains(receiveHandler)))      // only one handler to be removed ?
                {
                    lock (txQueueLock)
                    {
                        comPortDict[portName].serialPort.Close();
                        comPortDict[portName].serialPort.Dispose();                             // just remove this connection
                        comPortDict.Remove(portName);
                    }
                }
                else
                {
                    TalmeroMessageBox.Show(String.Format("Com-Port {0} settings don't match ({1})", portName, protocol), "Com Port", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            // All protocols use 8 data bits, no parity and one stop bit; PD32 always runs at
            // 115200 and ignores the baudrate argument.
            SerialPort newPort = new SerialPort(portName);                          // open new connection
            switch (protocol)
            {
                case PROTOCOL.TALMERO:
                    if (baudrate == 0)
                    {
                        newPort.BaudRate = 250000;
                    }
                    else
                    {
                        newPort.BaudRate = baudrate;
                    }
                    newPort.Parity = Parity.None;
                    newPort.DataBits = 8;
                    newPort.StopBits = StopBits.One;
                    break;

                case PROTOCOL.PD16:
                    if (baudrate == 0)
                    {
                        newPort.BaudRate = 9600;
                    }
                    else
                    {
                        newPort.BaudRate = baudrate;
                    }
                    newPort.Parity = Parity.None;
                    newPort.DataBits = 8;
                    newPort.StopBits = StopBits.One;
                    break;

                case PROTOCOL.PD32:
                    newPort.BaudRate = 115200;
                    newPort.Parity = Parity.None;
                    newPort.DataBits = 8;
                    newPort.StopBits = StopBits.One;
                    break;

                case PROTOCOL.RAW:
                    if (baudrate == 0)
                    {
                        newPort.BaudRate = 9600;
                    }
                    else
                    {
                        newPort.BaudRate = baudrate;
                    }
                    newPort.Parity = Parity.None;                    
                    newPort.DataBits = 8;
                    newPort.StopBits = StopBits.One;
                    break;

                // PD16E and PD15E land here as well, so they can only join a port already opened
                // as PD16, never open one.
                default:
                    TalmeroMessageBox.Show(String.Format("Unknown protocol {0}", protocol), "Com Port", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
            }

            try
            {
                newPort.Open();
                Serilog.Log.Debug("ComMgr: " + portName + ":open with " + protocol.ToString());
                if (newPort.IsOpen)
                {
                    ComPortEntry e = new ComPortEntry();
                    e.serialPort = newPort;
                    // Stores the requested rate, 0 when the default applied, which is what
                    // GetBaudrate later returns.
                    e.baudrate = baudrate;
                    e.protocolBaseType = protocol;
                    e.protocolPD16Type = protocol;
                    e.txQueue = new Queue<TxQueueEntry>();
                    e.rxQueue = new Queue<byte>();
                    e.portState = PORT_STATE.FREE;
                    e.rxMsgData = new MsgData();
                    e.rxHandlers = new List<Action<string, MsgData>>();
                    if (receiveHandler != null)
                    {
                        Serilog.Log.Debug("ComMgr: " + portName + ":add Handler on new " + receiveHandler.Method.Name);
                        e.rxHandlers.Add(receiveHandler);
                        // Without a handler no DataReceived subscription is made, so replies on
                        // such a port are never decoded.
                        e.serialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceived);             // data received handler
                    }
                    // Added under txQueueLock so the send thread never sees the dictionary change
                    // during its walk.
                    lock (txQueueLock)
                    {
                        comPortDict.Add(portName, e);
                    }
                    if (receiveHandler != null && Type.GetType("Mono.Runtime") != null)   // Mono never raises DataReceived: poll the port while it is ours
                    {
                        // The poll loop runs only while the dictionary still maps this name to
                        // this very entry, so releasing or reopening the port ends it; it passes a
                        // null event argument, which DataReceived never reads, ignores read errors
                        // and checks every 2 ms.
                        new Thread(() => { while (comPortDict.TryGetValue(portName, out ComPortEntry c) && c == e) { try { if (newPort.IsOpen && newPort.BytesToRead > 0) DataReceived(newPort, null); } catch { } Thread.Sleep(2); } }) { IsBackground = true, Name = "RxPoll " + portName }.Start();
                    }
                    port_open = true;
                }
                else    // port not open (locked by someone else ?)
                {
                    // IsOpen false after a successful Open leaves port_open false, so the caller
                    // gets false and nothing is stored.
                    newPort.Close();
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                Serilog.Log.Error("ComMgr: ConnectPort:" + portName + ":" + ex.Message);
                // Recorded so the UI can learn through GetBlockedPorts that another program holds
                // the port.
                blockedPorts.Add(portName);
            }
            catch (Exception e)
            {
                Serilog.Log.Error("ComMgr: ConnectPort:" + portName + ":" + e.Message);
            }
            // Any exception during opening only logs, so callers see just false.
            return port_open;
        }

        public void ClearMaxTxRxLen()
        {
            // Resets both maxima so GetMaxTxRxLen measures from now on.
            maxTxLength = maxRxLength = 0;
        }

        public void GetMaxTxRxLen(out int tx, out int rx)
        {
            tx = maxTxLength;
            rx = maxRxLength;
        }

        /// <summary>
        /// Each port is first marked BLOCKED so the send thread skips it, then closed on a helper
        /// thread that is joined at once, the same pattern as ClosePort; the whole walk holds
        /// txQueueLock, so DataReceived and Write wait until the dictionary is empty.
        /// </summary>
        public void CloseAllPorts()
        {
            Serilog.Log.Debug("ComMgr::CloseAllPorts");
            lock (txQueueLock)
            {
            foreach (KeyValuePair<string, ComPortEntry> kvp in comPortDict)
            {
                // mask port status to prevent re-/reading until port closed
                kvp.Value.portState = PORT_STATE.BLOCKED;
                if (kvp.Value.serialPort.IsOpen)
                {
                    Thread processThread = new Thread(() =>
                    {
                        kvp.Value.serialPort.Close();
                    });
                    processThread.Start();
                    processThread.Join();
                }
            }
            comPortDict.Clear();
            }
        }

        /// <summary>
        /// Unlike ReleasePort, drops every handler and closes the port whatever other users have
        /// registered.
        /// </summary>
        public void ClosePort(string portName)
        {
            Serilog.Log.Debug("ComMgr:" + portName + ":ClosePort");
            if (!comPortDict.ContainsKey(portName))
            {
                return;
            }
            lock (txQueueLock)
            {
                comPortDict[portName].rxHandlers.Clear();
                // Unsubscribing with a new delegate works because it equals the one added: same
                // target, same method.
                comPortDict[portName].serialPort.DataReceived -= new SerialDataReceivedEventHandler(DataReceived);
                if (comPortDict[portName].serialPort.IsOpen)
                {
                    try
                    {
                        // close port in separate thread, to work around .net framework freeze
                        Thread processThread = new Thread(() =>
                        {
                            comPortDict[portName].serialPort.Close();
                        });
                        processThread.Start();
                        processThread.Join();
                    }
                    catch     // device may be busy with a close command
                    {
                        Serilog.Log.Debug("ComMgr:Remove: Unable to close COM port: " + portName);
                    }
                }
                // The entry is removed even when closing failed, so a later ConnectPort opens a
                // fresh SerialPort object.
                comPortDict.Remove(portName);
            }
        }

        /// <summary>
        /// Removes one handler and closes the port only when none remain; with a null handler
        /// nothing is removed, so the port closes only if it already had no handlers, for example
        /// one opened without a callback.
        /// </summary>
        public void ReleasePort(string portName, Action<string, MsgData> receiveHandler = null)
        {
            Serilog.Log.Debug("ComMgr:" + portName + ":Release");
            if (portName == null)
            {
                return;
            }
            if (!comPortDict.ContainsKey(portName))
            {
                return;
            }
            lock (txQueueLock)
            {
                if ((receiveHandler != null) && (comPortDict[portName].rxHandlers.Contains(receiveHandler)))
                {
                    comPortDict[portName].rxHandlers.Remove(receiveHandler);
                }
                if (comPortDict[portName].rxHandlers.Count == 0)    // only if no more handlers defined
                {
                    comPortDict[portName].serialPort.DataReceived -= new SerialDataReceivedEventHandler(DataReceived);
                    if (comPortDict[portName].serialPort.IsOpen)
                    {
                        try
                        {
                            Serilog.Log.Debug("ComMgr: " + portName + ":Close");
                            // close port in separate thread, to work around .net framework freeze
                            Thread processThread = new Thread(() =>
                            {
                                comPortDict[portName].serialPort.Close();
                            });
                            processThread.Start();
                            processThread.Join();
                        }
                        catch     // device may be busy with a close command
                        {
                            Serilog.Log.Debug("ComMgr:Remove: Unable to close COM port: " + portName);
                        }
                    }
                    comPortDict.Remove(portName);
                }
            }
        }

        public bool IsPortFree(string portName)
        {
            bool ret = false;
            // An unknown port reports false, the same as a busy one.
            if (comPortDict.ContainsKey(portName))
            {
                if (comPortDict[portName].portState == PORT_STATE.FREE)
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// True only when nothing is queued and no reply is awaited, so polling it tells a caller
        /// that all its frames went out and were answered or timed out.
        /// </summary>
        public bool IsTxQueueEmpty(string portName)
        {
            bool ret = false;
            if (comPortDict.ContainsKey(portName))
            {
                if (comPortDict[portName].txQueue.Count() == 0)
                {
                    if (comPortDict[portName].portState == PORT_STATE.FREE)
                    {
                        ret = true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Hands out a copy and clears the list, so each blocked port is reported once per failed
        /// open.
        /// </summary>
        public List<string> GetBlockedPorts()
        {
            List<string> tmpList = new List<string>();
            foreach (string s in blockedPorts)
            {
                tmpList.Add(s);
            }
            blockedPorts.Clear();
            return tmpList;
        }

        /// <summary>
        /// Returns the requested rate, which is 0 when the protocol default is in use, and 0 for an
        /// unknown port.
        /// </summary>
        public int GetBaudrate(string portName)
        {
            if (comPortDict.ContainsKey(portName))
            {
                return comPortDict[portName].baudrate;
            }
            return 0;
        }

        /// <summary>
        /// Only queues the frame; an unknown port or a length of 0 or less is ignored without
        /// notice, and frames on one port leave in the order they were queued.
        /// </summary>
        public void Write(string portName, byte[] buffer, int length, int timeout, PROTOCOL protocol = PROTOCOL.UNDEFINED)
        {
            if (!comPortDict.ContainsKey(portName))
            {
                return;
            }
            lock (txQueueLock)
            {
                // The variant is stored when the frame is queued, not when it is sent, and stays
                // in effect until the next PD16-family Write.
                if ((protocol == PROTOCOL.PD16) ||
                    (protocol == PROTOCOL.PD16E)||
                    (protocol == PROTOCOL.PD15E))
                {
                    // set protocol type to be  used for response messages
                    comPortDict[portName].protocolPD16Type = protocol;
                }
                // An exception from copying the frame, such as length greater than buffer.Length,
                // drops the frame silently.
                try
                {
                    if (length > 0)
                    {
                        TxQueueEntry e = new TxQueueEntry(buffer, length, timeout);
                        comPortDict[portName].txQueue.Enqueue(e);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Endless loop on the send thread; each pass holds txQueueLock for the whole walk, so
        /// every port sends at most one frame per pass, about every 10 ms. Example: a frame with
        /// timeout 100 sets BUSY; if no reply is decoded, the first pass after more than 100 ms
        /// sets FREE and the next frame goes out.
        /// </summary>
        public void TxQueueHandler()
        {
            Serilog.Log.Debug(String.Format("start {0}: ID {1}", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId));

            while (true)
            {
                Thread.Sleep(10);
                lock (txQueueLock)
                {
                    foreach (KeyValuePair<string, ComPortEntry> kvp in comPortDict)
                    {
                        switch (kvp.Value.portState)
                        {
                            case PORT_STATE.FREE:
                                if (kvp.Value.txQueue.Count > 0)
                                {
                                    TxQueueEntry txEntry = kvp.Value.txQueue.Dequeue();
                                    // PortWrite is called while txQueueLock is held and then takes
                                    // locker, so a send cannot overlap with DataReceived, which
                                    // also needs txQueueLock.
                                    PortWrite(kvp.Key, txEntry.data, txEntry.length);
                                    // Only frames leaving through the queue are counted; direct
                                    // PortWrite calls do not update the maximum.
                                    if (maxTxLength < txEntry.length)
                                    {
                                        maxTxLength = txEntry.length;
                                    }
                                    // No reply expected: the port stays FREE and the next queued
                                    // frame can go out on the next pass.
                                    if (txEntry.timeout <= 0)
                                    {
                                        kvp.Value.portState = PORT_STATE.FREE;
                                    }
                                    else
                                    {
                                        kvp.Value.portState = PORT_STATE.BUSY;
                                        kvp.Value.timeOut = txEntry.timeout;
                                        kvp.Value.timer.Restart();
                                    }
                                }
                                break;

                            case PORT_STATE.BUSY:
                                // A BUSY port whose Stopwatch is not running can never time out by
                                // itself, so it is freed at once.
                                if (kvp.Value.timer.IsRunning)
                                {
                                    if (kvp.Value.timer.ElapsedMilliseconds > kvp.Value.timeOut)
                                    {
                                        Serilog.Log.Debug(String.Format("ComMgr: {0} ReplyTimeout {1} > {2}", kvp.Key, kvp.Value.timer.ElapsedMilliseconds, kvp.Value.timeOut));
                                        kvp.Value.portState = PORT_STATE.FREE;
                                    }
                                }
                                else
                                {
                                    Serilog.Log.Debug("ComMgr: " + kvp.Key + " ReplyTimeout (no Timer)");
                                    kvp.Value.portState = PORT_STATE.FREE;
                                }
                                break;

                                // A BLOCKED port is skipped; it stays so until it is removed from
                                // the dictionary.
                                case PORT_STATE.BLOCKED:
                                    break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends synchronously under locker; the port must be in comPortDict, since the indexer
        /// throws for an unknown name. A closed port is opened again first, and open or write
        /// errors are only logged, so a failed send still leaves the port BUSY until its timeout.
        /// </summary>
        public void PortWrite(string portName, byte[] buffer, int length)
        {
            lock (locker)           // for multiple thread sync --> execute transmission syncronously
            {
                writeBusy = true;
                // Clearing before sending makes the decoder see only bytes that arrive after this
                // request.
                comPortDict[portName].rxQueue.Clear();      // clear receive queue before each transmission
                if (!comPortDict[portName].serialPort.IsOpen)
                {
                    try
                    {
                        comPortDict[portName].serialPort.Open();
                    }
                    catch (Exception e)
                    {
                        Serilog.Log.Error("ComMgr: Open:" + portName + ":" + e.Message);
                    }
                }
                if (comPortDict[portName].serialPort.IsOpen)
                {
                    try
                    {
                        if (logCom)
                        {
                            msgData.LogDataFrame(portName + ":TX", buffer, length, comPortDict[portName].protocolBaseType);
                        }
                        comPortDict[portName].serialPort.Write(buffer, 0, length);
                    }
                    catch (Exception e)
                    {
                        Serilog.Log.Error("ComMgr: Write:" + portName + ":" + e.Message);
                    }
                }
                writeBusy = false;
            }
        }

        // FIFO queued data receiver on COM port, decoding received messages
        // ----------------------------------------
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        private void DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the serial event thread or the poll thread; the Synchronized attribute lets
            // only one call run at a time on this instance. After each decoder call, msgLength
            // bytes are removed from the front of the queue whether or not decoding succeeded, and
            // the loop repeats while messages keep decoding, so one burst holding two replies
            // gives two handler rounds.
            bool decoderSuccessful = false;
            int msgLength = 0;

            // Only the sender is read, which is why the poll thread can pass null event arguments.
            SerialPort sp = sender as SerialPort;       // get serial port
            string portName = sp.PortName;

            lock (txQueueLock)
            {
                // Bytes on a port that is no longer in the dictionary are left unread.
                if (comPortDict.ContainsKey(portName))  // port opened with data-received handler
                {
                    // clear rx queue
                    while (sp.BytesToRead > 0)
                    {
                        comPortDict[portName].rxQueue.Enqueue((byte)sp.ReadByte());
                    }

                    // process rx queue contents - might contain multiple responses
                    do
                    {
                        decoderSuccessful = false;

                        // message decoding
                        //--------------------------
                        MsgData decodedData = new MsgData();
                        // The decoder sees a snapshot of the whole queue each round, so a partial
                        // message stays queued until more bytes arrive.
                        byte[] rxmsg = comPortDict[portName].rxQueue.ToArray();
                        if (rxmsg.Length != 0)   // any data received ?
                        {
                            PROTOCOL prot = comPortDict[portName].protocolBaseType;
                            switch (prot)
                            {
                                case PROTOCOL.TALMERO:
                                    decoderSuccessful = TalmeroIfc.RxDecode(rxmsg, ref decodedData, ref msgLength);
                                    if (decoderSuccessful)
                                    {
                                        // Only Talmero updates the maximum, and it records the
                                        // whole buffer length, which may hold more than one
                                        // message.
                                        if (maxRxLength < rxmsg.Length)
                                        {
                                            maxRxLength = rxmsg.Length;
                                        }
                                    }
                                    break;

                                case PROTOCOL.PD16:
                                    // The PD16 decoder also gets the variant of the last request
                                    // queued by Write.
                                    decoderSuccessful = PD16Ifc.RxDecode(rxmsg, ref decodedData, ref msgLength, comPortDict[portName].protocolPD16Type);
                                    break;

                                case PROTOCOL.PD32:
                                    decoderSuccessful = PD32Ifc.RxDecode(rxmsg, ref decodedData, ref msgLength);
                                    break;

                                case PROTOCOL.RAW:
                                    decoderSuccessful = RawIfc.RxDecode(rxmsg, ref decodedData, ref msgLength);
                                    break;
                            }

                            // clear rxQueue
                            for (int i = 0; i < msgLength; i++)
                            {
                                comPortDict[portName].rxQueue.Dequeue();
                            }

                            if (decoderSuccessful)
                            {
                                if (logCom)
                                {
                                    // do not log requests to "suppressed" port (typically special Laser log port
                                    // to keep strict request/response message order like in protocol definition
                                    if (!portName.Equals(suppressPort))
                                    {
                                        msgData.LogDataFrame(sp.PortName + ":RX", rxmsg, rxmsg.Length, comPortDict[portName].protocolBaseType);
                                    }
                                }

                                // A decoded reply frees the port before its timeout, so the send
                                // thread can send the next frame on its next pass.
                                comPortDict[portName].portState = PORT_STATE.FREE;

                                // Handlers run concurrently and share the same decodedData object;
                                // the next message is decoded only after all of them have
                                // returned, while txQueueLock is still held.
                                Parallel.ForEach(comPortDict[portName].rxHandlers, action =>
                                {
                                    action?.Invoke(portName, decodedData);    // protocol response handling functions 
                                });         // parallel.foreach
                            }
                        }
                    }
                    while (decoderSuccessful == true);      // process all received data
                }
            }
        }
    }
}
