/*
 * Checks that the data recorder window turns a 0x41 sample frame into recorded rows. The test
 * builds the window without its constructor, gives it the two fields the parse works on, hands a
 * hand-made frame to the private parse method and then reads back the list of rows.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;

namespace CYBERA.Tests
{
    // the data recorder's reading of the device's sample frames (0x41)
    public class DataRecTests
    {
        [Fact]
        public void RecorderRowsAreParsedByChannelTypeWithTimeAndTriggerBit()
        {
            // the window without its constructor, so that no com or data thread is started
            Form_DataRec rec = (Form_DataRec)FormatterServices.GetUninitializedObject(typeof(Form_DataRec));
            // The form's constructor never ran, so its finalizer is suppressed to keep it from
            // running against zeroed fields.
            GC.SuppressFinalize(rec);
            typeof(Form_DataRec).GetField("sharedData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(rec, new SharedData());
            typeof(Form_DataRec).GetField("recordData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(rec, new List<RecDataSample>());
            // channels in slots 0 (I32) and 2 (F32), two rows (samples)
            List<byte> p = new List<byte> { (byte)DATA_REC_MODE.AUTO, 0, 0 };
            p.AddRange(BitConverter.GetBytes((ushort)2));
            p.AddRange(BitConverter.GetBytes((ushort)990));
            p.AddRange(BitConverter.GetBytes((ushort)2));
            // Type nibbles take four bits per slot, so slot 2's F32 is shifted by 8, and the
            // nibbles of slots 1 and 3 to 7 stay zero.
            p.AddRange(BitConverter.GetBytes((uint)DType.I32 | (uint)DType.F32 << 8));
            p.AddRange(BitConverter.GetBytes(10u));
            p.AddRange(BitConverter.GetBytes(-5));
            p.AddRange(BitConverter.GetBytes(1.5f));
            // The second row's time has its top bit set, which the parse has to split into time 20
            // and the trigger flag.
            p.AddRange(BitConverter.GetBytes(20u | 0x80000000u));
            p.AddRange(BitConverter.GetBytes(7));
            p.AddRange(BitConverter.GetBytes(2.5f));
            typeof(Form_DataRec).GetMethod("ParseRecorderData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rec, new object[] { p.ToArray(), p.Count });

            var rows = (List<RecDataSample>)typeof(Form_DataRec).GetField("recordData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rec);
            Assert.Equal(2, rows.Count);
            Assert.Equal(-5, rows[0].ch[0]);
            Assert.Equal(1.5, rows[0].ch[2]);
            Assert.False(rows[0].trigger);
            Assert.Equal(20u, rows[1].time);
            Assert.True(rows[1].trigger);
            Assert.Equal(2.5, rows[1].ch[2]);
        }
    }
}
