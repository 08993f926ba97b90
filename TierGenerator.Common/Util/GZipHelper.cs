/*
 * Compresses and decompresses whole byte arrays in memory using the GZip format. Each call works
 * on its own and keeps no state between calls, and Decompress reverses Compress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace TierGenerator.Common.Util
{
    public static class GZipHelper
    {
        public static Byte[] Compress(Byte[] val)
        {
            Byte[] buf = null;

            using (MemoryStream ms = new MemoryStream())
            {
                // leaveOpen is true so that closing the GZip stream, which writes its final block
                // and footer, leaves the MemoryStream open for the read below.
                GZipStream gs = new GZipStream(ms, CompressionMode.Compress, true);
                gs.Write(val, 0, val.Length);
                gs.Close();

                buf = new Byte[ms.Length];
                ms.Seek(0, SeekOrigin.Begin);
                ms.Read(buf, 0, buf.Length);
            }

            return buf;
        }

        public static Byte[] Decompress(Byte[] val)
        {
            Byte[] buf = null;

            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream gds = new GZipStream(new MemoryStream(val), CompressionMode.Decompress))
                {
                    // Copies decompressed bytes until the GZip stream ends. Input that is not
                    // valid GZip data throws here.
                    gds.CopyTo(ms);
                }

                buf = ms.ToArray();
            }

            return buf;
        }
    }
}
