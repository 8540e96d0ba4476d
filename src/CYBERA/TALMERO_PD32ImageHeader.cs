/*
 * Finds a fixed 512-byte image header inside a binary image and reads or checksums around it.
 * FindHdrPosition locates the header by its two tag values. CalcChecksum runs an Adler-32 style
 * sum over every byte except the header. LoadImgHdrData and the GetImageHeaderValue methods read
 * NUL-terminated "key=value" text. No state is kept between calls, so the methods can be called in
 * any order on any buffer.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CYBERA
{
    class PD32ImageHeader
    {
        // ZLIB
        const uint BASE = 65521;		/* largest prime smaller than 65536 */
        const uint NMAX = 5552;		/* NMAX is the largest n such that 255n(n+1)/2 + (n+1)(BASE-1) <= 2^32-1 */

        // header layout
        const uint HDR_TAG1 = 0x524F433A;       // ":COR"
        const ushort HDR_TAG2 = 0x3D50;         // "P="
        const byte HDR_EOS = 0x00;              // End-of-String
        const byte HDR_COLON = 0x3a;            // ":"

        const int IMG_HDR_SIZE = 512;
        const uint ETX = 0x03;  // EoT

        public PD32ImageHeader()
        {
        }

        /// <summary>
        /// Adds bytes [startPos, endPos) to a running checksum whose low 16 bits hold sum a and
        /// whose high 16 bits hold sum b, both reduced modulo BASE. For example, seed 1 with bytes
        /// 0x01, 0x02 gives a=2, b=2, then a=4, b=6, so the result is 0x00060004. Passing a
        /// previous result as the seed continues the same sum over another range.
        /// </summary>
        private uint Adler32(byte[] bytesBuff, int startPos, int endPos, uint adlerCheckSum)
        {
            uint a = adlerCheckSum & 0xFFFF;            // low 2 bytes
            uint b = (adlerCheckSum >> 16) & 0xFFFF;    // high 2 bytes

            for (int ix = startPos; ix < endPos; ix++)
            {
                a = (a + bytesBuff[ix]) % BASE;
                b = (a + b) % BASE;
            }
            return (b << 16) + a;
        }

        /// <summary>
        /// Sums everything before the header, then everything after it, so the 512 header bytes
        /// never affect chkSum. Returns false with chkSum 0 when either header tag or the end
        /// marker is missing.
        /// </summary>
        public bool CalcChecksum(byte[] buf, out uint chkSum)
        {
            chkSum = 0;
            int bytePos = FindHdrPosition(buf);
            if (bytePos != -1)
            {
                // The last 4 bytes of the 512-byte header block must read as ETX; this is what
                // confirms the block's extent.
                if (BitConverter.ToUInt32(buf, bytePos + IMG_HDR_SIZE - 4) == ETX)
                {
                    Log.Debug("ImgHdr ok");

                    int startPos = 0;
                    int endPos = bytePos;
                    chkSum = Adler32(buf, startPos, endPos, 1);
                    Log.Debug("--- 0x00000000.." + "0x" + endPos.ToString("X8") + " chk=0x" + chkSum.ToString("X8"));

                    // Starts after the header and seeds with the first range's result, so both
                    // ranges form one continuous checksum.
                    startPos = bytePos + IMG_HDR_SIZE;
                    endPos = buf.Count();   // End : Calculated File Size
                    chkSum = Adler32(buf, startPos, endPos, chkSum);
                    Log.Debug("--- 0x" + startPos.ToString("X8") + ".." + "0x" + endPos.ToString("X8") + " chk=0x" + chkSum.ToString("X8"));
                    return true;
                }
                else
                {
                    Log.Error("ImgHdr End not found");
                }
            }
            else
            {
                Log.Error("ImgHdr Begin not found");
            }
            return false;
        }

        /// <summary>
        /// Reads NUL-terminated entries from the start of the header. Colons are removed, each
        /// entry is split at '=', and the parts are stored as key and value with no trimming, so "
        /// = " leaves spaces on both. A key seen twice makes Dictionary.Add throw.
        /// </summary>
        public void LoadImgHdrData(byte[] buf, ref Dictionary<string, string> binHdrInfo)
        {
            int imgHeaderBegin = this.FindHdrPosition(buf);
            if (imgHeaderBegin != -1)
            {
                Encoding encoding_utf8 = new UTF8Encoding();
                var ix = imgHeaderBegin;
                while (ix < imgHeaderBegin + IMG_HDR_SIZE)
                {
                    var ixEnd = Array.FindIndex(buf, ix, b => b == HDR_EOS);
                    // Bsp.: "ImageID = U60396.p01.03H"
                    var hdrInfo = (encoding_utf8.GetString(buf, ix, ixEnd - ix)).TrimEnd('\r', '\n', '\0').Replace(":", string.Empty).Split('=');
                    binHdrInfo.Add(hdrInfo[0], hdrInfo[1]);
                    // The next entry begins at the first colon found after the current entry's
                    // terminating NUL.
                    ix = Array.FindIndex(buf, ixEnd, b => b == HDR_COLON);
                }
            }
        }

        /// <summary>
        /// Checks only offsets that are multiples of 16, so a header is found only if it starts on
        /// a 16-byte boundary. The tags are read in the machine's byte order. The loop bound keeps
        /// the 6 bytes read within the buffer. Returns the first match, or -1.
        /// </summary>
        private int FindHdrPosition(byte[] buf)
        {
            for (int i = 0; i <= buf.Length - 6; i += 16)
            {
                if (BitConverter.ToUInt32(buf, i) == HDR_TAG1)
                {
                    if (BitConverter.ToUInt16(buf, i + 4) == HDR_TAG2)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Decodes the whole buffer as UTF-8 and searches all of it, not just the header. The value
        /// is the text between the first occurrence of key and the next NUL, so key must include
        /// any separator, such as "=". Returns "" when key is absent.
        /// </summary>
        public string GetImageHeaderValueString(byte[] buf, string key)
        {
            var t = System.Text.Encoding.UTF8.GetString(buf);
            int i = t.IndexOf(key);
            if (i == -1)
            {
                return "";
            }
            i += key.Length;
            int l = t.IndexOf('\0', i);
            return t.Substring(i, l - i);
        }

        /// <summary>
        /// An absent key gives "", which fails to parse, so a missing key and an unparsable value
        /// both return 0.
        /// </summary>
        public uint GetImageHeaderValueHex(byte[] buf, string key)
        {
            try
            {
                return Convert.ToUInt32(GetImageHeaderValueString(buf, key), 16);
            }
            catch
            {
                return 0;
            }
        }

        public uint GetImageHeaderValueDec(byte[] buf, string key)
        {
            try
            {
                return Convert.ToUInt32(GetImageHeaderValueString(buf, key), 10);
            }
            catch
            {
                return 0;
            }
        }
    }
}
