/*
 * Finds a file's type from its first bytes rather than its name. Up to eight bytes are read and
 * compared with known signatures in turn, and the first match gives the extension. A zip signature
 * counts as .docx only when its central directory lists an entry under word/. ZipHasWordFolder
 * finds that directory by scanning back from the end of the file for the end record.
 */
using System;
using System.IO;
using System.Text;

namespace Talmevik.Common.Utility
{
    public static class MimeTypeHelper
    {
        /// <summary>
        /// The extension (with the dot) that the file's first bytes show, or null when unknown.
        /// </summary>
        public static string GetExtensionExactly(string filename)
        {
            using (FileStream fs = File.OpenRead(filename))
            {
                byte[] head = new byte[8];
                // A short file gives fewer than 8 bytes. ASCII decoding turns bytes above 0x7F
                // into '?', so signatures with such bytes are tested on the raw bytes.
                int n = fs.Read(head, 0, head.Length);
                string ascii = Encoding.ASCII.GetString(head, 0, n);

                if (ascii.StartsWith("%PDF")) return ".pdf";
                if (ascii.StartsWith("{\\rtf")) return ".rtf";
                // n >= 4 keeps Substring(1, 3) within the decoded string.
                if (n >= 4 && head[0] == 0x89 && ascii.Substring(1, 3) == "PNG") return ".png";
                if (n >= 3 && head[0] == 0xFF && head[1] == 0xD8 && head[2] == 0xFF) return ".jpg";
                if (ascii.StartsWith("GIF8")) return ".gif";
                if (ascii.StartsWith("BM")) return ".bmp";
                if (ascii.StartsWith("II*\0") || ascii.StartsWith("MM\0*")) return ".tif";
                // This test needs all 8 bytes, read as one integer in the machine's byte order.
                if (n == 8 && BitConverter.ToUInt64(head, 0) == 0xE11AB1A1E011CFD0) return ".doc";
                if (ascii.StartsWith("PK\u0003\u0004") && ZipHasWordFolder(fs)) return ".docx";
                return null;
            }
        }

        private static bool ZipHasWordFolder(FileStream fs)
        {
            // The end record at the tail of a zip points to the central directory, which names every entry.
            int tail = (int)Math.Min(fs.Length, 22 + 65535);
            byte[] buf = new byte[tail];
            fs.Seek(-tail, SeekOrigin.End);
            if (fs.Read(buf, 0, tail) != tail) return false;
            // Scanning back from the last place a 22-byte record can start finds the record
            // nearest the end first.
            for (int i = tail - 22; i >= 0; i--)
            {
                if (BitConverter.ToUInt32(buf, i) != 0x06054B50) continue;
                // The entry count is at offset 10 of the end record and the central directory's
                // start offset at 16; the reader goes there.
                int count = BitConverter.ToUInt16(buf, i + 10);
                fs.Seek(BitConverter.ToUInt32(buf, i + 16), SeekOrigin.Begin);
                BinaryReader reader = new BinaryReader(fs);
                for (int e = 0; e < count; e++)
                {
                    // Any entry without the central header signature ends the search with false.
                    if (reader.ReadUInt32() != 0x02014B50) return false;
                    // After the 4-byte signature, 24 bytes lead to the name length at offset 28;
                    // the extra and comment lengths follow, then 12 more bytes, so the name starts
                    // at offset 46.
                    reader.ReadBytes(24);
                    int nameLength = reader.ReadUInt16();
                    int skip = reader.ReadUInt16() + reader.ReadUInt16();
                    reader.ReadBytes(12);
                    if (Encoding.UTF8.GetString(reader.ReadBytes(nameLength)).StartsWith("word/")) return true;
                    reader.ReadBytes(skip);
                }
                // Only the first end record found is used.
                return false;
            }
            return false;
        }
    }
}
