using System;
using System.Text;
using System.Runtime.InteropServices;
using Sputnik.LString;
using Sputnik.LMarshal;
using Sputnik.LUtils;
using System.Collections.Generic;
using Sputnik.LStructs;
using Sputnik.LEnums;
using Sputnik.UParser.LSpk;
using Sputnik.LEngine;
using DS = Sputnik.UDebugger.UDebugger;

namespace Sputnik.LBinary
{
    public class UBitConverter
    {
        #region Fields
        private const int InfiniteRepeater = -1;
        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UBitConverter"/> class.
        /// </summary>
        public UBitConverter()
        {
        }
        #endregion
        #region Public Fields

        /// <summary>
        /// A value indicating whether this instance is a little endian inverted architecture.
        /// </summary>
        public static readonly bool IsLittleEndian = AmILittleEndian();

        /// <summary>
        /// A value indicating whether this instance is a big endian inverted architecture.
        /// </summary>
        public static readonly bool IsBigEndian = !IsLittleEndian;

        /// <summary>
        /// Gets the architectural endian.
        /// </summary>
        public static readonly UEndian Endian = IsLittleEndian ? UEndian.Little : UEndian.Big;
        #endregion
        #region Public Methods

        #region Pack/Unpack Methods
        /// <summary>
        /// Packs the specified binary data according to the format string and returns a byte array.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        /// <returns></returns>
        public static byte[] Pack(string format, params object[] args)
        {
            var values = new USv[args.Length];

            for (int i = 0; i < args.Length; i++)
                values[i] = new USv(args[i]);

            return Pack(format, values) ?? new byte[0];
        }

        /// <summary>
        /// Packs the specified binary data according to the format string and returns a byte array.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        /// <returns></returns>
        public static byte[] Pack(string format, params USv[] args)
        {
#if sdebug
            int ssd = DS.PushMethod("Pack");
#endif

            if (format == null)
                return UBinaryUtils.EmptyArray;

            format = format.Replace(" ", "");

            var sch = new char[format.Length];
            var srp = new int[format.Length];

            int schCount = ParseFormat(format, args, sch, srp);
            if (schCount == 0)
                return UBinaryUtils.EmptyArray;

            GetPackedDataSize(sch, srp, schCount, args, out int resultLength, out int buffLength);

            var buff = new byte[buffLength];
            PackInternal(buff, args, sch, srp, schCount);

            var result = new byte[resultLength];
            Buffer.BlockCopy(buff, 0, result, 0, resultLength);

#if sdebug
            DS.PopMethod(ssd);
#endif   
            return result;
        }

        /// <summary>
        /// Parses the format string into the lists of the specifiers and their repeaters. The count of the resulting 
        /// specifiers is returned. If any formatting error occurs, 0 is returned.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="args">The corresponding arguments.</param>
        /// <param name="specifiers">The list of the output specifiers.</param>
        /// <param name="repeaters">The list of the output repeaters.</param>
        private static int ParseFormat(string format, IList<USv> args, IList<char> specifiers, IList<int> repeaters)
        {
            int i = 0, a = 0, count = 0;
            while (i < format.Length)
            {
                char spec = format[i++];
                int rep = ParseRepeater(format, ref i);
                switch (spec)
                {
                    // any count
                    case '@':
                    case 'X':
                    case 'x':
                        if (rep == InfiniteRepeater)
                            rep = 1;
                        break;
                    // uuencoded string
                    case 'u':
                        // takes a string as a data source
                        string uuEncodeSource = args[a].ToString();

                        // replace it by the encoded string
                        string uuEncodeResult = UUEncoder.Encode(USpk.SpkEncoding.GetBytes(uuEncodeSource), false);
                        args[a] = null;
                        args[a] = new USv(uuEncodeResult);

                        rep = uuEncodeResult.Length;
                        a++;
                        break;
                    // bit strings
                    case 'B':
                    case 'b':
                        if (a == args.Count)
                            return 0;

                        // takes a string as a data source
                        string bitstr = (string)args[a++];
                        int l = bitstr.Length;
                        if (rep == -1)
                            rep = l;
                        if (rep > l)
                            rep = l;
                        break;
                    // hex strings
                    case 'A':
                    case 'H':
                    case 'Z':
                    case 'a':
                    case 'h':
                        if (a == args.Count)
                            return 0;

                        // takes a string as a data source
                        string str = (string)args[a];
                        args[a] = null;
                        args[a] = new USv(str);
                        a++;
                        if (rep == -1)
                            rep = (spec == 'Z') ? (str.Length + 1) : str.Length;
                        break;
                    // single value
                    case 'C':
                    case 'E':
                    case 'G':
                    case 'I':
                    case 'J':
                    case 'K':
                    case 'L':
                    case 'N':
                    case 'P':
                    case 'Q':
                    case 'R':
                    case 'S':
                    case 'T':
                    case 'U':
                    case 'V':
                    case 'W':
                    case 'Y':
                    case 'c':
                    case 'd':
                    case 'e':
                    case 'f':
                    case 'g':
                    case 'i':
                    case 'j':
                    case 'k':
                    case 'l':
                    case 'n':
                    case 'p':
                    case 'q':
                    case 'r':
                    case 's':
                    case 't':
                    case 'v':
                    case 'y':
                        if (rep == -1)
                            rep = args.Count - a;
                        else if (rep > args.Count - a)
                            return 0;
                        a += rep;
                        break;
                    // strings with terminator
                    case 'z':
                        Encoding enc;
                        int nulSize;
                        switch (rep)
                        {
                            case 7:
                                enc = Encoding.UTF8;
                                nulSize = 1;
                                break;
                            case 6:
                                enc = Encoding.UTF7;
                                nulSize = 1;
                                break;
                            case 5:
                                enc = Encoding.Unicode;
                                nulSize = 2;
                                break;
                            case 4:
                                enc = Encoding.BigEndianUnicode;
                                nulSize = 2;
                                break;
                            case 2:
                                enc = Encoding.GetEncoding(12000);
                                nulSize = 4;
                                break;
                            case 3:
                                enc = Encoding.GetEncoding(12001);
                                nulSize = 4;
                                break;
                            case 1:
                                enc = Encoding.ASCII;
                                nulSize = 1;
                                break;
                            case 0:
                                enc = Encoding.ASCII;
                                nulSize = 0;
                                break;
                            default:
                                return 0;
                        }

                        string source = args[a].ToString();
                        var value = new UByteString(enc.GetBytes(Convert.ToString(source)), true) {TextEncoding = enc};

                        USv v = new USv();
                        v.SetValueBinary(value);

                        args[a] = null;
                        args[a] = v;

                        a++;
                        rep = nulSize;
                        break;
                    default:
                        return 0;
                }

                specifiers[count] = spec;
                repeaters[count] = rep;
                count++;
            }

            if (a < args.Count)
                return 0;

            return count;
        }

        /// <summary>
        /// Parses the repeater in format string. Moves the index to the next position after the repeater.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="i">The position of the repeater start. Updated with the next position after the repeater.</param>
        private static int ParseRepeater(string format, ref int i)
        {
            if (i == format.Length)
                return 1;

            if (format[i] == '*')
            {
                i++;
                return InfiniteRepeater;
            }

            int j = i;
            long val = UStringUtils.SubstringToLongInteger(format, format.Length - j, ref j);

            if (val < 0 || i == j || (int)val != val)
                return 1;

            i = j;
            return (int)val;
        }

        /// <summary>
        /// Gets the size of the resulting data to create (result length) and its maximal size in any intermediate step (max length).
        /// </summary>
        /// <param name="specifiers">The specifiers.</param>
        /// <param name="repeaters">The repeaters.</param>
        /// <param name="count">The count.</param>
        /// <param name="args">The args.</param>
        /// <param name="resultLength">The output length of the result.</param>
        /// <param name="maxLength">The output maximal size in intermediate steps (max. length).</param>
        private static void GetPackedDataSize(IList<char> specifiers, IList<int> repeaters, int count, IList<USv> args, out int resultLength, out int maxLength)
        {
            long i = 0;
            maxLength = 0;
            for (int a = 0; a < count; a++)
            {
                long rep = repeaters[a];
                switch (specifiers[a])
                {
                    case 'x':
                        i += rep;
                        break;
                    case '@':
                        i = rep;
                        break;
                    case 'X':
                        if (i < rep)
                            i = 0;
                        else
                            i -= rep;
                        break;
                    case 'u':
                        i += rep;
                        break;
                    case 'B':
                    case 'b':
                        i += (rep + 7) / 8;
                        break;
                    case 'A':
                    case 'C':
                    case 'Z':
                    case 'a':
                    case 'c':
                        i += rep;
                        break;
                    case 'U':
                    case 'W':
                        i += rep << 1;
                        break;
                    case 'G':
                    case 'S':
                    case 'g':
                    case 'n':
                    case 's':
                    case 'v':
                        i += rep << 1;
                        break;
                    case 'E':
                    case 'I':
                    case 'L':
                    case 'N':
                    case 'V':
                    case 'Y':
                    case 'e':
                    case 'f':
                    case 'i':
                    case 'l':
                    case 'y':
                        i += rep << 2;
                        break;
                    case 'J':
                    case 'K':
                    case 'Q':
                    case 'R':
                    case 'd':
                    case 'j':
                    case 'k':
                    case 'q':
                    case 'r':
                        i += rep << 3;
                        break;
                    case 'H':
                    case 'h':
                        i += (rep + 1) >> 1;
                        break;
                    case 'P':
                    case 'p':
                    case 't':
                        i += rep * IntPtr.Size;
                        break;
                    case 'T':
                        i += rep * UIntPtr.Size;
                        break;
                    case 'z':
                        i += args[GetArgumentIndex(specifiers, repeaters, a)].ToBinary().Data.Length + rep;
                        break;
                }
                if (i > 0x7FFFFFFF)
                    i = 0x7FFFFFFF;

                if (i > maxLength)
                    maxLength = (int)i;
            }

            resultLength = (int)i;
        }

        /// <summary>
        /// Gets the index of the argument used by the specifier at the given position.
        /// </summary>
        /// <param name="specifiers">The specifiers.</param>
        /// <param name="repeaters">The repeaters.</param>
        /// <param name="count">The position of the specifier.</param>
        private static int GetArgumentIndex(IList<char> specifiers, IList<int> repeaters, int count)
        {
            int n = 0;
            for (int k = 0; k < count; k++)
            {
                switch (specifiers[k])
                {
                    case '@':
                    case 'X':
                    case 'x':
                        break;
                    case 'u':
                    case 'B':
                    case 'b':
                    case 'A':
                    case 'H':
                    case 'Z':
                    case 'a':
                    case 'h':
                    case 'z':
                        n++;
                        break;
                    default:
                        n += repeaters[k];
                        break;
                }
            }
            return n;
        }

