// DEVICE STAND-IN: the data recorder of the TALMERO stand-in device (frames 0x40 configuration, 0x41 samples).
// It samples the configured parameters' signals at the configured rate, marks the trigger sample, and in SINGLE
// mode stops after the post-trigger samples, in NORMAL mode re-arms.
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
        ushort triggerIndex, post, afterTrigger;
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
            post = BitConverter.ToUInt16(p, 25);
            level = BitConverter.ToSingle(p, 29);
            trigger = mode == DATA_REC_MODE.NORMAL || mode == DATA_REC_MODE.SINGLE ? TRIGGER_STATE.TRG_STATE_ARMED : TRIGGER_STATE.TRG_STATE_AUTO;
            nextSample = Now;
            lastTriggerValue = double.NaN;
            Program.Log(string.Format("recorder {0}, {1} ms, channels {2}, trigger {3} {4} {5}", mode, rate, string.Join(",", slots), triggerIndex, edge, level));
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
            List<byte> rows = new List<byte>();
            int n = 0;
            for (; mode != DATA_REC_MODE.STOP && n < MAX_ROWS && nextSample <= Now; n++, nextSample += rate)
            {
                bool triggered = Trigger(nextSample);
                rows.AddRange(BitConverter.GetBytes((uint)nextSample | (triggered ? 0x80000000u : 0)));
                foreach (int i in used)
                    rows.AddRange(Value(table[slots[i]], nextSample));
                if (trigger == TRIGGER_STATE.TRG_STATE_TRIGGERED && ++afterTrigger >= post)
                {
                    if (mode == DATA_REC_MODE.SINGLE)
                    {
                        mode = DATA_REC_MODE.STOP;      // one recording, then the device stops
                        trigger = TRIGGER_STATE.TRG_STATE_STOP;
                        n++;
                        break;
                    }
                    trigger = TRIGGER_STATE.TRG_STATE_ARMED;
                }
            }
            // the program's parser counts each value of a row as a sample too
            ushort count = (ushort)(n * (used.Count + 1));
            return new byte[] { (byte)mode, (byte)trigger, 0 }.Concat(BitConverter.GetBytes((ushort)used.Count))
                .Concat(BitConverter.GetBytes((ushort)(BUFFER - n))).Concat(BitConverter.GetBytes(count)).Concat(BitConverter.GetBytes(types))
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
            if (!crossed || trigger == TRIGGER_STATE.TRG_STATE_TRIGGERED)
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
