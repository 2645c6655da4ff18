using System;
using System.IO;
using System.Text;

namespace Sputnik.LBinary
{
    /// <summary>
    /// Uuencoding: lines of at most 45 bytes, each written as a length char followed by four
    /// chars per three bytes and a "\n". Every six-bit value is written as its value plus 32,
    /// except zero, which is written as '`'.
    /// </summary>
    public static class UUEncoder
    {
        public const int BytesPerLine = 45;

        /// <summary>
        /// The encoded lines of data. With addEndLine the zero-length line "`\n" that closes a
        /// uuencoded file follows them. Empty data gives "" (or just the end line).
        /// </summary>
        public static string Encode(byte[] data, bool addEndLine)
        {
            data ??= new byte[0];
            var sb = new StringBuilder((data.Length + 2) / 3 * 4 + (data.Length / BytesPerLine + 2) * 2);
            for (int line = 0; line < data.Length; line += BytesPerLine)
            {
                int count = Math.Min(BytesPerLine, data.Length - line);
                sb.Append(EncodeValue(count));
                for (int i = 0; i < count; i += 3)
                {
                    int b0 = data[line + i];
                    int b1 = i + 1 < count ? data[line + i + 1] : 0;
                    int b2 = i + 2 < count ? data[line + i + 2] : 0;
                    sb.Append(EncodeValue(b0 >> 2));
                    sb.Append(EncodeValue(((b0 << 4) | (b1 >> 4)) & 0x3F));
                    sb.Append(EncodeValue(((b1 << 2) | (b2 >> 6)) & 0x3F));
                    sb.Append(EncodeValue(b2 & 0x3F));
                }
                sb.Append('\n');
            }
            if (addEndLine)
                sb.Append("`\n");
            return sb.ToString();
        }

        /// <summary>
        /// The encoded lines with the end line; withHeader puts a "begin 644 data" line before
        /// them and an "end" line after.
        /// </summary>
        public static string EncodeLines(byte[] data, bool withHeader)
        {
            string body = Encode(data, true);
            if (!withHeader)
                return body;
            return "begin 644 data\n" + body + "end\n";
        }

        /// <summary>
        /// Decodes uuencoded lines. A "begin" line and everything before it is skipped, and
        /// decoding stops at an "end" line or a zero-length line. Lines may end in "\n" or "\r\n";
        /// a line shorter than its length char says is read as if padded with zero values.
        /// </summary>
        public static byte[] Decode(string text)
        {
            if (string.IsNullOrEmpty(text))
                return new byte[0];

            string[] lines = text.Replace("\r", "").Split('\n');
            int first = 0;
            for (int i = 0; i < lines.Length; ++i)
            {
                if (lines[i].StartsWith("begin ", StringComparison.Ordinal))
                {
                    first = i + 1;
                    break;
                }
            }

            using (var output = new MemoryStream())
            {
                for (int i = first; i < lines.Length; ++i)
                {
                    string line = lines[i];
                    if (line.Length == 0)
                        continue;
                    if (line == "end")
                        break;

                    int count = DecodeValue(line[0]);
                    if (count == 0)
                        break;

                    int pos = 1;
                    for (int done = 0; done < count; done += 3)
                    {
                        int c0 = DecodeAt(line, pos);
                        int c1 = DecodeAt(line, pos + 1);
                        int c2 = DecodeAt(line, pos + 2);
                        int c3 = DecodeAt(line, pos + 3);
                        pos += 4;

                        output.WriteByte((byte)((c0 << 2) | (c1 >> 4)));
                        if (done + 1 < count)
                            output.WriteByte((byte)((c1 << 4) | (c2 >> 2)));
                        if (done + 2 < count)
                            output.WriteByte((byte)((c2 << 6) | c3));
                    }
                }
                return output.ToArray();
            }
        }

        private static char EncodeValue(int value)
        {
            return value == 0 ? '`' : (char)(value + 32);
        }

        private static int DecodeValue(char c)
        {
            return (c - 32) & 0x3F;
        }

        private static int DecodeAt(string line, int index)
        {
            return index < line.Length ? DecodeValue(line[index]) : 0;
        }
    }
}