        /// <summary>
        /// Packs the input data into the specified buffer.
        /// </summary>
        /// <param name="buffer">The buffer to contain the result.</param>
        /// <param name="args">The input arguments.</param>
        /// <param name="specifiers">The array of the format specifiers.</param>
        /// <param name="repeaters">The array of the format repeaters.</param>
        /// <param name="count">The count of the items within the arrays.</param>
        private static void PackInternal(byte[] buffer, IList<USv> args, IList<char> specifiers, IList<int> repeaters, int count)
        {
            bool inLittleEndian = IsLittleEndian;
            int ii = 0, jj = 0;

            for (int xx = 0; xx < count; xx++)
            {
                var spec = specifiers[xx];
                var rep = repeaters[xx];

                switch (spec)
                {
                    case 'x':
                        Fill(buffer, 0, jj, rep);
                        jj += rep;
                        break;
                    case '@':
                        if (rep > jj)
                            Fill(buffer, 0, jj, rep - jj);
                        jj = rep;
                        break;
                    case 'X':
                        jj = Math.Max(0, jj - rep);
                        break;
                    case 'u':
                        string uust = (string)args[ii++];
                        for (int i = 0; i < rep; i++)
                            buffer[jj++] = (byte)uust[i];
                        break;
                    case 'A':
                    case 'Z':
                    case 'a':
                        string ast = (string)args[ii++];
                        int l = Math.Min((spec == 'Z') ? ast.Length + 1 : ast.Length, rep);
                        byte filler = (byte)((spec == 'a' || spec == 'Z') ? '\x00' : '\x20');
                        if (rep > l)
                            Fill(buffer, filler, jj + l, rep - l);
                        for (int i = 0; i < l; i++)
                            if (spec == 'Z' && i == ast.Length)
                                buffer[jj + i] = filler;
                            else
                                buffer[jj + i] = (byte)ast[i];

                        jj += rep;
                        break;
                    case 'B':
                    case 'b':
                        string bst = (string)args[ii++];
                        int n1 = bst.Length;
                        if (rep == -1)
                            rep = n1;
                        if (rep > n1)
                            rep = n1;
                        int ib = rep, i1 = 0;

                        int splitter = 0;

                        if (spec == 'B')
                        {
                            for (int ia = 0; ia++ < ib;)
                            {
                                splitter |= bst[i1++] & 1;
                                if ((ia & 7) > 0)
                                    splitter <<= 1;
                                else
                                {
                                    buffer[jj++] = (byte)(splitter & 0xFF);
                                    splitter = 0;
                                }
                            }
                        }
                        else
                        {
                            for (int ia = 0; ia++ < ib;)
                            {
                                if ((bst[i1++] & 1) > 0)
                                    splitter |= 0x80;
                                if ((ia & 7) > 0)
                                    splitter >>= 1;
                                else
                                {
                                    buffer[jj++] = (byte)(splitter & 0xFF);
                                    splitter = 0;
                                }
                            }
                        }

                        if ((ib & 7) > 0)
                        {
                            if (spec == 'B')
                                splitter <<= 7 - (ib & 7);
                            else
                                splitter >>= 7 - (ib & 7);

                            buffer[jj++] = (byte)(splitter & 0xFF);
                        }

                        break;
                    case 'H':
                    case 'h':
                        string hst = (string)args[ii++];
                        int ph = (spec == 'h') ? 0 : 4;
                        for (int i = 0; i < rep; i++)
                        {
                            int j = UStringUtils.AlphaNumericToDigit(hst[i]);
                            if (j > 15)
                                j = 0;

                            if (i % 2 == 0)
                                buffer[jj] = (byte)(j << ph);
                            else
                            {
                                buffer[jj] |= (byte)(j << (4 - ph));
                                jj++;
                            }
                        }

                        if (rep % 2 == 1)
                            jj++;

                        break;
                    case 'C':
                    case 'c':
                        while (rep-- > 0)
                            buffer[jj++] = (byte)args[ii++].ToChar();
                        break;
                    case 'U':
                        while (rep-- > 0)
                            PackNumber(GetBytes((short)args[ii++].ToChar()), inLittleEndian, buffer, ref jj);
                        break;
                    case 'W':
                        while (rep-- > 0)
                            PackNumber(GetBytes((ushort)args[ii++].ToChar()), inLittleEndian, buffer, ref jj);
                        break;
                    case 's':
                        while (rep-- > 0)
                            PackNumber(GetBytes(args[ii++].ToInt16()), inLittleEndian, buffer, ref jj);
                        break;
                    case 'S':
                        while (rep-- > 0)
                            PackNumber(GetBytes(args[ii++].ToUInt16()), inLittleEndian, buffer, ref jj);
                        break;
                    case 'G':
                    case 'g':
                        while (rep-- > 0)
                            PackNumber(GetBytes(args[ii++].ToInt16()), spec == 'g', buffer, ref jj);
                        break;
                    case 'n':
                    case 'v':
                        while (rep-- > 0)
                            PackNumber(GetBytes(args[ii++].ToUInt16()), spec == 'v', buffer, ref jj);
                        break;
                    case 'j':
                    case 'k':
                        while (rep-- > 0)
                            PackNumber(GetBytes(args[ii++].ToInt64()), spec == 'j', buffer, ref jj);
                        break;
                    case 'I':
                    case 'i':
                    case 'l':
                        while (rep-- > 0)
                            PackNumber(GetBytes(args[ii++].ToInt32()), inLittleEndian, buffer, ref jj);
                        break;
                    case 'E':
                    case 'e':
                        while (rep-- > 0)
                            PackNumber(GetBytes(args[ii++].ToInt32()), spec == 'e', buffer, ref jj);
                        break;
                    case 'L':
                        while (rep-- > 0)
                            PackNumber(GetBytes(args[ii++].ToUInt32()), inLittleEndian, buffer, ref jj);
                        break;
                    case 'q':
                        while (rep-- > 0)
                            PackNumber(GetBytes(args[ii++].ToInt64()), inLittleEndian, buffer, ref jj);
                        break;
                    case 'Q':
                        while (rep-- > 0)
                            PackNumber(GetBytes(args[ii++].ToUInt64()), inLittleEndian, buffer, ref jj);
                        break;
                    case 'N':
                    case 'V':
                        while (rep-- > 0)
                            PackNumber(GetBytes(args[ii++].ToInt32()), spec == 'V', buffer, ref jj);
                        break;
                    case 'J':
                    case 'K':
                        while (rep-- > 0)
                            PackNumber(GetBytes(args[ii++].ToUInt64()), spec == 'J', buffer, ref jj);
                        break;
                    case 'f':
                        while (rep-- > 0)
                            PackNumber(GetBytes(args[ii++].ToFloat()), inLittleEndian, buffer, ref jj);
                        break;
                    case 'Y':
                    case 'y':
                        while (rep-- > 0)
                            PackNumber(GetBytes(args[ii++].ToFloat()), spec == 'y', buffer, ref jj);
                        break;
                    case 'd':
                        while (rep-- > 0)
                            PackNumber(GetBytes(args[ii++].ToDouble()), inLittleEndian, buffer, ref jj);
                        break;
                    case 'R':
                    case 'r':
                        while (rep-- > 0)
                            PackNumber(GetBytes(args[ii++].ToDouble()), spec == 'r', buffer, ref jj);
                        break;
                    case 'P':
                    case 'p':
                        while (rep-- > 0)
                        {
                            USv val = args[ii++];
                            switch (val.Type)
                            {
                                case USvType.UIntPtr:
                                    UIntPtr uipt = val.ToUIntPtr();
                                    switch (UIntPtr.Size)
                                    {
                                        case 4:
                                            PackNumber(GetBytes(uipt.ToUInt32()), inLittleEndian, buffer, ref jj);
                                            break;
                                        case 8:
                                            PackNumber(GetBytes(uipt.ToUInt64()), inLittleEndian, buffer, ref jj);
                                            break;
                                    }
                                    break;
                                case USvType.IntPtr:
                                default:
                                    IntPtr ipt = val.ToIntPtr();
                                    switch (IntPtr.Size)
                                    {
                                        case 4:
                                            PackNumber(GetBytes(ipt.ToInt32()), inLittleEndian, buffer, ref jj);
                                            break;
                                        case 8:
                                            PackNumber(GetBytes(ipt.ToInt64()), inLittleEndian, buffer, ref jj);
                                            break;
                                    }
                                    break;
                            }
                        }
                        break;
                    case 't':
                        while (rep-- > 0)
                        {
                            switch (IntPtr.Size)
                            {
                                case 4:
                                    IntPtr ipt = args[ii++].ToIntPtr();
                                    PackNumber(GetBytes(ipt.ToInt32()), inLittleEndian, buffer, ref jj);
                                    break;
                                case 8:
                                    ipt = args[ii++].ToIntPtr();
                                    PackNumber(GetBytes(ipt.ToInt64()), inLittleEndian, buffer, ref jj);
                                    break;
                            }
                        }
                        break;
                    case 'T':
                        while (rep-- > 0)
                        {
                            switch (UIntPtr.Size)
                            {
                                case 4:
                                    UIntPtr ipt = args[ii++].ToUIntPtr();
                                    PackNumber(GetBytes(ipt.ToUInt32()), inLittleEndian, buffer, ref jj);
                                    break;
                                case 8:
                                    ipt = args[ii++].ToUIntPtr();
                                    PackNumber(GetBytes(ipt.ToUInt64()), inLittleEndian, buffer, ref jj);
                                    break;
                            }
                        }
                        break;
                    case 'z':
                        UByteString szbt = args[ii++].ToBinary();
                        byte[] data = szbt.Data;
                        foreach (byte b in data)
                            buffer[jj++] = b;
                        while (rep-- > 0)
                            buffer[jj++] = 0;

                        szbt.Dispose();
                        break;
                }
            }
        }

        public static void PackNumber(byte[] bytes, bool toLittleEndian, byte[] buffer, ref int pos)
        {
            if (IsLittleEndian ^ toLittleEndian)
            {
                for (int c = 0; c < bytes.Length; c++)
                    buffer[pos + c] = bytes[bytes.Length - 1 - c];
            }
            else
                Buffer.BlockCopy(bytes, 0, buffer, pos, bytes.Length);

            pos += bytes.Length;
        }

        /// <summary>
        /// Unpacks the specified binary data according to the formattings in the format string and returns an associative array with the unpacked data.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static UAv Unpack(string format, byte[] value)
        {
            return Unpack(format, new UByteString(value, true));
        }

