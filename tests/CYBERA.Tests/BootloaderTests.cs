/*
 * Checks how FwFile loads three kinds of firmware file and splits them into blocks, and how the
 * TALMERO bootloader commands are answered. The .mfw and .bin tests build their files in the temp
 * directory with valid checksums and then read them back. The S-record test writes a fixed
 * three-line file. The bootloader test connects a StandInPort, sends TalmeroProtocol's writes
 * through ComManager, and pairs each Send call with its Recv call, polled by StandInPort.Wait.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace CYBERA.Tests
{
    // firmware files as FwFile reads them, and the TALMERO bootloader flow against the stand-in
    public class BootloaderTests
    {
        /// <summary>
        /// Every test file goes into the system temp directory under a fixed name, so a later run
        /// overwrites the earlier file.
        /// </summary>
        static string Temp(string name) => Path.Combine(Path.GetTempPath(), name);

        // an .mfw: header lines, then Intel-HEX records of 16 bytes
        static string Mfw(string device, int records)
        {
            // The file is named after the device, for example SP01100.mfw.
            string file = Temp(device + ".mfw");
            // Record i holds byte count 16, the address i*16 as a high and low byte (exact while i
            // stays below 4096), record type 0 and the data bytes i..i+15.
            var lines = new[] { "Variant=1", "ProjectName=" + device, "DeviceName=" + device }.Concat(Enumerable.Range(0, records).Select(i =>
            {
                byte[] rec = new byte[] { 16, (byte)(i >> 4), (byte)(i << 4), 0 }.Concat(Enumerable.Range(0, 16).Select(j => (byte)(i + j))).ToArray();
                // The checksum is the two's complement of the byte sum: record 0 sums to 16 +
                // (0+...+15) = 136, giving (byte)-136 = 120, so its line ends in 78.
                return ":" + BitConverter.ToString(rec).Replace("-", "") + ((byte)-rec.Sum(b => b)).ToString("X2");
            }));
            File.WriteAllText(file, string.Join("\r\n", lines) + "\r\n");      // .mfw files have CR LF line ends
            return file;
        }

        [Fact]
        public void MfwHeaderAndRecordsAreReadInBlocks()
        {
            FwFile fw = new FwFile();
            fw.LoadFile(Mfw("SP01100", 200));
            Assert.True(fw.fwFileLoaded);
            Assert.Equal("SP01100", fw.fwDevice);
            Assert.Equal(1, fw.fwVariant);
            // 200 records at 95 per block make blocks of 95, 95 and 10.
            Assert.Equal(3, fw.MachineCodeBlockCount);                      // 95 records of 21 bytes a block
            Assert.True(fw.GetNextDataRecordBlock(0, out byte[] block));
            // Blocks hold the records as binary (4 header bytes, 16 data bytes and 1 checksum),
            // not as the ASCII hex of the file.
            Assert.Equal(95 * 21, block.Length);
            Assert.Equal(new byte[] { 16, 0, 0, 0, 0, 1 }, block.Take(6));
        }

        [Fact]
        public void Pd32BinIsCheckedByItsImageHeader()
        {
            // code, the 512-byte header (":CORP=" ... ETX) and code; CHK is the Adler-32 of all but the header
            byte[] a = Enumerable.Range(0, 1024).Select(i => (byte)(i * 3)).ToArray(), b = Enumerable.Range(0, 1536).Select(i => (byte)(i * 5 + 1)).ToArray();
            // Adler-32 over the code before the header and the code after it, with the header
            // skipped.
            uint s1 = 1, s2 = 0;
            foreach (byte x in a.Concat(b)) { s1 = (s1 + x) % 65521; s2 = (s2 + s1) % 65521; }
            byte[] hdr = new byte[512];
            // The fields are NUL-separated; CHK is (s2 << 16) | s1 as 8 hex digits, and SIZE is
            // the whole file, 1024 + 512 + 1536 = 3072.
            Encoding.ASCII.GetBytes(string.Format(":CORP=Jalnolio\0:ID=119\0:IMG=1100\0:VERS=1.05\0:CHK={0:X8}\0:SIZE={1:X8}\0", (s2 << 16) | s1, 3072)).CopyTo(hdr, 0);
            hdr[508] = 3;
            string file = Temp("cob.bin");
            // The header sits at offset 1024, between the two code parts.
            File.WriteAllBytes(file, a.Concat(hdr).Concat(b).ToArray());

            FwFile fw = new FwFile();
            fw.LoadFile(file);
            Assert.True(fw.fwFileLoaded);
            Assert.Equal(FwFile.FW_VARIANT_BIN, fw.fwVariant);
            Assert.Equal("119", fw.binHdrInfo["ID"]);                        // Form_Bootloader compares it with the device's ID
            // 3072 / 512 = 6.
            Assert.Equal(6, fw.MachineCodeBlockCount);                         // 512-byte pages

            byte[] changed = File.ReadAllBytes(file);
            // Byte 10 lies in the first code part, so it is covered by the checksum.
            changed[10]++;
            // CalcChecksum still succeeds on the changed file; only the sum it returns no longer
            // matches the CHK field.
            Assert.True(new PD32ImageHeader().CalcChecksum(changed, out uint sum));
            Assert.NotEqual(uint.Parse(fw.binHdrInfo["CHK"], System.Globalization.NumberStyles.HexNumber), sum);
        }

        [Fact]
        public void Pd16BootloaderKindAndSRecordDeviceName()
        {
            Assert.Contains("MBTL01", new BtlDeviceProperties().GetDeviceInfo(300).deviceName);
            Assert.Equal(99, new BtlDeviceProperties().GetDeviceInfo(167).btlStartParNr);     // Freescale, started by register 99

            string file = Temp("SP01074.S");
            // An S0 header line, one S1 data line at address 8000 with the bytes 00 to 0F, and an
            // S9 end line.
            File.WriteAllLines(file, new[] { "S0100000535030313037342056312E303516", "S1138000000102030405060708090A0B0C0D0E0FF4", "S9030000FC" });
            FwFile fw = new FwFile();
            fw.LoadFile(file);
            Assert.True(fw.fwFileLoaded);
            Assert.Equal("SP01074", fw.fwDevice);
            // For this file, block 1 is the S1 line itself as ASCII text, unlike the binary blocks
            // of an .mfw.
            Assert.True(fw.GetNextDataRecordBlock(1, out byte[] record));
            Assert.StartsWith("S113800000", Encoding.ASCII.GetString(record));
        }

        [Fact]
        public void TalmeroBootloaderChecksNameAndWriteSequence()
        {
            const string PORT = "/dev/ttyUSB52";
            TalmeroProtocol talmero = new TalmeroProtocol();
            // Sends go out through ComManager on the port that StandInPort connected, and its
            // replies arrive in the StandInPort queue.
            talmero.SetComWriteHandler(ComManager.Instance.Write);
            using (StandInPort device = new StandInPort(PORT, PROTOCOL.TALMERO, "talmero adr=1 name=SP01100"))
            {
                byte ret = 0;
                talmero.SendBtlStart(PORT, 1);
                // The start request goes to the device's normal address 1, and RecvBtlStart
                // returns 1 once a reply has been parsed.
                Assert.Equal(1, StandInPort.Wait(() => talmero.RecvBtlStart(PORT, 1, out ret, device.Next)));
                Assert.Equal(0xE0, ret);                                       // the bootloader's address from now on
                // The device was started with name=SP01100, so SP09999 does not match.
                talmero.SendBtlCheckDevice(PORT, 0xE0, "SP09999");
                StandInPort.Wait(() => talmero.RecvBtlCheckDevice(PORT, 0xE0, out ret, device.Next));
                Assert.Equal(TalmeroProtocol.BTL_WRONG_DEVICE, ret);
                // The device still answers erase with BTL_OK after the failed name check.
                talmero.SendBtlFlashErase(PORT, 0xE0);
                StandInPort.Wait(() => talmero.RecvBtlFlashErase(PORT, 0xE0, out ret, device.Next));
                Assert.Equal(TalmeroProtocol.BTL_OK, ret);
                // Sequence number 1 is sent with no block 0 written before it.
                talmero.SendBtlFlashWrite(PORT, 0xE0, 1, new byte[] { 1, 2, 3 });
                StandInPort.Wait(() => talmero.RecvBtlFlashWrite(PORT, 0xE0, out ret, device.Next));
                Assert.Equal(TalmeroProtocol.BTL_WRONG_WR_SEQ_NR, ret);        // block 0 is due
            }
        }
    }
}
