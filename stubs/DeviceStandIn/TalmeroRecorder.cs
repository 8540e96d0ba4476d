// DEVICE STAND-IN: the data recorder of the TALMERO stand-in device (frames 0x40 configuration, 0x41 samples).
// It samples the configured parameters' signals at the configured rate and marks the trigger sample and those after
// it (the program takes the first of the marked samples at a shot's end as its trigger). In SINGLE mode it stops after
// the post-trigger samples, in NORMAL mode re-arms. While armed it holds only the last pre-trigger samples and sends
// nothing; a trigger sends those, the trigger sample and the samples after it (pre + post in all).
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYBERA.StandIn
{
    public class TalmeroRecorder
    {
        const int CHANNELS = 8, MAX_ROWS = 40, BUFFER = 1000;
        readonly List<TalmeroParameter> table;
        readonly DateTime start;
        DATA_REC_MODE mode = DATA_REC_MODE.STOP;
        TRIGGER_STATE trigger = TRIGGER_STATE.TRG_STATE_AUTO;
        ushort rate = 10;
        ushort[] slots = new ushort[CHANNELS];          // parameter index per channel, 0: none
        ushort triggerIndex, pre, post, afterTrigger;
        readonly Queue<byte[]> held = new Queue<byte[]>(), pending = new Queue<byte[]>();
        bool finished;                                  // SINGLE: the recording is complete, stop once it is sent
        short edge;
        float level;
        double nextSample, lastTriggerValue = double.NaN;

        public TalmeroRecorder(List<TalmeroParameter> table, DateTime start)
        {
            this.table = table;
            this.start = start;
        }

        // 0x40: [mode, u16 rate, 8 x u16 parameter index, u16 trigger index, i16 edge, u16 pre, u16 post, u16 fill, float level]
        public byte[] Configure(byte[] p)
        {
            mode = (DATA_REC_MODE)p[0];
            rate = Math.Max((ushort)1, BitConverter.ToUInt16(p, 1));
            for (int i = 0; i < CHANNELS; i++)
                slots[i] = BitConverter.ToUInt16(p, 3 + 2 * i);
            triggerIndex = BitConverter.ToUInt16(p, 19);
            edge = BitConverter.ToInt16(p, 21);
            pre = BitConverter.ToUInt16(p, 23);
            post = BitConverter.ToUInt16(p, 25);
            level = BitConverter.ToSingle(p, 29);
            trigger = mode == DATA_REC_MODE.NORMAL || mode == DATA_REC_MODE.SINGLE ? TRIGGER_STATE.TRG_STATE_ARMED : TRIGGER_STATE.TRG_STATE_AUTO;
            nextSample = Now;
            lastTriggerValue = double.NaN;
            held.Clear();
            pending.Clear();
            finished = false;
            Program.Log(string.Format("recorder {0}, {1} ms, channels {2}, trigger {3} {4} {5}, pre {6} post {7}", mode, rate, string.Join(",", slots), triggerIndex, edge, level, pre, post));
            return new byte[] { (byte)mode }.Concat(BitConverter.GetBytes((ushort)BUFFER)).ToArray();
        }

        double Now => (DateTime.Now - start).TotalMilliseconds;

        // 0x41: [mode, trigger state, 0, u16 channels, u16 free, u16 sample count, u32 type nibbles], rows {u32 ms | trigger bit, values}
        public byte[] Samples()
        {
            List<int> used = Enumerable.Range(0, CHANNELS).Where(i => slots[i] != 0 && slots[i] < table.Count).ToList();
            uint types = 0;
            foreach (int i in used)
                types |= (uint)table[slots[i]].type << (4 * i);
            for (; mode != DATA_REC_MODE.STOP && !finished && nextSample <= Now; nextSample += rate)
            {
                bool triggered = Trigger(nextSample);
                List<byte> row = new List<byte>(BitConverter.GetBytes((uint)nextSample | (triggered || trigger == TRIGGER_STATE.TRG_STATE_TRIGGERED ? 0x80000000u : 0)));
                foreach (int i in used)
                    row.AddRange(Value(table[slots[i]], nextSample));
                if (trigger == TRIGGER_STATE.TRG_STATE_ARMED)
                {
                    held.Enqueue(row.ToArray());        // armed: only the last pre-trigger samples are kept
                    if (held.Count > pre)
                        held.Dequeue();
                    continue;
                }
                while (held.Count > 0)
                    pending.Enqueue(held.Dequeue());
                pending.Enqueue(row.ToArray());
                if (trigger == TRIGGER_STATE.TRG_STATE_TRIGGERED && ++afterTrigger >= post)
                {
                    if (mode == DATA_REC_MODE.SINGLE)
                        finished = true;                // one recording, then the device stops
                    else
                        trigger = TRIGGER_STATE.TRG_STATE_ARMED;
                }
            }
            List<byte> rows = new List<byte>();
            int n = 0;
            for (; n < MAX_ROWS && pending.Count > 0; n++)
                rows.AddRange(pending.Dequeue());
            if (finished && pending.Count == 0)
            {
                mode = DATA_REC_MODE.STOP;
                trigger = TRIGGER_STATE.TRG_STATE_STOP;
                finished = false;
            }
            return new byte[] { (byte)mode, (byte)trigger, 0 }.Concat(BitConverter.GetBytes((ushort)used.Count))
                .Concat(BitConverter.GetBytes((ushort)(BUFFER - n))).Concat(BitConverter.GetBytes((ushort)n)).Concat(BitConverter.GetBytes(types))
                .Concat(rows).ToArray();
        }

        // the trigger channel crossing the level in the edge's direction
        bool Trigger(double ms)
        {
            if (triggerIndex == 0 || triggerIndex >= table.Count)
                return false;
            double v = table[triggerIndex].signal?.Invoke(ms / 1000) ?? table[triggerIndex].value;
            bool crossed = !double.IsNaN(lastTriggerValue) && (edge >= 0 ? lastTriggerValue < level && v >= level : lastTriggerValue > level && v <= level);
            lastTriggerValue = v;
            if (!crossed || trigger == TRIGGER_STATE.TRG_STATE_TRIGGERED || (trigger == TRIGGER_STATE.TRG_STATE_ARMED && held.Count < pre))      // armed: once the pre-trigger samples are held
                return false;
            if (trigger == TRIGGER_STATE.TRG_STATE_ARMED)
            {
                trigger = TRIGGER_STATE.TRG_STATE_TRIGGERED;
                afterTrigger = 0;
            }
            return true;
        }

        static byte[] Value(TalmeroParameter p, double ms)
        {
            double v = p.signal?.Invoke(ms / 1000) ?? p.value;
            return p.type == DType.F32 ? BitConverter.GetBytes((float)v) : BitConverter.GetBytes((uint)(long)v);
        }
    }
}