        /// <summary>
        /// Unpacks the specified binary data according to the formattings in the format string and returns an associative array with the unpacked data.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public static UAv Unpack(string format, UByteString data)
        {
            if (format == null)
                return null;

            format = format.Replace(" ", "");

            byte[] value = data != null ? data.Data : UBinaryUtils.EmptyArray;

            int i = 0, j = 0;

            var result = new UAv();

            while (i < format.Length)
            {
                char spec;
                int rep;
                string name;
                ParseFormatToken(format, ref i, out spec, out rep, out name);
                int remains = value.Length - j;

                if (spec == '@')
                {
                    if (rep > value.Length || rep == -1)
                        continue;

                    j = rep;
                    continue;
                }

                int opCount;
                int size;
                if (!GetSizeToUnpack(spec, remains, rep, out opCount, out size))
                    return null;

                for (int f = 0; f < opCount || opCount == -1; f++)
                {
                    if (size > remains)
                    {
                        if (opCount == -1)
                            break;
                        else
                            return null;
                    }

                    USv val;
                    switch (spec)
                    {
                        case 'X':
                            if (j == 0)
                                continue;

                            j--;
                            continue;
                        case 'x':
                            j++;
                            continue;
                        case 'u':
                            int startU = j;
                            while (startU < value.Length && (value[startU] > 32 && value[startU] < 97))
                            {
                                for (int pp = (value[startU++] - 32) & 0x3F; pp > 0; pp -= 3)
                                {
                                    if (startU < value.Length && value[startU] >= 32) startU++;
                                    if (startU < value.Length && value[startU] >= 32) startU++;
                                    if (startU < value.Length && value[startU] >= 32) startU++;
                                    if (startU < value.Length && value[startU] >= 32) startU++;
                                }
                                if (startU < value.Length && value[startU] == 10)
                                    startU++;
                                else if (startU + 1 < value.Length && value[startU + 1] == 10)
                                    startU += 2;
                            }

                            int lengthU = startU - j;
                            string ust = Encoding.ASCII.GetString(value, j, lengthU);
                            j += lengthU;

                            var dst = UUEncoder.Decode(ust);
                            var dsb = new UByteString(dst, true);

                            val = new USv(dsb.ToString());
                            break;
                        case 'B':
                        case 'b':
                        {
                            int t = 0, bi1 = j, bn = (rep != -1) ? rep : size * 8;

                            using (var sb = new UStringBuilder(size * 8))
                            {
                                if (spec == 'b')
                                {
                                    for (int i2 = 0; i2 < bn; i2++)
                                    {
                                        if ((i2 & 7) > 0)
                                            t >>= 1;
                                        else
                                            t = value[bi1++];
                                        sb.Append((char)(48 + (t & 1)));
                                    }
                                }
                                else
                                {
                                    for (int i2 = 0; i2 < bn; i2++)
                                    {
                                        if ((i2 & 7) > 0)
                                            t <<= 1;
                                        else
                                            t = value[bi1++];
                                        sb.Append((char)(48 + ((t & 0x80) > 0 ? 1 : 0)));
                                    }
                                }

                                val = new USv(sb.ToString());
                            }
                            break;
                        }
                        case 'A':
                        case 'Z':
                        case 'a':
                            byte padding = (byte)((spec == 'a' || spec == 'Z') ? 0 : 0x20);
                            int l1 = j + size - 1;
                            while (l1 >= j && value[l1] == padding)
                                l1--;

                            val = new USv(Encoding.ASCII.GetString(value, j, l1 - j + 1));
                            break;
                        case 'H':
                        case 'h':
                            int i3 = j;
                            int k3 = (spec == 'h') ? 0 : 4;

                            using (var sb = new UStringBuilder(size))
                            {
                                for (int j3 = 0; j3 < size; j3++)
                                {
                                    sb.Append("0123456789ABCDEF"[(value[i3] >> k3) & 0xF]);
                                    if (rep == -1 || rep > sb.Size()) sb.Append("0123456789ABCDEF"[(value[i3] >> 4 - k3) & 0xF]);
                                    i3++;
                                }

                                val = new USv(sb.ToString());
                            }
                            break;
                        case 'c':
                            val = new USv((long)(sbyte)value[j]);
                            break;
                        case 'C':
                            val = new USv((long)value[j]);
                            break;
                        case 'U':
                            val = new USv((long)ToInt16(value, j));
                            break;
                        case 'W':
                            val = new USv((long)ToUInt16(value, j));
                            break;
                        case 's':
                            val = new USv((long)ToInt16(value, j));
                            break;
                        case 'S':
                            val = new USv((long)ToUInt16(value, j));
                            break;
                        case 'n':
                            val = IsLittleEndian ?
                                new USv((long)ToUInt16(value, UEndian.Big, j)) : new USv((long)ToUInt16(value, j));
                            break;
                        case 'v':
                            val = !IsLittleEndian ?
                                new USv((long)ToUInt16(value, UEndian.Little, j)) : new USv((long)ToUInt16(value, j));
                            break;
                        case 'G':
                            val = IsLittleEndian ?
                                new USv((long)ToInt16(value, UEndian.Big, j)) : new USv((long)ToInt16(value, j));
                            break;
                        case 'g':
                            val = !IsLittleEndian ?
                                new USv((long)ToInt16(value, UEndian.Little, j)) : new USv((long)ToInt16(value, j));
                            break;
                        case 'k':
                            val = IsLittleEndian ?
                                new USv(ToInt64(value, UEndian.Big, j)) : new USv(ToInt64(value, j));
                            break;
                        case 'j':
                            val = !IsLittleEndian ?
                                new USv(ToInt64(value, UEndian.Little, j)) : new USv(ToInt64(value, j));
                            break;
                        case 'i':
                        case 'l':
                            val = new USv((long)ToInt32(value, j));
                            break;
                        case 'I':
                        case 'L':
                            val = new USv((long)ToUInt32(value, j));
                            break;
                        case 'E':
                            val = IsLittleEndian ?
                                new USv((long)ToInt32(value, UEndian.Big, j)) : new USv((long)ToInt32(value, j));
                            break;
                        case 'e':
                            val = !IsLittleEndian ?
                                new USv((long)ToInt32(value, UEndian.Little, j)) : new USv((long)ToInt32(value, j));
                            break;
                        case 'q':
                            val = new USv(ToInt64(value, j));
                            break;
                        case 'Q':
                            val = new USv(ToUInt64(value, j));
                            break;
                        case 'N':
                            val = IsLittleEndian ?
                                new USv((long)ToUInt32(value, UEndian.Big, j)) : new USv((long)ToUInt32(value, j));
                            break;
                        case 'V':
                            val = !IsLittleEndian ?
                                new USv((long)ToUInt32(value, UEndian.Little, j)) : new USv((long)ToUInt32(value, j));
                            break;
                        case 'K':
                            val = IsLittleEndian ?
                                new USv(ToUInt64(value, UEndian.Big, j)) : new USv(ToUInt64(value, j));
                            break;
                        case 'J':
                            val = !IsLittleEndian ?
                                new USv(ToUInt64(value, UEndian.Little, j)) : new USv(ToUInt64(value, j));
                            break;
                        case 'f':
                            val = new USv(ToSingle(value, j));
                            break;
                        case 'd':
                            val = new USv(ToDouble(value, j));
                            break;
                        case 'Y':
                            val = IsLittleEndian ?
                                new USv(ToSingle(value, UEndian.Big, j)) : new USv(ToSingle(value, j));
                            break;
                        case 'y':
                            val = !IsLittleEndian ?
                                new USv(ToSingle(value, UEndian.Little, j)) : new USv(ToSingle(value, j));
                            break;
                        case 'R':
                            val = IsLittleEndian ?
                                new USv(ToDouble(value, UEndian.Big, j)) : new USv(ToDouble(value, j));
                            break;
                        case 'r':
                            val = !IsLittleEndian ?
                                new USv(ToDouble(value, UEndian.Little, j)) : new USv(ToDouble(value, j));
                            break;
                        case 'P':
                        case 'p':
                            val = new USv();
                            IntPtr ptri = IntPtr.Zero;

                            switch (IntPtr.Size)
                            {
                                case 4:
                                    int a = ToInt32(value, j);
                                    ptri = new IntPtr(a);
                                    break;
                                case 8:
                                    long b = ToInt64(value, j);
                                    ptri = new IntPtr(b);
                                    break;
                            }

                            if (ptri != IntPtr.Zero)
                                val.SetValueString(spec == 'P' ? (rep != -1 ?
                                    Marshal.PtrToStringAuto(ptri, rep) : Marshal.PtrToStringAuto(ptri)) : Marshal.PtrToStringAuto(ptri));

                            break;
                        case 't':
                            val = new USv();
                            switch (IntPtr.Size)
                            {
                                case 4:
                                    val.SetValueIntPtr(new IntPtr(ToInt32(value, j)));
                                    break;
                                case 8:
                                    val.SetValueIntPtr(new IntPtr(ToInt64(value, j)));
                                    break;
                            }
                            break;
                        case 'T':
                            val = new USv();
                            switch (UIntPtr.Size)
                            {
                                case 4:
                                    val.SetValueUIntPtr(new UIntPtr(ToUInt32(value, j)));
                                    break;
                                case 8:
                                    val.SetValueUIntPtr(new UIntPtr(ToUInt64(value, j)));
                                    break;
                            }
                            break;
                        case 'z':
                            Encoding enc;
                            int nulSize;
                            switch (rep)
                            {
                                case 7:
                                    enc = Encoding.UTF8;
                                    nulSize = 1;
                                    break;
                                case 6:
                                    enc = Encoding.UTF7;
                                    nulSize = 1;
                                    break;
                                case 5:
                                    enc = Encoding.Unicode;
                                    nulSize = 2;
                                    break;
                                case 4:
                                    enc = Encoding.BigEndianUnicode;
                                    nulSize = 2;
                                    break;
                                case 3:
                                    enc = Encoding.GetEncoding(12001);
                                    nulSize = 4;
                                    break;
                                case 2:
                                    enc = Encoding.GetEncoding(12000);
                                    nulSize = 4;
                                    break;
                                case 1:
                                    enc = Encoding.ASCII;
                                    nulSize = 1;
                                    break;
                                case 0:
                                    enc = Encoding.ASCII;
                                    nulSize = 0;
                                    break;
                                default:
                                    return null;
                            }

                            int i1 = j;

                            switch (nulSize)
                            {
                                case 0:
                                    while (i1 < value.Length && value[i1] != 0)
                                        i1++;

                                    val = new USv(new string(enc.GetChars(value, j, i1 - j)));
                                    if (i1 == value.Length)
                                        j = i1;
                                    else
                                        j = i1 + 1;
                                    break;
                                case 1:
                                    while (i1 < value.Length && value[i1] != 0)
                                        i1++;

                                    val = new USv(new string(enc.GetChars(value, j, i1 - j)));
                                    if (i1 == value.Length)
                                        j = i1;
                                    else
                                        j = i1 + 1;
                                    break;
                                case 2:
                                    while (i1 < value.Length)
                                    {
                                        if (i1 + 1 == value.Length)
                                        {
                                            i1++;
                                            break;
                                        }
                                        if (value[i1] == 0 && value[i1 + 1] == 0)
                                            break;

                                        i1++;
                                    }

                                    val = new USv(new string(enc.GetChars(value, j, i1 - j)));
                                    if (i1 == value.Length)
                                        j = i1;
                                    else
                                        j = i1 + 2;
                                    break;
                                case 4:
                                    while (i1 < value.Length)
                                    {
                                        if (i1 + 3 >= value.Length)
                                        {
                                            i1 = value.Length;
                                            break;
                                        }
                                        if (value[i1] == 0 && value[i1 + 1] == 0 && value[i1 + 2] == 0 && value[i1 + 3] == 0)
                                            break;

                                        i1++;
                                    }

                                    val = new USv(new string(enc.GetChars(value, j, i1 - j)));
                                    if (i1 == value.Length)
                                        j = i1;
                                    else
                                        j = i1 + 4;
                                    break;
                                default:
                                    return null;
                            }

                            break;
                        default:
                            return null;
                    }
                    AddValue(result, name, val, opCount, f);
                    j += size;
                    remains -= size;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the size of the resulting data to unpack and the count of the operations.
        /// </summary>
        /// <param name="spec">The specifier.</param>
        /// <param name="remains">The remaining size of the data to unpack.</param>
        /// <param name="repeater">The repeater.</param>
        /// <param name="opCount">Output count of the operations, or -1 for any number.</param>
        /// <param name="size">Output size of the data to unpack.</param>
        private static bool GetSizeToUnpack(char spec, int remains, int repeater, out int opCount, out int size)
        {
            switch (spec)
            {
                case '@':
                    size = 0;
                    opCount = repeater;
                    break;
                case 'X':
                    size = -1;
                    opCount = repeater;
                    break;
                case 'u':
                    size = 0;
                    opCount = 1;
                    break;
                case 'B':
                case 'b':
                    size = (repeater != -1) ? ((repeater + 7) >> 3) : remains;
                    opCount = 1;
                    break;
                case 'A':
                case 'Z':
                case 'a':
                    size = (repeater != -1) ? repeater : remains;
                    opCount = 1;
                    break;
                case 'H':
                case 'h':
                    size = (repeater != -1) ? ((repeater + 1) >> 1) : remains;
                    opCount = 1;
                    break;
                case 'C':
                case 'c':
                case 'x':
                    size = 1;
                    opCount = repeater;
                    break;
                case 'U':
                case 'W':
                    size = 2;
                    opCount = repeater;
                    break;
                case 'G':
                case 'S':
                case 'g':
                case 'n':
                case 's':
                case 'v':
                    size = 2;
                    opCount = repeater;
                    break;
                case 'E':
                case 'I':
                case 'L':
                case 'N':
                case 'V':
                case 'Y':
                case 'e':
                case 'f':
                case 'i':
                case 'l':
                case 'y':
                    size = 4;
                    opCount = repeater;
                    break;
                case 'J':
                case 'K':
                case 'Q':
                case 'R':
                case 'd':
                case 'j':
                case 'k':
                case 'q':
                case 'r':
                    size = 8;
                    opCount = repeater;
                    break;
                case 'p':
                case 't':
                    size = IntPtr.Size;
                    opCount = repeater;
                    break;
                case 'T':
                    size = UIntPtr.Size;
                    opCount = repeater;
                    break;
                case 'P':
                    size = IntPtr.Size;
                    opCount = 1;
                    break;
                case 'z':
                    size = 0;
                    opCount = 1;
                    break;
                default:
                    size = 0;
                    opCount = repeater;
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Parses a format token into the name, specifier and repeater parts.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="i">The index of a token start, updated to the item next to the token.</param>
        /// <param name="specifier">Output specifier.</param>
        /// <param name="repeater">Output repeater.</param>
        /// <param name="name">Output name.</param>
        public static void ParseFormatToken(string format, ref int i, out char specifier, out int repeater, out string name)
        {
            specifier = format[i++];
            repeater = ParseRepeater(format, ref i);

            if (i == format.Length)
            {
                name = "";
                return;
            }

            int p = format.IndexOf('/', i);
            if (p >= 0)
            {
                name = format.Substring(i, p - i);
                i = p + 1;
            }
            else
            {
                name = format.Substring(i);
                i = format.Length;
            }
        }

        /// <summary>
        /// Adds the value into the associative array with the appropriately modified name.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="repeater">The repeater.</param>
        /// <param name="index">The index.</param>
        public static void AddValue(UAv result, string name, USv value, int repeater, int index)
        {
            if (name != "")
            {
                if (repeater > 1 || repeater == -1)
                    name += (index + 1).ToString();

                result.Set(name, value);
                return;
            }

            while (result.KeyExists(index.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                index++;
            result.Set(index.ToString(System.Globalization.CultureInfo.InvariantCulture), value);
        }
        #endregion
        #region Pack/Unpack Single Value Methods
        /// <summary>
        /// Determines the size of the packed single value specified by the format string.
        /// </summary>
        /// <param name="format">The format string. Only single data type specifier is allowed. 
        /// Repeaters and multiple data type specifiers are not permitted. Since prefix specifiers can be passed, the string is not break-proofed.</param>
        /// <returns>The size of the resulting packed array, or 0 if the format string is invalid. </returns>
        public static int SingleArgSize(string format)
        {
            switch (format)
            {
                case "c":
                case "C":
                    return 1;
                case "U":
                case "W":
                    return 2;
                case "s":
                case "S":
                case "n":
                case "v":
                case "G":
                case "g":
                    return 2;
                case "i":
                case "I":
                case "l":
                case "L":
                case "N":
                case "V":
                case "E":
                case "e":
                case "f":
                case "Y":
                case "y":
                    return 4;
                case "q":
                case "Q":
                case "k":
                case "K":
                case "j":
                case "J":
                case "d":
                case "R":
                case "r":
                    return 8;
                case "p":
                case "P":
                case "t":
                    return IntPtr.Size;
                case "T":
                    return UIntPtr.Size;
            }

            return 0;
        }

        /// <summary>
        /// Packs the single value specified by the object given.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static byte[] PackSingle(UBitType type, object value)
        {
            switch (type)
            {
                    // common string data types
                case UBitType.NullPaddedAsciiString:
                    return PackSingle("a", value);
                case UBitType.SpacePaddedAsciiString:
                    return PackSingle("A", value);
                case UBitType.NullPaddedAsciiStringWithNulTerminator:
                    return PackSingle("Z", value);
                case UBitType.UuEncodedString:
                    return PackSingle("u", value);
                case UBitType.BitStringAscendingOrder:
                    return PackSingle("b", value);
                case UBitType.BitStringDescendingOrder:
                    return PackSingle("B", value);
                case UBitType.HexStringLowNibble:
                    return PackSingle("h", value);
                case UBitType.HexStringHighNibble:
                    return PackSingle("H", value);

                    // short data types
                case UBitType.SignedAsciiChar:
                    return PackSingle("c", value);
                case UBitType.UnsignedAsciiChar:
                    return PackSingle("C", value);
                case UBitType.SignedUnicodeChar:
                    return PackSingle("U", value);
                case UBitType.UnsignedUnicodeChar:
                    return PackSingle("W", value);
                case UBitType.SignedInteger:
                    return PackSingle("i", value);
                case UBitType.UnsignedInteger:
                    return PackSingle("I", value);
                case UBitType.SignedShort:
                    return PackSingle("s", value);
                case UBitType.SignedShortBe:
                    return PackSingle("G", value);
                case UBitType.SignedShortLe:
                    return PackSingle("g", value);
                case UBitType.UnsignedShort:
                    return PackSingle("S", value);
                case UBitType.UnsignedShortBe:
                    return PackSingle("n", value);
                case UBitType.UnsignedShortLe:
                    return PackSingle("v", value);
                case UBitType.SignedLong:
                    return PackSingle("l", value);
                case UBitType.SignedLongBe:
                    return PackSingle("E", value);
                case UBitType.SignedLongLe:
                    return PackSingle("e", value);
                case UBitType.UnsignedLong:
                    return PackSingle("L", value);
                case UBitType.UnsignedLongBe:
                    return PackSingle("N", value);
                case UBitType.UnsignedLongLe:
                    return PackSingle("V", value);
                case UBitType.UnsignedQuad:
                    return PackSingle("Q", value);
                case UBitType.UnsignedQuadBe:
                    return PackSingle("K", value);
                case UBitType.UnsignedQuadLe:
                    return PackSingle("J", value);
                case UBitType.SignedQuad:
                    return PackSingle("q", value);
                case UBitType.SignedQuadBe:
                    return PackSingle("k", value);
                case UBitType.SignedQuadLe:
                    return PackSingle("j", value);
                case UBitType.Float:
                    return PackSingle("f", value);
                case UBitType.FloatBe:
                    return PackSingle("Y", value);
                case UBitType.FloatLe:
                    return PackSingle("y", value);
                case UBitType.Double:
                    return PackSingle("d", value);
                case UBitType.DoubleBe:
                    return PackSingle("R", value);
                case UBitType.DoubleLe:
                    return PackSingle("r", value);
                case UBitType.SignedPointer:
                    return PackSingle("t", value);
                case UBitType.UnsignedPointer:
                    return PackSingle("T", value);

                    // strings with nul terminator
                case UBitType.StringUtf8With1ByteNullTerminator:
                    return PackSingle("z7", value);
                case UBitType.StringUtf7With1ByteNullTerminator:
                    return PackSingle("z6", value);
                case UBitType.StringUtf16With2ByteNullTerminator:
                    return PackSingle("z5", value);
                case UBitType.StringBeWith2ByteNullTerminator:
                    return PackSingle("z4", value);
                case UBitType.StringUtf32BeWith4ByteNullTerminator:
                    return PackSingle("z3", value);
                case UBitType.StringUtf32With4ByteNullTerminator:
                    return PackSingle("z2", value);
                case UBitType.StringAsciiWith1ByteNullTerminator:
                    return PackSingle("z1", value);
                case UBitType.StringAsciiWithoutNullTerminator:
                    return PackSingle("z0", value);
            }

            return UBinaryUtils.EmptyArray;


        }

        /// <summary>
        /// Packs the single value specified by the object given.
        /// </summary>
        /// <param name="format">The data type format string. Only single data type specifier is allowed. Repeaters and modifiers are not accepted.</param>
        /// <param name="value">The value.</param>
        public static byte[] PackSingle(string format, sbyte value)
        {
            return PackSingle(format, new USv((long)value));
        }

        /// <summary>
        /// Packs the single value specified by the object given.
        /// </summary>
        /// <param name="format">The data type format string. Only single data type specifier is allowed. Repeaters and modifiers are not accepted.</param>
        /// <param name="value">The value.</param>
        public static byte[] PackSingle(string format, byte value)
        {
            return PackSingle(format, new USv((long)value));
        }

        /// <summary>
        /// Packs the single value specified by the object given.
        /// </summary>
        /// <param name="format">The data type format string. Only single data type specifier is allowed. Repeaters and modifiers are not accepted.</param>
        /// <param name="value">The value.</param>
        public static byte[] PackSingle(string format, ushort value)
        {
            return PackSingle(format, new USv((long)value));
        }

        /// <summary>
        /// Packs the single value specified by the object given.
        /// </summary>
        /// <param name="format">The data type format string. Only single data type specifier is allowed. Repeaters and modifiers are not accepted.</param>
        /// <param name="value">The value.</param>
        public static byte[] PackSingle(string format, uint value)
        {
            return PackSingle(format, new USv((long)value));
        }

        /// <summary>
        /// Packs the single value specified by the object given.
        /// </summary>
        /// <param name="format">The data type format string. Only single data type specifier is allowed. Repeaters and modifiers are not accepted.</param>
        /// <param name="value">The value.</param>
        public static byte[] PackSingle(string format, ulong value)
        {
            return PackSingle(format, new USv(value));
        }

        /// <summary>
        /// Packs the single value specified by the object given.
        /// </summary>
        /// <param name="format">The data type format string. Only single data type specifier is allowed. Repeaters and modifiers are not accepted.</param>
        /// <param name="value">The value.</param>
        public static byte[] PackSingle(string format, short value)
        {
            return PackSingle(format, new USv((long)value));
        }

        /// <summary>
        /// Packs the single value specified by the object given.
        /// </summary>
        /// <param name="format">The data type format string. Only single data type specifier is allowed. Repeaters and modifiers are not accepted.</param>
        /// <param name="value">The value.</param>
        public static byte[] PackSingle(string format, int value)
        {
            return PackSingle(format, new USv((long)value));
        }

        /// <summary>
        /// Packs the single value specified by the object given.
        /// </summary>
        /// <param name="format">The data type format string. Only single data type specifier is allowed. Repeaters and modifiers are not accepted.</param>
        /// <param name="value">The value.</param>
        public static byte[] PackSingle(string format, long value)
        {
            return PackSingle(format, new USv(value));
        }

        /// <summary>
        /// Packs the single value specified by the object given.
        /// </summary>
        /// <param name="format">The data type format string. Only single data type specifier is allowed. Repeaters and modifiers are not accepted.</param>
        /// <param name="value">The value.</param>
        public static byte[] PackSingle(string format, float value)
        {
            return PackSingle(format, new USv(value));
        }

        /// <summary>
        /// Packs the single value specified by the object given.
        /// </summary>
        /// <param name="format">The data type format string. Only single data type specifier is allowed. Repeaters and modifiers are not accepted.</param>
        /// <param name="value">The value.</param>
        public static byte[] PackSingle(string format, double value)
        {
            return PackSingle(format, new USv(value));
        }

        /// <summary>
        /// Packs the single value specified by the object given.
        /// </summary>
        /// <param name="format">The data type format string. Only single data type specifier is allowed. Repeaters and modifiers are not accepted.</param>
        /// <param name="value">The value.</param>
        public static byte[] PackSingle(string format, string value)
        {
            return PackSingle(format, new USv(value));
        }

        /// <summary>
        /// Packs the single value specified by the object given.
        /// </summary>
        /// <param name="format">The data type format string. Only single data type specifier is allowed. Repeaters and modifiers are not accepted.</param>
        /// <param name="value">The value.</param>
        public static byte[] PackSingle(string format, object value)
        {
            return PackSingle(format, new USv(value));
        }

        /// <summary>
        /// Packs the single value specified by the object given.
        /// </summary>
        /// <param name="format">The data type format string. Only single data type specifier is allowed. Repeaters and modifiers are not accepted.</param>
        /// <param name="value">The value.</param>
        public static byte[] PackSingle(string format, USv value)
        {
#if sdebug
            int ssd = DS.PushMethod("PackSingle");
#endif
            if (String.IsNullOrEmpty(format))
                return new byte[0];

            char type = format[0];
            int pos = 1;
            int repeater = 1;

            switch (type)
            {
                case 'A':
                case 'B':
                case 'H':
                case 'Z':
                case 'a':
                case 'b':
                case 'h':
                case 'z':
                    repeater = ParseRepeater(format, ref pos);
                    break;
                default:
                    if (format.Length > 1)
                        return new byte[0];
                    break;
            }

            int offset = 0;
            switch (type)
            {
                case 'u':
                    // takes a string as a data source
                    string uuEncodeSource = value.ToString();

                    // replace it by the encoded string
                    string uuEncodeResult = UUEncoder.Encode(USpk.SpkEncoding.GetBytes(uuEncodeSource), true);
                    if (uuEncodeResult.Length <= 0) return new byte[0];

                    byte[] result_ = new byte[uuEncodeResult.Length];
                    for (int a = 0; a < uuEncodeResult.Length; a++)
                        result_[a] = (byte)uuEncodeResult[a];

#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result_;
                case 'A':
                case 'Z':
                case 'a':
                    string as1 = (string)value;
                    if (repeater == -1)
                        repeater = type == 'Z' ? as1.Length + 1 : as1.Length;

                    int l1 = Math.Min((type == 'Z') ? as1.Length + 1 : as1.Length, repeater);
                    if (repeater <= 0) return new byte[0];

                    byte[] result1 = new byte[repeater];
                    byte filler = (byte)((type == 'a' || type == 'Z') ? '\x00' : '\x20');

                    if (repeater > l1)
                        Fill(result1, filler, offset + l1, repeater - l1);
                    for (int i = 0; i < l1; i++)
                        if (type == 'Z' && i == as1.Length)
                            result1[offset + i] = filler;
                        else
                            result1[offset + i] = (byte)as1[i];

#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'H':
                case 'h':
                    string hs = (string)value;
                    if (repeater == -1)
                        repeater = hs.Length;

                    int l4 = Math.Min(hs.Length, repeater);
                    if (l4 <= 0) return new byte[0];

                    byte[] ds0 = new byte[l4];
                    int ph = (type == 'h') ? 0 : 4;

                    int sh = 0;
                    for (int i = 0; i < repeater; i++)
                    {
                        int j = UStringUtils.AlphaNumericToDigit(hs[i]);
                        if (j > 15)
                            j = 0;

                        if (i % 2 == 0)
                        {
                            ds0[offset] = (byte)(j << ph);
                            sh++;
                        }
                        else
                        {
                            ds0[offset] |= (byte)(j << (4 - ph));
                            offset++;
                        }
                    }

                    result1 = new byte[sh];
                    Array.Copy(ds0, result1, sh);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'B':
                case 'b':
                    string bs1 = (string)value;
                    int n1 = bs1.Length;
                    if (repeater == -1)
                        repeater = n1;

                    int sv = 0;
                    sv += (repeater + 7) / 8;

                    if (repeater > n1)
                        repeater = n1;

                    int n0 = sv;
                    n1 = repeater;

                    result1 = new byte[n0];

                    int i0 = 0, x0 = 0;
                    if (type == 'B')
                    {
                        for (int l0 = 0; l0++ < n1; )
                        {
                            x0 |= bs1[i0++] & 1;
                            if ((l0 & 7) > 0)
                                x0 <<= 1;
                            else
                            {
                                result1[offset++] = (byte)(x0 & 0xFF);
                                x0 = 0;
                            }
                        }
                    }
                    else
                    {
                        for (int l0 = 0; l0++ < n1; )
                        {
                            if ((bs1[i0++] & 1) > 0)
                                x0 |= 0x80;
                            if ((l0 & 7) > 0)
                                x0 >>= 1;
                            else
                            {
                                result1[offset++] = (byte)(x0 & 0xFF);
                                x0 = 0;
                            }
                        }
                    }

                    if ((n1 & 7) > 0)
                    {
                        if (type == 'B')
                            x0 <<= 7 - (n1 & 7);
                        else
                            x0 >>= 7 - (n1 & 7);

                        result1[offset] = (byte)(x0 & 0xFF);
                    }

#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'C':
                case 'c':
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return new byte[] { value.ToByte() };
                case 'U':
                    result1 = new byte[UMarshalHelper.UInt16Size];
                    PackNumber(GetBytes((short)value.ToChar()), IsLittleEndian, result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'W':
                    result1 = new byte[UMarshalHelper.UInt16Size];
                    PackNumber(GetBytes((ushort)value.ToChar()), IsLittleEndian, result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 's':
                    result1 = new byte[UMarshalHelper.Int16Size];
                    PackNumber(GetBytes((short)value.ToInt16()), IsLittleEndian, result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'S':
                    result1 = new byte[UMarshalHelper.UInt16Size];
                    PackNumber(GetBytes((ushort)value.ToUInt16()), IsLittleEndian, result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'i':
                case 'l':
                    result1 = new byte[UMarshalHelper.Int32Size];
                    PackNumber(GetBytes(value.ToInt32()), IsLittleEndian, result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'I':
                case 'L':
                    result1 = new byte[UMarshalHelper.UInt32Size];
                    PackNumber(GetBytes(value.ToUInt32()), IsLittleEndian, result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'n':
                case 'v':
                    result1 = new byte[UMarshalHelper.UInt16Size];
                    PackNumber(GetBytes((ushort)value.ToUInt16()), type == 'v', result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'G':
                case 'g':
                    result1 = new byte[UMarshalHelper.Int16Size];
                    PackNumber(GetBytes((short)value.ToInt16()), type == 'g', result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'N':
                case 'V':
                    result1 = new byte[UMarshalHelper.Int32Size];
                    PackNumber(GetBytes(value.ToInt32()), type == 'V', result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'E':
                case 'e':
                    result1 = new byte[UMarshalHelper.Int32Size];
                    PackNumber(GetBytes(value.ToInt32()), type == 'e', result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'q':
                    result1 = new byte[UMarshalHelper.Int64Size];
                    PackNumber(GetBytes(value.ToInt64()), IsLittleEndian, result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'Q':
                    result1 = new byte[UMarshalHelper.UInt64Size];
                    PackNumber(GetBytes(value.ToUInt64()), IsLittleEndian, result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'j':
                case 'k':
                    result1 = new byte[UMarshalHelper.Int64Size];
                    PackNumber(GetBytes(value.ToInt64()), type == 'j', result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'J':
                case 'K':
                    result1 = new byte[UMarshalHelper.UInt64Size];
                    PackNumber(GetBytes(value.ToUInt64()), type == 'J', result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'f':
                    result1 = new byte[UMarshalHelper.FloatSize];
                    PackNumber(GetBytes(value.ToFloat()), IsLittleEndian, result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'Y':
                case 'y':
                    result1 = new byte[UMarshalHelper.FloatSize];
                    PackNumber(GetBytes(value.ToFloat()), type == 'y', result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'd':
                    result1 = new byte[UMarshalHelper.DoubleSize];
                    PackNumber(GetBytes(value.ToDouble()), IsLittleEndian, result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'R':
                case 'r':
                    result1 = new byte[UMarshalHelper.DoubleSize];
                    PackNumber(GetBytes(value.ToDouble()), type == 'r', result1, ref offset);
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 't':
                    result1 = new byte[IntPtr.Size];
                    switch (IntPtr.Size)
                    {
                        case 4:
                            PackNumber(GetBytes(value.ToIntPtr().ToInt32()), IsLittleEndian, result1, ref offset);
                            break;
                        case 8:
                            PackNumber(GetBytes(value.ToIntPtr().ToInt64()), IsLittleEndian, result1, ref offset);
                            break;
                        default:
                            return new byte[0];
                    }
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'T':
                    result1 = new byte[UIntPtr.Size];
                    switch (UIntPtr.Size)
                    {
                        case 4:
                            PackNumber(GetBytes(value.ToUIntPtr().ToUInt32()), IsLittleEndian, result1, ref offset);
                            break;
                        case 8:
                            PackNumber(GetBytes(value.ToUIntPtr().ToUInt64()), IsLittleEndian, result1, ref offset);
                            break;
                        default:
                            return new byte[0];
                    }
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
                case 'z':
                    System.Text.Encoding enc;
                    int nulSize;
                    switch (repeater)
                    {
                        case 7:
                            enc = System.Text.Encoding.UTF8;
                            nulSize = 1;
                            break;
                        case 6:
                            enc = System.Text.Encoding.UTF7;
                            nulSize = 1;
                            break;
                        case 5:
                            enc = System.Text.Encoding.Unicode;
                            nulSize = 2;
                            break;
                        case 4:
                            enc = System.Text.Encoding.BigEndianUnicode;
                            nulSize = 2;
                            break;
                        case 3:
                            enc = System.Text.Encoding.GetEncoding(12001);
                            nulSize = 4;
                            break;
                        case 2:
                            enc = System.Text.Encoding.GetEncoding(12000);
                            nulSize = 4;
                            break;
                        case 1:
                            enc = System.Text.Encoding.ASCII;
                            nulSize = 1;
                            break;
                        case 0:
                            enc = System.Text.Encoding.ASCII;
                            nulSize = 0;
                            break;
                        default:
                            return new byte[0];
                    }

                    string source = value.ToString();
                    var val = new UByteString(enc.GetBytes(Convert.ToString(source)), true) {TextEncoding = enc};

                    byte[] data = val.Data;
                    result1 = new byte[data.Length + nulSize];
                    foreach (byte b in data)
                        result1[offset++] = b;
                    while (nulSize-- > 0)
                        result1[offset++] = 0;

                    val.Dispose();
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return result1;
            }

#if sdebug
            DS.PopMethod(ssd);
#endif   
            return new byte[0];
        }

        /// <summary>
        /// Unpacks the specified single value specified by the object given.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static USv UnpackSingle(UBitType type, byte[] value)
        {
            switch (type)
            {
                    // common string data types
                case UBitType.NullPaddedAsciiString:
                    return UnpackSingle("a", value);
                case UBitType.SpacePaddedAsciiString:
                    return UnpackSingle("A", value);
                case UBitType.NullPaddedAsciiStringWithNulTerminator:
                    return UnpackSingle("Z", value);
                case UBitType.UuEncodedString:
                    return UnpackSingle("u", value);
                case UBitType.BitStringAscendingOrder:
                    return UnpackSingle("b", value);
                case UBitType.BitStringDescendingOrder:
                    return UnpackSingle("B", value);
                case UBitType.HexStringLowNibble:
                    return UnpackSingle("h", value);
                case UBitType.HexStringHighNibble:
                    return UnpackSingle("H", value);

                    // short data types
                case UBitType.SignedAsciiChar:
                    return UnpackSingle("c", value);
                case UBitType.UnsignedAsciiChar:
                    return UnpackSingle("C", value);
                case UBitType.SignedUnicodeChar:
                    return UnpackSingle("U", value);
                case UBitType.UnsignedUnicodeChar:
                    return UnpackSingle("W", value);
                case UBitType.SignedInteger:
                    return UnpackSingle("i", value);
                case UBitType.UnsignedInteger:
                    return UnpackSingle("I", value);
                case UBitType.SignedShort:
                    return UnpackSingle("s", value);
                case UBitType.SignedShortBe:
                    return UnpackSingle("G", value);
                case UBitType.SignedShortLe:
                    return UnpackSingle("g", value);
                case UBitType.UnsignedShort:
                    return UnpackSingle("S", value);
                case UBitType.UnsignedShortBe:
                    return UnpackSingle("n", value);
                case UBitType.UnsignedShortLe:
                    return UnpackSingle("v", value);
                case UBitType.SignedLong:
                    return UnpackSingle("l", value);
                case UBitType.SignedLongBe:
                    return UnpackSingle("E", value);
                case UBitType.SignedLongLe:
                    return UnpackSingle("e", value);
                case UBitType.UnsignedLong:
                    return UnpackSingle("L", value);
                case UBitType.UnsignedLongBe:
                    return UnpackSingle("N", value);
                case UBitType.UnsignedLongLe:
                    return UnpackSingle("V", value);
                case UBitType.UnsignedQuad:
                    return UnpackSingle("Q", value);
                case UBitType.UnsignedQuadBe:
                    return UnpackSingle("K", value);
                case UBitType.UnsignedQuadLe:
                    return UnpackSingle("J", value);
                case UBitType.SignedQuad:
                    return UnpackSingle("q", value);
                case UBitType.SignedQuadBe:
                    return UnpackSingle("k", value);
                case UBitType.SignedQuadLe:
                    return UnpackSingle("j", value);
                case UBitType.Float:
                    return UnpackSingle("f", value);
                case UBitType.FloatBe:
                    return UnpackSingle("Y", value);
                case UBitType.FloatLe:
                    return UnpackSingle("y", value);
                case UBitType.Double:
                    return UnpackSingle("d", value);
                case UBitType.DoubleBe:
                    return UnpackSingle("R", value);
                case UBitType.DoubleLe:
                    return UnpackSingle("r", value);
                case UBitType.SignedPointer:
                    return UnpackSingle("t", value);
                case UBitType.UnsignedPointer:
                    return UnpackSingle("T", value);

                    // strings with nul terminator
                case UBitType.StringUtf8With1ByteNullTerminator:
                    return UnpackSingle("z7", value);
                case UBitType.StringUtf7With1ByteNullTerminator:
                    return UnpackSingle("z6", value);
                case UBitType.StringUtf16With2ByteNullTerminator:
                    return UnpackSingle("z5", value);
                case UBitType.StringBeWith2ByteNullTerminator:
                    return UnpackSingle("z4", value);
                case UBitType.StringUtf32BeWith4ByteNullTerminator:
                    return UnpackSingle("z3", value);
                case UBitType.StringUtf32With4ByteNullTerminator:
                    return UnpackSingle("z2", value);
                case UBitType.StringAsciiWith1ByteNullTerminator:
                    return UnpackSingle("z1", value);
                case UBitType.StringAsciiWithoutNullTerminator:
                    return UnpackSingle("z0", value);
            }

            return new USv();
        }

        /// <summary>
        /// Unpacks the single value specified by the object given.
        /// </summary>
        /// <param name="format">The data type format string. Only single data type specifier is allowed. Repeaters and modifiers are not accepted.</param>
        /// <param name="buffer">The buffer.</param>
        /// <returns>Null if any input error occurs.</returns>
        public static USv UnpackSingle(string format, byte[] buffer)
        {
            return UnpackSingle(format, 0, buffer);
        }

        /// <summary>
        /// Unpacks the single value specified by the object given.
        /// </summary>
        /// <param name="format">The data type format string. Only single data type specifier is allowed. Repeaters and modifiers are not accepted.</param>
        /// <param name="pos">The starting position of the data to unpack. Default is 0.</param>
        /// <param name="buffer">The buffer.</param>
        public static USv UnpackSingle(string format, uint pos, byte[] buffer)
        {
#if sdebug
            int ssd = DS.PushMethod("UnpackSingle");
#endif
            if (buffer == null)
                return new USv();

            if (String.IsNullOrEmpty(format))
                return new USv();

            char type = format[0];
            int x = 1;
            int l = 1;

            switch (type)
            {
                case 'A':
                case 'B':
                case 'H':
                case 'Z':
                case 'a':
                case 'b':
                case 'h':
                case 'z':
                    l = ParseRepeater(format, ref x);
                    break;
                default:
                    if (format.Length > 1)
                        return new USv();
                    break;
            }

            long remains = buffer.Length - pos;
            uint jj;

            switch (type)
            {
                case 'u':
                    jj = pos;
                    while (jj < buffer.Length && (buffer[jj] > 32 && buffer[jj] < 97))
                    {
                        for (int pp = (buffer[jj++] - 32) & 0x3F; pp > 0; pp -= 3)
                        {
                            if (jj < buffer.Length && buffer[jj] >= 32) jj++;
                            if (jj < buffer.Length && buffer[jj] >= 32) jj++;
                            if (jj < buffer.Length && buffer[jj] >= 32) jj++;
                            if (jj < buffer.Length && buffer[jj] >= 32) jj++;
                        }
                        if (jj < buffer.Length && buffer[jj] == 10)
                            jj++;
                        else if (jj + 1 < buffer.Length && buffer[jj + 1] == 10)
                            jj += 2;
                    }
                    uint uul = jj - pos;
                    string uust = Encoding.ASCII.GetString(buffer, (int)pos, (int)uul);
                    var uu_result = UUEncoder.Decode(uust);
                    var uuval = new UByteString(uu_result, true);
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return new USv(uuval.ToString());
                case 'A':
                case 'Z':
                case 'a':
                    byte padding = (byte)((type == 'a' || type == 'Z') ? 0 : 0x20);
                    long azl = l != -1 ? l : remains;
                    long azz = pos + azl - 1;

                    while (azz >= pos && buffer[azz] == padding)
                        azz--;
#if sdebug
                    DS.PopMethod(ssd);
#endif   
                    return new USv(Encoding.ASCII.GetString(buffer, (int)pos, (int)(azz - pos + 1)));
                case 'H':
                case 'h':
                    uint hjj = pos;
                    int hpp = (type == 'h') ? 0 : 4;
                    long hll = (l != -1) ? ((l + 1) >> 1) : remains;

                    using (UStringBuilder sb = new UStringBuilder((int)hll))
                    {
                        for (int f = 0; f < hll; f++)
                        {
                            sb.Append("0123456789ABCDEF"[(buffer[hjj] >> hpp) & 0xF]);
                            if (l == -1 || l > sb.Size()) sb.Append("0123456789ABCDEF"[(buffer[hjj] >> 4 - hpp) & 0xF]);
                            hjj++;
                        }
#if sdebug
                        DS.PopMethod(ssd);
#endif           
                        return new USv(sb.ToString());
                    }
                case 'B':
                case 'b':
                    long tl = l != -1 ? l : remains * 8;
                    int t = 0;
                    uint i1 = pos;
                    using (UStringBuilder sb = new UStringBuilder((int)tl))
                    {
                        if (type == 'b')
                        {
                            for (int i2 = 0; i2 < tl; i2++)
                            {
                                if ((i2 & 7) > 0)
                                    t >>= 1;
                                else
                                    t = buffer[i1++];
                                sb.Append((char)(48 + (t & 1)));
                            }
                        }
                        else
                        {
                            for (int i2 = 0; i2 < tl; i2++)
                            {
                                if ((i2 & 7) > 0)
                                    t <<= 1;
                                else
                                    t = buffer[i1++];
                                sb.Append((char)(48 + ((t & 0x80) > 0 ? 1 : 0)));
                            }
                        }
#if sdebug
                        DS.PopMethod(ssd);
#endif
                        return new USv(sb.ToString());
                    }
                case 'c':
                    if (buffer.Length - pos < UMarshalHelper.ByteSize)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return new USv((long)(sbyte)buffer[pos]);
                case 'C':
                    if (buffer.Length - pos < UMarshalHelper.ByteSize)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return new USv((long)buffer[pos]);
                case 'U':
                    if (buffer.Length - pos < UMarshalHelper.Int16Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return new USv((long)ToInt16(buffer, (int)pos));
                case 'W':
                    if (buffer.Length - pos < UMarshalHelper.Int16Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return new USv((long)ToUInt16(buffer, (int)pos));
                case 's':
                    if (buffer.Length - pos < UMarshalHelper.Int16Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return new USv((long)ToInt16(buffer, (int)pos));
                case 'S':
                    if (buffer.Length - pos < UMarshalHelper.UInt16Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return new USv((long)ToUInt16(buffer, (int)pos));
                case 'i':
                case 'l':
                    if (buffer.Length - pos < UMarshalHelper.Int32Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return new USv((long)ToInt32(buffer, (int)pos));
                case 'I':
                case 'L':
                    if (buffer.Length - pos < UMarshalHelper.UInt32Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return new USv((long)ToUInt32(buffer, (int)pos));
                case 'n':
                    if (buffer.Length - pos < UMarshalHelper.UInt16Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return IsLittleEndian ?
                        new USv((long)ToUInt16(buffer, UEndian.Big, (int)pos)) : new USv((long)ToUInt16(buffer, (int)pos));
                case 'v':
                    if (buffer.Length - pos < UMarshalHelper.UInt16Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return !IsLittleEndian ?
                        new USv((long)ToUInt16(buffer, UEndian.Little, (int)pos)) : new USv((long)ToUInt16(buffer, (int)pos));
                case 'G':
                    if (buffer.Length - pos < UMarshalHelper.Int16Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return IsLittleEndian ?
                        new USv((long)ToInt16(buffer, UEndian.Big, (int)pos)) : new USv((long)ToInt16(buffer, (int)pos));
                case 'g':
                    if (buffer.Length - pos < UMarshalHelper.Int16Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return !IsLittleEndian ?
                        new USv((long)ToInt16(buffer, UEndian.Little, (int)pos)) : new USv((long)ToInt16(buffer, (int)pos));
                case 'N':
                    if (buffer.Length - pos < UMarshalHelper.UInt32Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return IsLittleEndian ?
                        new USv((long)ToUInt32(buffer, UEndian.Big, (int)pos)) : new USv((long)ToUInt32(buffer, (int)pos));
                case 'V':
                    if (buffer.Length - pos < UMarshalHelper.UInt32Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return !IsLittleEndian ?
                        new USv((long)ToUInt32(buffer, UEndian.Little, (int)pos)) : new USv((long)ToUInt32(buffer, (int)pos));
                case 'E':
                    if (buffer.Length - pos < UMarshalHelper.Int32Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return IsLittleEndian ?
                        new USv((long)ToInt32(buffer, UEndian.Big, (int)pos)) : new USv((long)ToInt32(buffer, (int)pos));
                case 'e':
                    if (buffer.Length - pos < UMarshalHelper.Int32Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return !IsLittleEndian ?
                        new USv((long)ToInt32(buffer, UEndian.Little, (int)pos)) : new USv((long)ToInt32(buffer, (int)pos));
                case 'k':
                    if (buffer.Length - pos < UMarshalHelper.Int64Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return IsLittleEndian ?
                        new USv(ToInt64(buffer, UEndian.Big, (int)pos)) : new USv(ToInt64(buffer, (int)pos));
                case 'K':
                    if (buffer.Length - pos < UMarshalHelper.UInt64Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return IsLittleEndian ?
                        new USv(ToUInt64(buffer, UEndian.Big, (int)pos)) : new USv(ToUInt64(buffer, (int)pos));
                case 'j':
                    if (buffer.Length - pos < UMarshalHelper.Int64Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return !IsLittleEndian ?
                        new USv(ToInt64(buffer, UEndian.Little, (int)pos)) : new USv(ToInt64(buffer, (int)pos));
                case 'J':
                    if (buffer.Length - pos < UMarshalHelper.UInt64Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return !IsLittleEndian ?
                        new USv(ToUInt64(buffer, UEndian.Little, (int)pos)) : new USv(ToUInt64(buffer, (int)pos));
                case 'q':
                    if (buffer.Length - pos < UMarshalHelper.Int64Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return new USv(ToInt64(buffer, (int)pos));
                case 'Q':
                    if (buffer.Length - pos < UMarshalHelper.UInt64Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return new USv(ToUInt64(buffer, (int)pos));
                case 'f':
                    if (buffer.Length - pos < UMarshalHelper.FloatSize)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return new USv(ToSingle(buffer, (int)pos));
                case 'y':
                    if (buffer.Length - pos < UMarshalHelper.FloatSize)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return IsLittleEndian ?
                        new USv(ToSingle(buffer, (int)pos)) : new USv(ToSingle(buffer, UEndian.Little, (int)pos));
                case 'Y':
                    if (buffer.Length - pos < UMarshalHelper.FloatSize)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return !IsLittleEndian ?
                        new USv(ToSingle(buffer, (int)pos)) : new USv(ToSingle(buffer, UEndian.Big, (int)pos));
                case 'd':
                    if (buffer.Length - pos < UMarshalHelper.DoubleSize)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return new USv(ToDouble(buffer, (int)pos));
                case 'r':
                    if (buffer.Length - pos < UMarshalHelper.DoubleSize)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return IsLittleEndian ?
                        new USv(ToDouble(buffer, (int)pos)) : new USv(ToDouble(buffer, UEndian.Little, (int)pos));
                case 'R':
                    if (buffer.Length - pos < UMarshalHelper.DoubleSize)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    return !IsLittleEndian ?
                        new USv(ToDouble(buffer, (int)pos)) : new USv(ToDouble(buffer, UEndian.Big, (int)pos));
                case 't':
                    if (buffer.Length - pos < IntPtr.Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    switch (IntPtr.Size)
                    {
                        case 4:
                            return new USv(new IntPtr(ToInt32(buffer, (int)pos)));
                        case 8:
                            return new USv(new IntPtr(ToInt64(buffer, (int)pos)));
                        default:
                            return new USv();
                    }
                case 'T':
                    if (buffer.Length - pos < UIntPtr.Size)
                        return new USv();
#if sdebug
                    DS.PopMethod(ssd);
#endif
                    switch (UIntPtr.Size)
                    {
                        case 4:
                            return new USv(new UIntPtr(ToUInt32(buffer, (int)pos)));
                        case 8:
                            return new USv(new UIntPtr(ToUInt64(buffer, (int)pos)));
                        default:
                            return new USv();
                    }
                case 'z':
                    System.Text.Encoding enc;
                    int nulSize;
                    switch (l)
                    {
                        case 7:
                            enc = System.Text.Encoding.UTF8;
                            nulSize = 1;
                            break;
                        case 6:
                            enc = System.Text.Encoding.UTF7;
                            nulSize = 1;
                            break;
                        case 5:
                            enc = System.Text.Encoding.Unicode;
                            nulSize = 2;
                            break;
                        case 4:
                            enc = System.Text.Encoding.BigEndianUnicode;
                            nulSize = 2;
                            break;
                        case 3:
                            enc = System.Text.Encoding.GetEncoding(12001);
                            nulSize = 4;
                            break;
                        case 2:
                            enc = System.Text.Encoding.GetEncoding(12000);
                            nulSize = 4;
                            break;
                        case 1:
                            enc = System.Text.Encoding.ASCII;
                            nulSize = 1;
                            break;
                        case 0:
                            enc = System.Text.Encoding.ASCII;
                            nulSize = 0;
                            break;
                        default:
                            return null;
                    }

                    uint zi1 = pos;

                    switch (nulSize)
                    {
                        case 0:
                            while (zi1 < buffer.Length && buffer[zi1] != 0)
                                zi1++;

                            return new USv(new string(enc.GetChars(buffer, (int)pos, (int)(zi1 - pos))));
                        case 1:
                            while (zi1 < buffer.Length && buffer[zi1] != 0)
                                zi1++;

                            return new USv(new string(enc.GetChars(buffer, (int)pos, (int)(zi1 - pos))));
                        case 2:
                            while (zi1 < buffer.Length)
                            {
                                if (zi1 + 1 == buffer.Length)
                                {
                                    zi1++;
                                    break;
                                }
                                if (buffer[zi1] == 0 && buffer[zi1 + 1] == 0)
                                    break;

                                zi1++;
                            }

                            return new USv(new string(enc.GetChars(buffer, (int)pos, (int)(zi1 - pos))));
                        case 4:
                            while (zi1 < buffer.Length)
                            {
                                if (zi1 + 3 >= buffer.Length)
                                {
                                    zi1 = (uint)buffer.Length;
                                    break;
                                }
                                if (buffer[zi1] == 0 && buffer[zi1 + 1] == 0 && buffer[zi1 + 2] == 0 && buffer[zi1 + 3] == 0)
                                    break;

                                zi1++;
                            }

                            return new USv(new string(enc.GetChars(buffer, (int)pos, (int)(zi1 - pos))));
                        default:
                            return new USv();
                    }
            }

            return new USv();
        }
        #endregion
        #region Platform
        /// <summary>
        /// Returns a value indicating whether the current architecture is a little endian architecture.
        /// </summary>
        private static bool AmILittleEndian()
        {
            // examining a double value of one gives the LSB as the left-most byte by placing it into the array
            byte[] array = GetDoubleBytes(1d);
            return (array.Length == 8 && array[0] == 0 && array[array.Length - 1] != 0);
        }
        #endregion
        #region Flipping
        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static bool FlipBool(bool value)
        {
            return Flip(value);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static char FlipChar(char value)
        {
            return Flip(value);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="ascii">if set to <c>true</c> [ascii].</param>
        /// <returns></returns>
        public static char FlipAsciiChar(char value, bool ascii)
        {
            return Flip(value, ascii);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte FlipByte(byte value)
        {
            return Flip(value);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static sbyte FlipSByte(sbyte value)
        {
            return Flip(value);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static short FlipInt16(short value)
        {
            return Flip(value);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static int FlipInt32(int value)
        {
            return Flip(value);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static long FlipInt64(long value)
        {
            return Flip(value);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static IntPtr FlipIntPtr(IntPtr value)
        {
            return Flip(value);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static ushort FlipUInt16(ushort value)
        {
            return Flip(value);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static uint FlipUInt32(uint value)
        {
            return Flip(value);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static ulong FlipUInt64(ulong value)
        {
            return Flip(value);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static UIntPtr FlipUIntPtr(UIntPtr value)
        {
            return Flip(value);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static float FlipSingle(float value)
        {
            return Flip(value);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static double FlipDouble(double value)
        {
            return Flip(value);
        }


        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static bool Flip(bool value)
        {
            byte[] data = GetBoolBytes(value);
            byte[] flipped = UBinaryUtils.Reverse(data);

            return ToBoolean(flipped, 0);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static char Flip(char value)
        {
            byte[] data = GetCharBytes(value);
            byte[] flipped = UBinaryUtils.Reverse(data);

            return ToChar(flipped, 0);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="ascii">if set to <c>true</c> [ascii].</param>
        /// <returns></returns>
        public static char Flip(char value, bool ascii)
        {
            if (!ascii)
                return Flip(value);

            byte[] data = GetAsciiCharBytes(value);
            byte[] flipped = UBinaryUtils.Reverse(data);

            return ToAsciiChar(flipped, 0);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte Flip(byte value)
        {
            byte[] data = GetByteBytes(value);
            byte[] flipped = UBinaryUtils.Reverse(data);

            return ToByte(flipped, 0);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static sbyte Flip(sbyte value)
        {
            byte[] data = GetSByteBytes(value);
            byte[] flipped = UBinaryUtils.Reverse(data);

            return ToSByte(flipped, 0);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static short Flip(short value)
        {
            byte[] data = GetInt16Bytes(value);
            byte[] flipped = UBinaryUtils.Reverse(data);

            return ToInt16(flipped, 0);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static int Flip(int value)
        {
            byte[] data = GetInt32Bytes(value);
            byte[] flipped = UBinaryUtils.Reverse(data);

            return ToInt32(flipped, 0);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static long Flip(long value)
        {
            byte[] data = GetInt64Bytes(value);
            byte[] flipped = UBinaryUtils.Reverse(data);

            return ToInt64(flipped, 0);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static IntPtr Flip(IntPtr value)
        {
            byte[] data = GetIntPtrBytes(value);
            byte[] flipped = UBinaryUtils.Reverse(data);

            return ToIntPtr(flipped, 0);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static ushort Flip(ushort value)
        {
            byte[] data = GetUInt16Bytes(value);
            byte[] flipped = UBinaryUtils.Reverse(data);

            return ToUInt16(flipped, 0);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static uint Flip(uint value)
        {
            byte[] data = GetUInt32Bytes(value);
            byte[] flipped = UBinaryUtils.Reverse(data);

            return ToUInt32(flipped, 0);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static ulong Flip(ulong value)
        {
            byte[] data = GetUInt64Bytes(value);
            byte[] flipped = UBinaryUtils.Reverse(data);

            return ToUInt64(flipped, 0);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static UIntPtr Flip(UIntPtr value)
        {
            byte[] data = GetUIntPtrBytes(value);
            byte[] flipped = UBinaryUtils.Reverse(data);

            return ToUIntPtr(flipped, 0);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static float Flip(float value)
        {
            byte[] data = GetSingleBytes(value);
            byte[] flipped = UBinaryUtils.Reverse(data);

            return ToSingle(flipped, 0);
        }

        /// <summary>
        /// Flips the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static double Flip(double value)
        {
            byte[] data = GetDoubleBytes(value);
            byte[] flipped = UBinaryUtils.Reverse(data);

            return ToDouble(flipped, 0);
        }
        #endregion
        #region GetBytes
        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <returns></returns>
        public static byte[] GetBoolBytes(bool value, UEndian endian)
        {
            return GetBytes(value, endian);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetBoolBytes(bool value)
        {
            return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetCharBytes(char value, UEndian endian)
        {
            return GetBytes(value, endian);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetCharBytes(char value)
        {
            return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetAsciiCharBytes(char value, UEndian endian)
        {
            return GetBytes(value, endian, true);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetAsciiCharBytes(char value)
        {
            return GetBytes(value, true);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetByteBytes(byte value, UEndian endian)
        {
            return GetBytes(value, endian);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetByteBytes(byte value)
        {
            return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        [CLSCompliant(false)]
        public static byte[] GetSByteBytes(sbyte value, UEndian endian)
        {
            return GetBytes(value, endian);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static byte[] GetSByteBytes(sbyte value)
        {
            return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetInt16Bytes(short value, UEndian endian)
        {
            return GetBytes(value, endian);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetInt16Bytes(short value)
        {
            return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetInt32Bytes(int value, UEndian endian)
        {
            return GetBytes(value, endian);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetInt32Bytes(int value)
        {
            return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetInt64Bytes(long value, UEndian endian)
        {
            return GetBytes(value, endian);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetInt64Bytes(long value)
        {
            return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetIntPtrBytes(IntPtr value, UEndian endian)
        {
            return GetBytes(value, endian);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetIntPtrBytes(IntPtr value)
        {
            return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        [CLSCompliant(false)]
        public static byte[] GetUInt16Bytes(ushort value, UEndian endian)
        {
            return GetBytes(value, endian);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static byte[] GetUInt16Bytes(ushort value)
        {
            return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        [CLSCompliant(false)]
        public static byte[] GetUInt32Bytes(uint value, UEndian endian)
        {
            return GetBytes(value, endian);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static byte[] GetUInt32Bytes(uint value)
        {
            return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        [CLSCompliant(false)]
        public static byte[] GetUInt64Bytes(ulong value, UEndian endian)
        {
            return GetBytes(value, endian);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static byte[] GetUInt64Bytes(ulong value)
        {
            return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        [CLSCompliant(false)]
        public static byte[] GetUIntPtrBytes(UIntPtr value, UEndian endian)
        {
            return GetBytes(value, endian);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static byte[] GetUIntPtrBytes(UIntPtr value)
        {
            return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetSingleBytes(float value, UEndian endian)
        {
            return GetBytes(value, endian);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetSingleBytes(float value)
        {
            return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetDoubleBytes(double value, UEndian endian)
        {
            return GetBytes(value, endian);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetDoubleBytes(double value)
        {
            return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetStringBytes(string value)
        {
            return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetAsciiStringBytes(string value)
        {
            return GetBytes(value, true);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetStringBytesRev(string value)
        {
            return (UBinaryUtils.Reverse(GetBytes(value)));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetAsciiStringBytesRev(string value)
        {
            return (UBinaryUtils.Reverse(GetBytes(value, true)));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetBytes(bool value, UEndian endian)
        {
            byte[] data = GetBytes(value);
            return ((endian == UEndian.Native || endian == Endian) ? data : UBinaryUtils.Reverse(data));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetBytes(bool value)
        {
            var union = new UBitUnion();
            union.Boolean = value;

            byte[] result = union.ToByteArray(UMarshalHelper.BoolSize);

            return result;
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetBytes(char value, UEndian endian)
        {
            byte[] data = GetBytes(value);
            return ((endian == UEndian.Native || endian == Endian) ? data : UBinaryUtils.Reverse(data));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetBytes(char value)
        {
            var union = new UBitUnion();
            union.Char = value;

            byte[] result = union.ToByteArray(UMarshalHelper.UnicodeCharSize);

            return result;
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <param name="ascii">if set to <c>true</c> [ascii].</param>
        public static byte[] GetBytes(char value, UEndian endian, bool ascii)
        {
            byte[] data = GetBytes(value);
            return ((endian == UEndian.Native || endian == Endian) ? data : UBinaryUtils.Reverse(data));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="ascii">if set to <c>true</c> [ascii].</param>
        public static byte[] GetBytes(char value, bool ascii)
        {
            if (ascii)
                return GetBytes((byte)value);
            else
                return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetBytes(byte value, UEndian endian)
        {
            byte[] data = GetBytes(value);
            return ((endian == UEndian.Native || endian == Endian) ? data : UBinaryUtils.Reverse(data));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetBytes(byte value)
        {
            var union = new UBitUnion();
            union.Byte = value;

            byte[] result = union.ToByteArray(UMarshalHelper.ByteSize);

            return result;
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        [CLSCompliant(false)]
        public static byte[] GetBytes(sbyte value, UEndian endian)
        {
            byte[] data = GetBytes(value);
            return ((endian == UEndian.Native || endian == Endian) ? data : UBinaryUtils.Reverse(data));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static byte[] GetBytes(sbyte value)
        {
            var union = new UBitUnion();
            union.SByte = value;

            byte[] result = union.ToByteArray(UMarshalHelper.SByteSize);

            return result;
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetBytes(short value, UEndian endian)
        {
            byte[] data = GetBytes(value);
            return ((endian == UEndian.Native || endian == Endian) ? data : UBinaryUtils.Reverse(data));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetBytes(short value)
        {
            var union = new UBitUnion();
            union.Int16 = value;

            byte[] result = union.ToByteArray(UMarshalHelper.Int16Size);

            return result;
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetBytes(int value, UEndian endian)
        {
            byte[] data = GetBytes(value);
            return ((endian == UEndian.Native || endian == Endian) ? data : UBinaryUtils.Reverse(data));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetBytes(int value)
        {
            var union = new UBitUnion();
            union.Int32 = value;

            byte[] result = union.ToByteArray(UMarshalHelper.Int32Size);

            return result;
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetBytes(long value, UEndian endian)
        {
            byte[] data = GetBytes(value);
            return ((endian == UEndian.Native || endian == Endian) ? data : UBinaryUtils.Reverse(data));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetBytes(long value)
        {
            var union = new UBitUnion();
            union.Int64 = value;

            byte[] result = union.ToByteArray(UMarshalHelper.Int64Size);

            return result;
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetBytes(IntPtr value, UEndian endian)
        {
            byte[] data = GetBytes(value);
            return ((endian == UEndian.Native || endian == Endian) ? data : UBinaryUtils.Reverse(data));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetBytes(IntPtr value)
        {
            var union = new UBitUnion();
            if (UMarshalHelper.IntPtrSize == 8)
                union.Int64 = value.ToInt64();
            else
                union.Int32 = value.ToInt32();

            byte[] result = union.ToByteArray(UMarshalHelper.IntPtrSize);

            return result;
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        [CLSCompliant(false)]
        public static byte[] GetBytes(ushort value, UEndian endian)
        {
            byte[] data = GetBytes(value);
            return ((endian == UEndian.Native || endian == Endian) ? data : UBinaryUtils.Reverse(data));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static byte[] GetBytes(ushort value)
        {
            var union = new UBitUnion();
            union.UInt16 = value;

            byte[] result = union.ToByteArray(UMarshalHelper.UInt16Size);

            return result;
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        [CLSCompliant(false)]
        public static byte[] GetBytes(uint value, UEndian endian)
        {
            byte[] data = GetBytes(value);
            return ((endian == UEndian.Native || endian == Endian) ? data : UBinaryUtils.Reverse(data));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static byte[] GetBytes(uint value)
        {
            var union = new UBitUnion();
            union.UInt32 = value;

            byte[] result = union.ToByteArray(UMarshalHelper.UInt32Size);

            return result;
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        [CLSCompliant(false)]
        public static byte[] GetBytes(ulong value, UEndian endian)
        {
            byte[] data = GetBytes(value);
            return ((endian == UEndian.Native || endian == Endian) ? data : UBinaryUtils.Reverse(data));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static byte[] GetBytes(ulong value)
        {
            var union = new UBitUnion();
            union.UInt64 = value;

            byte[] result = union.ToByteArray(UMarshalHelper.UInt64Size);

            return result;
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        [CLSCompliant(false)]
        public static byte[] GetBytes(UIntPtr value, UEndian endian)
        {
            byte[] data = GetBytes(value);
            return ((endian == UEndian.Native || endian == Endian) ? data : UBinaryUtils.Reverse(data));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        [CLSCompliant(false)]
        public static byte[] GetBytes(UIntPtr value)
        {
            var union = new UBitUnion();
            if (UMarshalHelper.UIntPtrSize == 8)
                union.UInt64 = value.ToUInt64();
            else
                union.UInt32 = value.ToUInt32();

            byte[] result = union.ToByteArray(UMarshalHelper.UIntPtrSize);

            return result;
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetBytes(float value, UEndian endian)
        {
            byte[] data = GetBytes(value);
            return ((endian == UEndian.Native || endian == Endian) ? data : UBinaryUtils.Reverse(data));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetBytes(float value)
        {
            var union = new UBitUnion();
            union.Single = value;

            byte[] result = union.ToByteArray(UMarshalHelper.FloatSize);

            return result;
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        public static byte[] GetBytes(double value, UEndian endian)
        {
            byte[] data = GetBytes(value);
            return ((endian == UEndian.Native || endian == Endian) ? data : UBinaryUtils.Reverse(data));
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetBytes(double value)
        {
            var union = new UBitUnion();
            union.Double = value;

            byte[] result = union.ToByteArray(UMarshalHelper.DoubleSize);

            return result;
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetBytes(string value)
        {
            return Encoding.UTF8.GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="ascii">if set to <c>true</c> [ascii].</param>
        public static byte[] GetBytes(string value, bool ascii)
        {
            if (ascii)
                return UBinaryUtils.AsciiStringToBin(value);
            else
                return GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        public static byte[] GetBytesRev(string value)
        {
            byte[] data = Encoding.UTF8.GetBytes(value);
            return UBinaryUtils.Reverse(data);
        }

        /// <summary>
        /// Gets the byte array representation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="ascii">if set to <c>true</c> [ascii].</param>
        public static byte[] GetBytesRev(string value, bool ascii)
        {
            byte[] data = ascii ? UBinaryUtils.AsciiStringToBin(value) : GetBytes(value);
            return UBinaryUtils.Reverse(data);
        }
        #endregion
        #region ToValue
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        public static bool ToBoolean(byte[] value, int startIndex = 0)
        {
            return ToBoolean(value, Endian, startIndex);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <param name="startIndex">The start index.</param>
        public static bool ToBoolean(byte[] value, UEndian endian, int startIndex = 0)
        {
            var union = new UBitUnion();
            byte[] data = ((endian == UEndian.Native || endian == Endian)) ?
                value : UBinaryUtils.Reverse(value, UMarshalHelper.BoolSize);

            union.FromByteArray(data, startIndex, UMarshalHelper.BoolSize);

            return union.Boolean;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        public static char ToChar(byte[] value, int startIndex = 0)
        {
            return ToChar(value, Endian, startIndex);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <param name="startIndex">The start index.</param>
        public static char ToChar(byte[] value, UEndian endian, int startIndex = 0)
        {
            var union = new UBitUnion();
            bool needsFlip = endian != UEndian.Native && endian != Endian;

            union.FromByteArray(value, startIndex, UMarshalHelper.UnicodeCharSize);
            if (needsFlip) union.Swap16();

            return union.Char;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        public static char ToAsciiChar(byte[] value, int startIndex = 0)
        {
            return ToAsciiChar(value, Endian, startIndex);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <param name="startIndex">The start index.</param>
        public static char ToAsciiChar(byte[] value, UEndian endian, int startIndex = 0)
        {
            var union = new UBitUnion();
            byte[] data = ((endian == UEndian.Native || endian == Endian)) ?
                value : UBinaryUtils.Reverse(value, UMarshalHelper.AsciiCharSize);

            union.FromByteArray(data, startIndex, UMarshalHelper.AsciiCharSize);

            return union.Char;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        [CLSCompliant(false)]
        public static sbyte ToSByte(byte[] value, int startIndex = 0)
        {
            return ToSByte(value, Endian, startIndex);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <param name="startIndex">The start index.</param>
        [CLSCompliant(false)]
        public static sbyte ToSByte(byte[] value, UEndian endian, int startIndex = 0)
        {
            var union = new UBitUnion();
            byte[] data = ((endian == UEndian.Native || endian == Endian)) ?
                value : UBinaryUtils.Reverse(value, UMarshalHelper.SByteSize);

            union.FromByteArray(data, startIndex, UMarshalHelper.SByteSize);

            return union.SByte;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        public static byte ToByte(byte[] value, int startIndex = 0)
        {
            return ToByte(value, Endian, startIndex);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <param name="startIndex">The start index.</param>
        public static byte ToByte(byte[] value, UEndian endian, int startIndex = 0)
        {
            var union = new UBitUnion();
            byte[] data = ((endian == UEndian.Native || endian == Endian)) ?
                value : UBinaryUtils.Reverse(value, UMarshalHelper.ByteSize);

            union.FromByteArray(data, startIndex, UMarshalHelper.ByteSize);

            return union.Byte;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        public static short ToInt16(byte[] value, int startIndex = 0)
        {
            return ToInt16(value, Endian, startIndex);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <param name="startIndex">The start index.</param>
        public static short ToInt16(byte[] value, UEndian endian, int startIndex = 0)
        {
            var union = new UBitUnion();
            bool needsFlip = endian != UEndian.Native && endian != Endian;

            union.FromByteArray(value, startIndex, UMarshalHelper.Int16Size);
            if (needsFlip) union.Swap16();

            return union.Int16;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        public static int ToInt32(byte[] value, int startIndex = 0)
        {
            return ToInt32(value, Endian, startIndex);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <param name="startIndex">The start index.</param>
        public static int ToInt32(byte[] value, UEndian endian, int startIndex = 0)
        {
            var union = new UBitUnion();
            bool needsFlip = endian != UEndian.Native && endian != Endian;

            union.FromByteArray(value, startIndex, UMarshalHelper.Int32Size);
            if (needsFlip) union.Swap32();

            return union.Int32;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        public static long ToInt64(byte[] value, int startIndex = 0)
        {
            return ToInt64(value, Endian, startIndex);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <param name="startIndex">The start index.</param>
        public static long ToInt64(byte[] value, UEndian endian, int startIndex = 0)
        {
            var union = new UBitUnion();
            bool needsFlip = endian != UEndian.Native && endian != Endian;

            union.FromByteArray(value, startIndex, UMarshalHelper.Int64Size);
            if (needsFlip) union.Swap64();

            return union.Int64;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        public static IntPtr ToIntPtr(byte[] value, int startIndex = 0)
        {
            return ToIntPtr(value, Endian, startIndex);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <param name="startIndex">The start index.</param>
        public static IntPtr ToIntPtr(byte[] value, UEndian endian, int startIndex = 0)
        {
            var union = new UBitUnion();
            bool needsFlip = endian != UEndian.Native && endian != Endian;

            union.FromByteArray(value, startIndex, UMarshalHelper.IntPtrSize);
            if (!needsFlip)
                return new IntPtr(UMarshalHelper.IntPtrSize == 8 ? union.Int64 : union.Int32);

            if (UMarshalHelper.IntPtrSize == 4)
                union.Swap32();
            if (UMarshalHelper.IntPtrSize == 8)
                union.Swap64();

            return new IntPtr(UMarshalHelper.IntPtrSize == 8 ? union.Int64 : union.Int32);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        [CLSCompliant(false)]
        public static ushort ToUInt16(byte[] value, int startIndex = 0)
        {
            return ToUInt16(value, Endian, startIndex);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <param name="startIndex">The start index.</param>
        [CLSCompliant(false)]
        public static ushort ToUInt16(byte[] value, UEndian endian, int startIndex = 0)
        {
            var union = new UBitUnion();
            bool needsFlip = endian != UEndian.Native && endian != Endian;

            union.FromByteArray(value, startIndex, UMarshalHelper.UInt16Size);
            if (needsFlip) union.Swap16();

            return union.UInt16;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        [CLSCompliant(false)]
        public static uint ToUInt32(byte[] value, int startIndex = 0)
        {
            return ToUInt32(value, Endian, startIndex);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <param name="startIndex">The start index.</param>
        [CLSCompliant(false)]
        public static uint ToUInt32(byte[] value, UEndian endian, int startIndex = 0)
        {
            var union = new UBitUnion();
            bool needsFlip = endian != UEndian.Native && endian != Endian;

            union.FromByteArray(value, startIndex, UMarshalHelper.UInt32Size);
            if (needsFlip) union.Swap32();

            return union.UInt32;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        [CLSCompliant(false)]
        public static ulong ToUInt64(byte[] value, int startIndex = 0)
        {
            return ToUInt64(value, Endian, startIndex);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <param name="startIndex">The start index.</param>
        [CLSCompliant(false)]
        public static ulong ToUInt64(byte[] value, UEndian endian, int startIndex = 0)
        {
            var union = new UBitUnion();
            bool needsFlip = endian != UEndian.Native && endian != Endian;

            union.FromByteArray(value, startIndex, UMarshalHelper.UInt64Size);
            if (needsFlip) union.Swap64();

            return union.UInt64;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        [CLSCompliant(false)]
        public static UIntPtr ToUIntPtr(byte[] value, int startIndex = 0)
        {
            return ToUIntPtr(value, Endian, startIndex);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <param name="startIndex">The start index.</param>
        [CLSCompliant(false)]
        public static UIntPtr ToUIntPtr(byte[] value, UEndian endian, int startIndex = 0)
        {
            var union = new UBitUnion();
            bool needsFlip = endian != UEndian.Native && endian != Endian;

            union.FromByteArray(value, startIndex, UMarshalHelper.UIntPtrSize);
            if (!needsFlip)
                return new UIntPtr(UMarshalHelper.UIntPtrSize == 8 ? union.UInt64 : union.UInt32);

            if (UMarshalHelper.IntPtrSize == 4)
                union.Swap32();
            if (UMarshalHelper.IntPtrSize == 8)
                union.Swap64();

            return new UIntPtr(UMarshalHelper.UIntPtrSize == 8 ? union.UInt64 : union.UInt32);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        public static float ToSingle(byte[] value, int startIndex = 0)
        {
            return ToSingle(value, Endian, startIndex);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <param name="startIndex">The start index.</param>
        public static float ToSingle(byte[] value, UEndian endian, int startIndex = 0)
        {
            var union = new UBitUnion();
            bool needsFlip = endian != UEndian.Native && endian != Endian;

            union.FromByteArray(value, startIndex, UMarshalHelper.FloatSize);
            if (needsFlip) union.Swap32();

            return union.Single;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        public static double ToDouble(byte[] value, int startIndex = 0)
        {
            return ToDouble(value, Endian, startIndex);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="endian">The endian.</param>
        /// <param name="startIndex">The start index.</param>
        public static double ToDouble(byte[] value, UEndian endian, int startIndex = 0)
        {
            var union = new UBitUnion();
            bool needsFlip = endian != UEndian.Native && endian != Endian;

            union.FromByteArray(value, startIndex, UMarshalHelper.DoubleSize);
            if (needsFlip) union.Swap64();

            return union.Double;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static string ToStringRev(byte[] value)
        {
            byte[] flipped = UBinaryUtils.Reverse(value);
            return ToString(flipped);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        public static string ToStringRev(byte[] value, int startIndex)
        {
            byte[] flipped = UBinaryUtils.Reverse(value);
            return ToString(flipped, startIndex);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="length">The length.</param>
        public static string ToStringRev(byte[] value, int startIndex, int length)
        {
            byte[] flipped = UBinaryUtils.Reverse(value);
            return ToString(flipped, startIndex, length);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        public static string ToString(byte[] value)
        {
            return value == null ? "" : (ToString(value, 0, value.Length));
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        public static string ToString(byte[] value, int startIndex)
        {
            return (value == null) ? "" : (ToString(value, startIndex, (value.Length - startIndex)));
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="length">The length.</param>
        public static string ToString(byte[] value, int startIndex, int length)
        {
            if (value == null)
                return "";

            if (startIndex < 0 || startIndex >= value.Length)
                return "";

            if (length < 0)
                return "";

            if (startIndex > (value.Length - length))
                return "";

            if (length == 0)
                return "";

            using (var sb = new UStringBuilder((length * 3) - 1))
            {
                int end = startIndex + length;
                for (int i = startIndex; i < end; i++)
                {
                    if (i > startIndex)
                        sb.Append('-');

                    char hi = (char)((value[i] >> 4) & 0xF);
                    char lo = (char)(value[i] & 0xF);

                    hi = (hi < (char)10) ? (char)(hi + 48) : (char)((hi - 10) + 65);
                    lo = (lo < (char)10) ? (char)(lo + 48) : (char)((lo - 10) + 65);

                    sb.Append(hi);
                    sb.Append(lo);
                }

                return sb.ToString();
            }
        }
        #endregion
        #region Stuff
        /// <summary>
        /// Fills the specified array segment with the value.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="value">The value.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        public static void Fill(byte[] array, byte value, int offset, int count)
        {
            if (array == null)
                return;

            if (offset < 0 || offset + count > array.Length)
                return;

            if (count < 0)
                return;

            if (array.Length == 0)
                return;

            for (int i = 0; i < count; i++)
                array[offset + i] = value;
        }
        #endregion
        #endregion
    }
}
