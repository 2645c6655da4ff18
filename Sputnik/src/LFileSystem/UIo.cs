/*
 * Wraps System.IO file, directory and path operations in static nested classes that mostly pass
 * path arguments through Path.ResolvePath first and then turn any exception into a plain return
 * value: false, an empty string or array, zero, DateTime.MinValue, FileAttributes.Normal or a null
 * stream. Inside UIo the names Path, File, Directory, FileMode, FileAccess, FileShare and
 * FileAttributes bind to the nested types, so framework calls carry an explicit System.IO prefix.
 * The nested enums hold the framework's numeric values and are converted to and from them by
 * casts. TextEncodingDetect examines a byte buffer for File.GetFileEncoding, File.IsText checks a
 * decode and re-encode round trip, and Helpers parses drives and shares for the relative and
 * absolute path methods in Path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using Sputnik.LBinary;
using Sputnik.LUtils;
using Sputnik.LHashers;
using Sputnik.LMath;
using HashDepot;
using Sputnik.LEnums;
using Sputnik.LString;

namespace Sputnik.LFileSystem
{
    /// <summary>
    /// Static container whose members share no state except the public separator fields in Path.
    /// Because failures come back as sentinel values, a caller cannot tell a missing item from one
    /// whose query threw.
    /// </summary>
    public static class UIo
    {
        /// <summary>
        /// Same numeric values as System.IO.FileAccess. File.Open casts between the two by number,
        /// so changing a value here would open files with different rights.
        /// </summary>
        [Flags] public enum FileAccess : uint {  Read = 0x00000001,  Write = 0x00000002,  ReadWrite = 1 | 2}
        /// <summary>
        /// Each value equals the System.IO.FileAttributes member of the same name, which lets
        /// Directory and File cast attribute sets in both directions. Normal is also the failure
        /// result of the GetAttributes methods.
        /// </summary>
        [Flags] public enum FileAttributes : uint
        {
            Archive = 32,
            Compressed = 2048,
            Device = 64,
            Directory = 16,
            Encrypted = 16384,
            Hidden = 2,
            Normal = 128,
            NotContentIndexed = 8192,
            Offline = 4096,
            ReadOnly = 1,
            ReparsePoint = 1024,
            SparseFile = 512,
            System = 4,
            Temporary = 256,
        }
        /// <summary>
        /// The values match System.IO.FileMode one for one because File.Open passes them through a
        /// cast, and the framework reads each one as a single mode.
        /// </summary>
        [Flags] public enum FileMode : uint
        {
            Create = 2,
            CreateNew = 1,
            Append = 6,
            Open = 3,
            OpenOrCreate = 4,
            Truncate = 5,
        }
        /// <summary>
        /// The values match System.IO.FileShare, so the cast in File.Open keeps their meaning.
        /// ReadWrite is the union of Read and Write.
        /// </summary>
        [Flags] public enum FileShare : uint
        {
            None = 0x00000000,  //file is opened in exclusive mode
            Read = 0x00000001,  //other threads can read from the file
            ReadWrite = 0x00000003,  //other threads can read and write from the file
            Write = 0x00000002, //other threads can write from to file
            Delete = 0x00000004,    //other threads can delete file
            Inheritable = 0x00000010,   //the file is [inheritable by the child process](https://learn.microsoft.com/en-us/windows/desktop/procthread/child-processes)
        }

        /// <summary>
        /// Parses Windows drive and share prefixes from strings alone and never touches the disk.
        /// Path.GetRelativePath uses GetDriveOrShare to refuse paths on different volumes, and
        /// Path.GetAbsolutePath uses IsAbsolutePath.
        /// </summary>
        private static class Helpers
        {
            /// <summary>
            /// Returns the text up to and including the first colon, when that colon is past
            /// position 0 and no backslash comes before it. 'C:\x' gives 'C:'. ':x' gives empty
            /// because the colon is at 0. '\\srv\c:' gives empty because the backslash comes first.
            /// Null or empty input is returned unchanged.
            /// </summary>
            public static string GetDrive(string path)
            {
                if (string.IsNullOrEmpty(path))
                    return path;
                var colon_index = path.IndexOf(':');
                var slash_index = path.IndexOf('\\');
                if (colon_index <= 0)
                    return string.Empty;
                else if ((slash_index < 0) || (slash_index > colon_index))
                    return path.Substring(0, colon_index + 1);
                return string.Empty;
            }
            /// <summary>
            /// Builds a '\\server\share' prefix in three steps: everything through the first double
            /// backslash, then the next segment with its backslash, then the segment after that up
            /// to the following backslash or the end. '\\srv\data\x' gives '\\srv\data'. '\\srv',
            /// '\\srv\' and any path without a double backslash give empty.
            /// </summary>
            public static string GetShare(string path)
            {
                if (string.IsNullOrEmpty(path))
                    return path;
                var remaining = path;
                // The double backslash is searched for anywhere in the string, not only at the
                // start, and any text before it is kept in the result.
                var index = remaining.IndexOf("\\\\", StringComparison.Ordinal);
                if (index < 0)
                    return string.Empty;
                var share = remaining.Substring(0, index + "\\\\".Length);
                remaining = remaining.Remove(0, index + "\\\\".Length);
                index = remaining.IndexOf('\\');
                // An empty server segment, as in '\\\share', ends the parse here with an empty
                // result.
                if (index <= 0)
                    return string.Empty;
                share += remaining.Substring(0, index + 1);
                remaining = remaining.Remove(0, index + 1);
                index = remaining.IndexOf('\\');
                if (index < 0)
                    index = remaining.Length;
                else if (index == 0)
                    return string.Empty;
                share += remaining.Substring(0, index);
                // The share can end in a backslash only when nothing follows the server's
                // separator, as in '\\srv\'. There the last segment adds nothing, and the empty
                // share name yields empty.
                return share[share.Length - 1] == '\\' ? string.Empty : share;
            }
            /// <summary>
            /// A drive letter takes precedence over a share. Each helper runs twice when it
            /// succeeds. Null or empty input comes back as is, and anything unrecognised comes back
            /// empty.
            /// </summary>
            public static string GetDriveOrShare(string path)
            {
                if (string.IsNullOrEmpty(path))
                    return path;
                if (!string.IsNullOrEmpty(Helpers.GetDrive(path)))
                    return Helpers.GetDrive(path);
                else if (!string.IsNullOrEmpty(Helpers.GetShare(path)))
                    return Helpers.GetShare(path);
                return string.Empty;
            }
            /// <summary>
            /// Converts '/' to '\' only for the prefix tests; the share check still receives the
            /// caller's original string. Long-form '\\?\' paths count only in their '\\?\UNC\'
            /// form.
            /// </summary>
            private static bool IsUncPath(string filePath)
            {
                if (string.IsNullOrEmpty(filePath))
                    return false;
                var path = Helpers.ConvertForwardSlashsToBackSlashs(filePath);
                if (path.StartsWith("\\\\"))
                {
                    if (path.StartsWith("\\\\?\\UNC\\"))
                        return !string.IsNullOrEmpty(Helpers.GetShare(filePath));
                    else if (path.StartsWith("\\\\?\\"))
                        return false;
                    return !string.IsNullOrEmpty(Helpers.GetShare(filePath));
                }
                return false;
            }
            /// <summary>
            /// Absolute here means either a UNC share per IsUncPath or a drive-letter path with the
            /// colon second, such as 'C:' or 'C:\x'. Rooted forms like '\x' are not absolute. A
            /// null path throws from Replace, and GetAbsolutePath catches that.
            /// </summary>
            public static bool IsAbsolutePath(string path)
            {
                path = path.Replace('/', '\\');
                if (path.Length < 2)
                    return false;
                if (path.Substring(0, 2) == "\\\\")
                    return IsUncPath(path);
                return (path.Substring(1, 1) == ":") && Helpers.IsDriveLetterPath(path);
            }
            /// <summary>
            /// True when the first colon sits at index 1, as in 'C:'.
            /// </summary>
            private static bool IsDriveLetterPath(string filePath)
            {
                if (string.IsNullOrEmpty(filePath))
                    return false;
                return filePath.IndexOf(':') == 1;
            }
            /// <summary>
            /// Null and empty strings pass through untouched.
            /// </summary>
            private static string ConvertForwardSlashsToBackSlashs(string text)
            {
                if (!string.IsNullOrEmpty(text))
                    return text.Replace('/', '\\');
                return text;
            }
        }
        /// <summary>
        /// Guesses a text encoding from a byte buffer. It tries, in order, a byte order mark, UTF-8
        /// validity, UTF-16 newline pairs and UTF-16 null-byte ratios. The tuning fields can only
        /// be written, and each new instance starts from the defaults below.
        /// </summary>
        private class TextEncodingDetect
        {
            private readonly byte[] _utf16BeBom = new byte[] { 0xFE, 0xFF };

            private readonly byte[] _utf16LeBom = new byte[] { 0xFF, 0xFE };

            private readonly byte[] _utf8Bom = new byte[] { 0xEF, 0xBB, 0xBF };

            /// <summary>
            /// When true, a zero byte rules out UTF-8 and ASCII. A buffer that reaches the end of
            /// DetectEncoding with zero bytes is then reported as None instead of Ansi.
            /// </summary>
            private bool _nullSuggestsBinary = true;

            /// <summary>
            /// A percentage, not a fraction; CheckUtf16Ascii divides it by 100. The bytes at one
            /// parity must be zero more often than this share to count as the high bytes of UTF-16.
            /// </summary>
            private double _utf16ExpectedNullPercent = 70;

            /// <summary>
            /// The bytes at the other parity must be zero less often than this share for the UTF-16
            /// guess to hold.
            /// </summary>
            private double _utf16UnexpectedNullPercent = 10;

            public TextEncodingDetect() { }

            public bool NullSuggestsBinary
            {
                set { _nullSuggestsBinary = value; }
            }

            /// <summary>
            /// This setter and the next one silently ignore values outside the open range 0 to 100
            /// and keep the previous value.
            /// </summary>
            public double Utf16ExpectedNullPercent
            {
                set
                {
                    if (value > 0 && value < 100)
                        _utf16ExpectedNullPercent = value;
                }
            }

            public double Utf16UnexpectedNullPercent
            {
                set
                {
                    if (value > 0 && value < 100)
                        _utf16UnexpectedNullPercent = value;
                }
            }
            /// <summary>
            /// Gives the length of the mark each BOM result implies, so a caller can skip it when
            /// decoding. Results without a BOM give 0.
            /// </summary>
            public static int GetBomLengthFromEncodingMode(UDetectedEncoding encoding)
            {
                switch (encoding)
                {
                    case UDetectedEncoding.Utf16LeBom:
                    case UDetectedEncoding.Utf16BeBom:
                        return 2;
                    case UDetectedEncoding.Utf8Bom:
                        return 3;
                    default:
                        return 0;
                }
            }
            /// <summary>
            /// Little-endian is tested before big-endian; the two marks differ in their first byte,
            /// so the order does not change the outcome. size bounds every test, so a one-byte
            /// buffer returns None without reading buffer[1].
            /// </summary>
            public UDetectedEncoding CheckBom(byte[] buffer, int size)
            {
                if (size >= 2 && buffer[0] == _utf16LeBom[0] && buffer[1] == _utf16LeBom[1])
                    return UDetectedEncoding.Utf16LeBom;
                if (size >= 2 && buffer[0] == _utf16BeBom[0] && buffer[1] == _utf16BeBom[1])
                    return UDetectedEncoding.Utf16BeBom;
                if (size >= 3 && buffer[0] == _utf8Bom[0] && buffer[1] == _utf8Bom[1] &&
                    buffer[2] == _utf8Bom[2])
                    return UDetectedEncoding.Utf8Bom;
                return UDetectedEncoding.None;
            }

            /// <summary>
            /// The first result other than None wins. An empty buffer never gets past CheckUtf8,
            /// which returns Ascii for it, so the ratio check never divides by a zero size. Under
            /// the default setting, buffers with a zero byte fail CheckUtf8 and fall through to the
            /// UTF-16 tests.
            /// </summary>
            public UDetectedEncoding DetectEncoding(byte[] buffer, int size)
            {
                UDetectedEncoding enm = CheckBom(buffer, size);
                if (enm != UDetectedEncoding.None)
                    return enm;
                enm = CheckUtf8(buffer, size);
                if (enm != UDetectedEncoding.None)
                    return enm;
                enm = CheckUtf16NewlineChars(buffer, size);
                if (enm != UDetectedEncoding.None)
                    return enm;
                                    
                enm = CheckUtf16Ascii(buffer, size);
                if (enm != UDetectedEncoding.None)
                    return enm;
                // At this point no BOM matched, CheckUtf8 rejected the bytes and neither UTF-16
                // test was conclusive. Without any zero byte, the buffer is called Ansi.
                if (!DoesContainNulls(buffer, size))
                    return UDetectedEncoding.Ansi;                
                return _nullSuggestsBinary ? UDetectedEncoding.None : UDetectedEncoding.Ansi;
            }

            /// <summary>
            /// Reads the buffer as two-byte units from offset 0 and counts CR or LF paired with a
            /// zero byte. A unit 0D 00 raises zeroInFirstByte and points to little-endian; 00 0A
            /// raises zeroInSecondByte and points to big-endian. UTF-16LE CR LF is 0D 00 0A 00, two
            /// little-endian hits. Seeing both kinds ends the scan with None.
            /// </summary>
            private static UDetectedEncoding CheckUtf16NewlineChars(byte[] buffer, int size)
            {
                   if (size < 2)
                    return UDetectedEncoding.None;
                // Lowering size stops the loop before a unit whose second byte would lie past the
                // end. With size 4 or 5 the units at 0 and 2 are read; with size 3 only the unit
                // at 0 is read.
                size--;
                int zeroInFirstByte = 0;
                int zeroInSecondByte = 0;
                long i = 0;
                while (i < size)
                {
                    byte b1 = buffer[i++];
                    byte b2 = buffer[i++];
                    if (b1 == 0 && (b2 == 0x0A || b2 == 0x0D))
                    {
                        zeroInSecondByte++;
                    }
                    if (b2 == 0 && (b1 == 0x0A || b1 == 0x0D))
                    {
                        zeroInFirstByte++;
                    }
                    if (zeroInFirstByte > 0 && zeroInSecondByte > 0) // we have mixed stuff, cannot be safely determined
                        return UDetectedEncoding.None; // ... but can't conclude it's Ansi
                }
                if (zeroInFirstByte > 0) // Le will have a ton of #000D and #000A strings
                    return UDetectedEncoding.Utf16LeNoBom; // can't be 100% sure
                if (zeroInSecondByte > 0) // Be will have a ton of #0D00 and #0A00 strings
                    return UDetectedEncoding.Utf16BeNoBom; // can't be 100% sure
                return UDetectedEncoding.None; // not sure
            }

            /// <summary>
            /// Scans only the first size bytes, because the buffer can be longer than the data that
            /// was read into it.
            /// </summary>
            private static bool DoesContainNulls(byte[] buffer, int size)
            {
                long i = 0;
                while (i < size)
                {
                    if (buffer[i++] == 0)
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Counts zero bytes at even and at odd offsets and tests each count against the
            /// expected and unexpected thresholds. Two characters in UTF-16LE, 41 00 42 00, give
            /// size 4 with no even zeros and two odd zeros. The odd ratio of 1.0 is above 0.7 and
            /// the even ratio of 0 is below 0.1, so the result is little-endian.
            /// </summary>
            private UDetectedEncoding CheckUtf16Ascii(byte[] buffer, int size)
            {
                        var evenNullBytes = 0;
                        var oddNullBytes = 0;
                        var i = 0u;

                        for (; i < size; i += 2)
                        {
                            if (buffer[i] == '\0')
                                evenNullBytes++;

                        }
                        for (i = 1; i < size; i += 2)
                        {
                            if (buffer[i] == '\0')
                                oddNullBytes++;
                        }

                        // Doubling the count turns it into a share of the roughly size/2 positions
                        // of that parity. With an odd size the even class has one extra position,
                        // so size 5 with three even zeros gives a ratio of 1.2.
                        var evenZeroRatio = (evenNullBytes * 2.0) / size;
                        var oddZeroRatio = (oddNullBytes * 2.0) / size;

                        var reqRat = _utf16ExpectedNullPercent / 100.0;
                        var unreqRat = _utf16UnexpectedNullPercent / 100.0;
                        // odd "bytes" are null and even one are not nulls,
                        // we have a high possibility of UTF-16-LE encoded text without BOM
                        if (evenZeroRatio < unreqRat && oddZeroRatio > reqRat)
                            return UDetectedEncoding.Utf16LeNoBom;
                        
                        // even "bytes" are null and odd one are not nulls,
                        // we have a high possibility of UTF-16-BE encoded text without BOM
                        if (oddZeroRatio < unreqRat && evenZeroRatio > reqRat)
                            return UDetectedEncoding.Utf16BeNoBom;
                        
                        // unable to detect whether the buffer is an UTF-16-LE text
                        // or an UTF-16-BE text without BOM, give it up!
                return UDetectedEncoding.None;
            }

            /// <summary>
            /// Checks UTF-8 structure: each lead byte sets how many continuation bytes in 0x80 to
            /// 0xBF must follow. A multi-byte sequence cut off by the end of the buffer is not
            /// rejected, so a buffer holding only the start of a file does not fail because its
            /// last character was split. Ascii is returned only if no continuation byte was
            /// consumed.
            /// </summary>
            private UDetectedEncoding CheckUtf8(byte[] buffer, int size)
            {
                var allAscii = true;
                uint octets;
                uint position = 0;

                while (position < size)
                {
                    var currentByte = buffer[position++];
                    // With the setting off, a zero byte is treated as an ordinary ASCII byte.
                    if (currentByte == 0 && _nullSuggestsBinary)
                    {
                        return UDetectedEncoding.None;
                    }
                    
                    if (0x00 <= currentByte && currentByte <= 0x7F)
                    {
                        // Char is < 127, in ASCII - expected most usually
                        octets = 0;
                    }
                    else if (0xC2 <= currentByte && currentByte <= 0xDF)
                    {
                        // Char is between 194 and 223 - an UTF-8 Char spans 2 bytes
                        octets = 1;
                    }
                    else if (0xE0 <= currentByte && currentByte <= 0xEF)
                    {
                        // Char is 224 and 239 - an UTF-8 Char spans 3 bytes
                        octets = 2;
                    }
                    else if (0xF0 <= currentByte && currentByte <= 0xF4)
                    {
                        // Char is between 240 and 244 - an UTF-8 Char spans 4 bytes
                        octets = 3;
                    }
                    else
                    {
                        // Bytes 0x80 to 0xC1 and 0xF5 to 0xFF never start a valid UTF-8 sequence,
                        // so any of them rejects the whole buffer.
                        return UDetectedEncoding.None;
                    }

                    // Consumes the continuation bytes. For E2 82 AC, the lead E2 expects two more;
                    // 82 and AC both lie in 80..BF, so the sequence is accepted and allAscii
                    // becomes false.
                    while (octets > 0 && position < size)
                    {
                        allAscii = false;
                        currentByte = buffer[position++];
                        if (0x80 > currentByte || currentByte > 0xBF)
                        {
                            return UDetectedEncoding.None;
                        }
                        octets--;
                    }
                }
                return allAscii ? UDetectedEncoding.Ascii : UDetectedEncoding.Utf8Nobom;
            }
        }
        /// <summary>
        /// Holds the size formatter shared by Directory.GetSizeFormat and File.GetSizeFormat.
        /// </summary>
        public class Utils
        {
            public Utils(){ }
            /// <summary>
            /// Walks the thresholds from largest to smallest and formats with the first one the
            /// size reaches, using up to two decimals and the current culture's separators. 1536
            /// gives '1.5 KB' and 1310720 gives '1.25 MB'. Anything under 1024, including 0, is
            /// written as a plain count such as '1023 bytes'.
            /// </summary>
            public static string SizeFmt(ulong size)
            {
                // Powers of 1024 from the sixth down to the first, paired by index with the unit
                // names in strArray. The two arrays must keep the same length and order.
                ulong[] numArray = { 1152921504606846976, 1125899906842624, 1099511627776, 1073741824, 1048576, 1024 };
                string[] strArray = { "EB", "PB", "TB", "GB", "MB", "KB" };
                for (int i = 0; i < numArray.Length; i++)
                {
                    if (size >= numArray[i])
                    {
                        return string.Format("{0:#,##0.##} " + strArray[i], ((double)size) / ((double)numArray[i]));
                    }
                }
                return string.Format("{0} bytes", size);
            }
        }
        /// <summary>
        /// Resolves each path, delegates to System.IO.Directory or DirectoryInfo, and maps failures
        /// to false, 0, empty results or DateTime.MinValue. Existence checks go through this
        /// class's own Exists, so they see the same resolved path.
        /// </summary>
        public static class Directory
        {
            /// <summary>
            /// Adds up the sizes UFileRef reports for every file found below path. GetFiles already
            /// returns an empty array on error, which gives 0. An exception while handling any one
            /// file also returns 0 for the whole tree, not a partial sum.
            /// </summary>
            public static ulong GetSize(string path)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    string[] fileList = GetFiles(path, "*", SearchOption.AllDirectories);
                    ulong output = 0;
                    foreach (string filePath in fileList)
                        using (var uFile = new UFileRef(filePath))
                            output += uFile.GetSize();
                    return output;
                }
                catch
                {
                    return 0; ;
                }
            }
            /// <summary>
            /// A failed GetSize formats as '0 bytes'.
            /// </summary>
            public static string GetSizeFormat(string path)
            {
                var size = GetSize(path);
                return Utils.SizeFmt(size);
            }
            /// <summary>
            /// The cast keeps the bits because both enums share values. A failure returns Normal,
            /// which a caller cannot tell apart from a directory whose only attribute is Normal.
            /// </summary>
            public static FileAttributes GetAttributes(string dir)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    var dirInfo = new DirectoryInfo(dir);
                    return (FileAttributes)dirInfo.Attributes;
                }
                catch
                {
                    return FileAttributes.Normal;
                }
            }
            /// <summary>
            /// Returns an empty string on failure.
            /// </summary>
            public static string GetCurrentDirectory()
            {
                try
                {
                    return System.IO.Directory.GetCurrentDirectory();
                }
                catch
                {
                    return ""; ;
                }
            }
            /// <summary>
            /// Resolving first means './x' is read against the current directory before it changes.
            /// A missing target returns false and changes nothing.
            /// </summary>
            public static bool SetCurrentDirectory(string path)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    if (!Exists(path))
                        return false;
                    System.IO.Directory.SetCurrentDirectory(path);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// An existing directory counts as success. After creation the directory is checked
            /// again, so true means it is there now.
            /// </summary>
            public static bool CreateDirectory(string dir)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    if (Exists(dir))
                        return true;
                    System.IO.Directory.CreateDirectory(dir);
                    return Exists(dir);
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// With overwrite, an existing target is deleted recursively before the move; if that
            /// delete fails, nothing moves. Without overwrite, an existing target makes MoveTo
            /// throw, which returns false. The source check runs on the raw path, which Exists
            /// resolves itself.
            /// </summary>
            public static bool Move(string source, string target, bool overwrite = false)
            {
                try
                {
                    if (!Exists(source))
                        return false;
                    source = Path.ResolvePath(source);
                    target = Path.ResolvePath(target);
                    if (overwrite && Exists(target))
                    {
                        if (!Delete(target, true))
                            return false;
                    }

                    DirectoryInfo sourceDirectory = new DirectoryInfo(source);
                    sourceDirectory.MoveTo(target);
                    return Exists(target);
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Copies the tree through CopyAll. With overwrite, an existing target is deleted
            /// first. Without it, the source is merged into the existing target, and files there
            /// with the same name are still replaced because CopyAll copies with overwrite on.
            /// </summary>
            public static bool Copy(string source, string target, bool overwrite = false)
            {
                try
                {
                    if (!Exists(source))
                        return false;
                    source = Path.ResolvePath(source);
                    target = Path.ResolvePath(target);
                    if (overwrite && Exists(target))
                    {
                        if (!Delete(target, true))
                            return false;
                    }
                    // CopyAll checks this again, so the target exists before any file is copied.
                    if (!Exists(target))
                        CreateDirectory(target);
                    DirectoryInfo sourceDirectory = new DirectoryInfo(source);
                    DirectoryInfo targetDirectory = new DirectoryInfo(target);
                    return CopyAll(sourceDirectory, targetDirectory);
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Copies the files of source, then recurses into each subdirectory after creating it
            /// under target. It stops at the first subdirectory that fails and returns false,
            /// leaving what was already copied in place. Path.Combine here is UIo.Path.Combine.
            /// </summary>
            private static bool CopyAll(DirectoryInfo source, DirectoryInfo target)
            {
                try
                {
                    if (!Exists(target.FullName))
                        CreateDirectory(target.FullName);
                    // Copy each file into the new directory.
                    foreach (FileInfo fi in source.GetFiles())
                        fi.CopyTo(Path.Combine(target.ToString(), fi.Name), true);

                    // Copy each subdirectory using recursion.
                    foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
                    {
                        DirectoryInfo nextTargetSubDir =
                            target.CreateSubdirectory(diSourceSubDir.Name);
                        // A false result from any level of the recursion passes straight up to
                        // Copy.
                        if (!CopyAll(diSourceSubDir, nextTargetSubDir))
                            return false;
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Non-recursive: a directory that still has contents makes System.IO throw, and false
            /// is returned. A missing directory counts as already deleted and returns true, whereas
            /// File.Delete returns false for a missing file.
            /// </summary>
            public static bool Delete(string dir)
            {
                try
                {
                    if (!Exists(dir))
                        return true;
                    dir = Path.ResolvePath(dir);
                    System.IO.Directory.Delete(dir);
                    return !Exists(dir);
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Same contract as the one-argument Delete, with recursive deciding whether contents
            /// are removed too.
            /// </summary>
            public static bool Delete(string dir, bool recursive)
            {
                try
                {
                    if (!Exists(dir))
                        return true;
                    dir = Path.ResolvePath(dir);
                    System.IO.Directory.Delete(dir, recursive);
                    return !Exists(dir);
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// No try block is needed for null. ResolvePath returns a null path unchanged, and
            /// System.IO.Directory.Exists answers false for null.
            /// </summary>
            public static bool Exists(string dir)
            {
                dir = Path.ResolvePath(dir);
                return System.IO.Directory.Exists(dir);
            }
            /// <summary>
            /// DateTime.MinValue stands for failure here and in the access and write getters. The
            /// Utc variants pass that value through ToUniversalTime as well.
            /// </summary>
            public static DateTime GetCreationTime(string dir)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    var dirInfo = new DirectoryInfo(dir);
                    return dirInfo.CreationTime;
                }
                catch
                {
                    return DateTime.MinValue;
                }
            }
            public static DateTime GetCreationTimeUtc(string dir)
            {
                return GetCreationTime(dir).ToUniversalTime(); ;
            }
            public static DateTime GetLastAccessTime(string dir)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    var dirInfo = new DirectoryInfo(dir);
                    return dirInfo.LastAccessTime;
                }
                catch
                {
                    return DateTime.MinValue;
                }
            }
            public static DateTime GetLastAccessTimeUtc(string dir)
            {
                return GetLastAccessTime(dir).ToUniversalTime(); ;
            }
            public static DateTime GetLastWriteTime(string dir)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    var dirInfo = new DirectoryInfo(dir);
                    return dirInfo.LastWriteTime;
                }
                catch
                {
                    return DateTime.MinValue;
                }
            }
            public static DateTime GetLastWriteTimeUtc(string dir)
            {
                return GetLastWriteTime(dir).ToUniversalTime(); ;
            }
            /// <summary>
            /// The GetDirectories, GetFiles and GetFileSystemEntries overloads share one shape:
            /// resolve, delegate, and return an empty array on any exception. A missing or
            /// unreadable directory therefore looks the same as an empty one.
            /// </summary>
            public static string[] GetDirectories(string dir)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    return System.IO.Directory.GetDirectories(dir);
                }
                catch
                {
                    return new string[] { };
                }
            }
            /// <summary>
            /// Overloads that take only a SearchOption pass '*' as the pattern.
            /// </summary>
            public static string[] GetDirectories(string dir, SearchOption searchOptions)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    return System.IO.Directory.GetDirectories(dir, "*", searchOptions);
                }
                catch
                {
                    return new string[] { };
                }
            }
            public static string[] GetDirectories(string dir, string searchPattern)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    return System.IO.Directory.GetDirectories(dir, searchPattern);
                }
                catch
                {
                    return new string[] { };
                }
            }
            public static string[] GetDirectories(string dir, string searchPattern, SearchOption searchOptions)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    return System.IO.Directory.GetDirectories(dir, searchPattern, searchOptions);
                }
                catch
                {
                    return new string[] { };
                }
            }
            public static string[] GetFiles(string dir)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    return System.IO.Directory.GetFiles(dir);
                }
                catch
                {
                    return new string[] { };
                }
            }
            public static string[] GetFiles(string dir, SearchOption searchOptions)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    return System.IO.Directory.GetFiles(dir, "*", searchOptions);
                }
                catch
                {
                    return new string[] { };
                }
            }
            public static string[] GetFiles(string dir, string searchPattern)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    return System.IO.Directory.GetFiles(dir, searchPattern);
                }
                catch
                {
                    return new string[] { };
                }
            }
            public static string[] GetFiles(string dir, string searchPattern, SearchOption searchOptions)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    return System.IO.Directory.GetFiles(dir, searchPattern, searchOptions);
                }
                catch
                {
                    return new string[] { };
                }
            }
            public static string[] GetFileSystemEntries(string dir)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    return System.IO.Directory.GetFileSystemEntries(dir);
                }
                catch
                {
                    return new string[] { };
                }
            }
            public static string[] GetFileSystemEntries(string dir, SearchOption searchOptions)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    return System.IO.Directory.GetFileSystemEntries(dir, "*", searchOptions);
                }
                catch
                {
                    return new string[] { };
                }
            }
            public static string[] GetFileSystemEntries(string dir, string searchPattern)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    return System.IO.Directory.GetFileSystemEntries(dir, searchPattern);
                }
                catch
                {
                    return new string[] { };
                }
            }
            public static string[] GetFileSystemEntries(string dir, string searchPattern, SearchOption searchOptions)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    return System.IO.Directory.GetFileSystemEntries(dir, searchPattern, searchOptions);
                }
                catch
                {
                    return new string[] { };
                }
            }
            /// <summary>
            /// Returns an empty array on failure.
            /// </summary>
            public static string[] GetLogicalDrives()
            {
                try
                {
                    return System.IO.Directory.GetLogicalDrives();
                }
                catch
                {
                    return new string[] { };
                }
            }
            /// <summary>
            /// Returns an empty string when path has no parent, such as a drive root, or on
            /// failure. Because ResolvePath trims trailing separators, 'C:\a\b\' gives 'C:\a'.
            /// </summary>
            public static string GetParent(string path)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    var info = new DirectoryInfo(path);
                    return info.Parent != null ? info.Parent.FullName : "";
                }
                catch
                {
                    return "";
                }
            }
            /// <summary>
            /// The cast hands the bits straight to DirectoryInfo.Attributes. A missing directory or
            /// a value the system rejects gives false.
            /// </summary>
            public static bool SetAttributes(string path, FileAttributes attributes)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    if (!Exists(path))
                        return false;
                    var dir = new DirectoryInfo(path);
                    var writableAttributes = (System.IO.FileAttributes)attributes;
                    dir.Attributes = writableAttributes;
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Unlike File.SetCreationTime, there is no existence check; a missing directory is
            /// left to the framework call, and its exception becomes false.
            /// </summary>
            public static bool SetCreationTime(string path, DateTime time)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    var dir = new DirectoryInfo(path);
                    dir.CreationTime = time;
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Converts time with ToUniversalTime and hands it to SetCreationTime. The access and
            /// write Utc setters below follow the same pattern.
            /// </summary>
            public static bool SetCreationTimeUtc(string path, DateTime time)
            {
                return UIo.Directory.SetCreationTime(path, time.ToUniversalTime()); ;
            }
            public static bool SetLastAccessTime(string path, DateTime time)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    var dir = new DirectoryInfo(path);
                    dir.LastAccessTime = time;
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            public static bool SetLastAccessTimeUtc(string path, DateTime time)
            {
                return SetLastAccessTime(path, time.ToUniversalTime());
            }
            public static bool SetLastWriteTime(string path, DateTime time)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    var dir = new DirectoryInfo(path);
                    dir.LastWriteTime = time;
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            public static bool SetLastWriteTimeUtc(string path, DateTime time)
            {
                return Directory.SetLastWriteTime(path, time.ToUniversalTime());
            }
        }
        /// <summary>
        /// Built the same way as Directory: resolve, check existence where needed, delegate to
        /// System.IO, and return a sentinel on failure. Methods that return streams give null on
        /// failure, and the caller owns and disposes any stream returned.
        /// </summary>
        public static class File
        {
            /// <summary>
            /// Any exception, such as a platform or volume without file encryption support, yields
            /// false. Decrypt below works the same way.
            /// </summary>
            public static bool Encrypt(string dir)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    System.IO.File.Encrypt(dir);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            public static bool Decrypt(string dir)
            {
                try
                {
                    dir = Path.ResolvePath(dir);
                    System.IO.File.Decrypt(dir);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Length in bytes from FileInfo. A missing file throws there and gives 0, the same as
            /// an empty file.
            /// </summary>
            public static ulong GetSize(string path)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    return (ulong)new FileInfo(path).Length;

                }
                catch
                {
                    return 0;
                }
            }

            public static string GetSizeFormat(string path)
            {
                var size = GetSize(path);
                return Utils.SizeFmt(size);
            }
            /// <summary>
            /// Hashes the whole stream with UHashXx.Hash32 and prints it with 'X', which has no
            /// fixed width, so 0xABCD prints as 'ABCD'. A missing file makes OpenRead return null,
            /// and any exception from there on gives an empty string.
            /// </summary>
            public static string GetGetHash32Xx(string file)
            {
                try
                {
                    using (var stream = OpenRead(file))
                    {
                        var hash = UHashXx.Hash32(stream);
                        return hash.ToString("X");
                    }
                }
                catch
                {
                    return "";
                }
            }
            /// <summary>
            /// Same as GetGetHash32Xx but with the 64-bit hash; leading zero digits are dropped
            /// here too.
            /// </summary>
            public static string GetGetHash64Xx(string file)
            {
                try
                {
                    using (var stream = OpenRead(file))
                    {
                        var hash = UHashXx.Hash64(stream);
                        return hash.ToString("X");
                    }
                }
                catch
                {
                    return "";
                }
            }
            /// <summary>
            /// The result is signed, so a checksum with its top bit set comes back negative. Zero
            /// is returned on failure and is also a possible checksum, so it does not by itself
            /// signal an error.
            /// </summary>
            public static int GetCrc32(string file)
            {
                try
                {
                    using (var stream = OpenRead(file))
                    {
                        using (var crc = new UCrc32())
                        {
                            var hash = crc.ComputeHash(stream);
                            // The digest holds the checksum most significant byte first.
                            return UBitConverter.ToInt32(hash, UEndian.Big, 0);
                        }
                    }
                }
                catch
                {
                    return 0;
                }
            }
            /// <summary>
            /// Reads the eight-byte digest most significant byte first, as GetCrc32 does with four
            /// bytes. The value is signed, and 0 also serves as the failure result.
            /// </summary>
            public static long GetCrc64(string file)
            {
                try
                {
                    using (var stream = OpenRead(file))
                    {
                        using (var crc = new UCrc64Iso())
                        {
                            var hash = crc.ComputeHash(stream);
                            return UBitConverter.ToInt64(hash, UEndian.Big, 0);
                        }
                    }
                }
                catch
                {
                    return 0;
                }
            }
            /// <summary>
            /// Checks existence first and still guards against a null stream, since the open can
            /// fail after the check. Each digest byte becomes two uppercase hex digits, so the
            /// 20-byte SHA-1 digest gives 40 characters.
            /// </summary>
            public static string GetSha1(string path)
            {
                if (!Exists(path))
                    return "";
                try
                {
                    var stream = OpenRead(path);
                    if (stream == null)
                        return "";
                    using (stream)
                    using (SHA1Managed sha1 = new SHA1Managed())
                    {
                        var hash = sha1.ComputeHash(stream);
                        var formatted = new StringBuilder(2 * hash.Length);
                        foreach (byte b in hash)
                        {
                            formatted.AppendFormat("{0:X2}", b);
                        }
                        return formatted.ToString();
                    }
                }
                catch
                {
                    return "";
                }
            }
            /// <summary>
            /// BitConverter.ToString writes bytes as uppercase hex pairs joined by '-', such as
            /// 'AB-01'; removing the dashes leaves 'AB01', or 64 characters for SHA-256. A missing
            /// file gives a null stream, which ComputeHash rejects, so the catch returns an empty
            /// string. GetSha384 and GetSha512 differ only in algorithm and length, 96 and 128
            /// characters.
            /// </summary>
            public static string GetSha256(string file)
            {
                try
                {
                    using (var stream = OpenRead(file))
                    {
                        var sha = new SHA256Managed();
                        var checksum = sha.ComputeHash(stream);
                        return BitConverter.ToString(checksum).Replace("-", String.Empty);
                    }
                }
                catch
                {
                    return "";
                }
            }
            public static string GetSha384(string file)
            {
                try
                {
                    using (var stream = OpenRead(file))
                    {
                        var sha = new SHA384Managed();
                        var checksum = sha.ComputeHash(stream);
                        return BitConverter.ToString(checksum).Replace("-", String.Empty);
                    }
                }
                catch
                {
                    return "";
                }
            }
            public static string GetSha512(string file)
            {
                try
                {
                    using (var stream = OpenRead(file))
                    {
                        var sha = new SHA512Managed();
                        var checksum = sha.ComputeHash(stream);
                        return BitConverter.ToString(checksum).Replace("-", String.Empty);
                    }
                }
                catch
                {
                    return "";
                }
            }
            /// <summary>
            /// Writes lowercase hex through 'x2', where the SHA methods write uppercase, giving 32
            /// characters for the 16-byte digest. The stream is closed right after hashing, before
            /// the string is built.
            /// </summary>
            public static string GetMd5(string path)
            {
                path = Path.ResolvePath(path);
                if (!Exists(path))
                    return "";
                using (var sb = new UStringBuilder())
                {

                    try
                    {
                        var stream = OpenRead(path);
                        if (stream == null)
                            return "";
                        var hasher = new MD5CryptoServiceProvider();
                        var hash = hasher.ComputeHash(stream);
                        stream.Close();
                        foreach (var t in hash)
                            sb.Append(t.ToString("x2"));
                        var ret = sb.ToString();
                        hasher.Clear();
                        return ret;
                    }
                    catch
                    {
                        return "";
                    }
                }
            }
            /// <summary>
            /// FileMode.Append creates the file if needed and writes at its end.
            /// FileShare.ReadWrite lets other handles keep reading and writing meanwhile. A null
            /// contents array throws at Length and gives false.
            /// </summary>
            public static bool AppendAllBinary(string path, byte[] contents)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    using (var fs = new FileStream(path, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite))
                        using (var writer = new BinaryWriter(fs))
                            writer.Write(contents, 0, contents.Length);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Defaults to Encoding.UTF8.
            /// </summary>
            public static bool AppendAllText(string path, string contents)
            {
                return AppendAllText(path, contents, Encoding.UTF8);
            }
            public static bool AppendAllText(string path, string contents, Encoding encoding)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    System.IO.File.AppendAllText(path, contents, encoding);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Returns false when the source is missing, or when the destination exists and
            /// overwrite is off, before System.IO is called. With overwrite, the old destination is
            /// removed first, so a failed delete leaves both files untouched.
            /// </summary>
            public static bool Copy(string source, string destination, bool overwrite)
            {
                try
                {
                    source = Path.ResolvePath(source);
                    destination = Path.ResolvePath(destination);
                    if (!Exists(source))
                        return false;
                    // Only files count as collisions, because Exists here is File.Exists.
                    var isCollision = Exists(destination);
                    if (overwrite && isCollision)
                    {
                        var result = Delete(destination);
                        if (!result)
                            return false;
                    }
                    if (!overwrite && isCollision)
                        return false;
                    System.IO.File.Copy(source, destination, overwrite);
                    return Exists(destination);
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// A bufferSize of 0 means the framework's default buffer.
            /// </summary>
            public static FileStream Create(string path)
            {
                return Create(path, 0);
            }
            /// <summary>
            /// Deletes an existing file first. Returns null if that delete fails or creation
            /// throws. A positive bufferSize picks the sized overload, and the caller disposes the
            /// returned stream.
            /// </summary>
            public static FileStream Create(string path, int bufferSize)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    if (Exists(path))
                    {
                        var result = Delete(path);
                        if (!result)
                            return null;
                    }
                    return bufferSize > 0 ? System.IO.File.Create(path, bufferSize) : System.IO.File.Create(path);
                }
                catch
                {
                    return null;
                }
            }
            /// <summary>
            /// Returns false for a missing file, so callers that only want the file gone check
            /// Exists first, as Create and the Write methods do. True means the file was confirmed
            /// absent afterwards.
            /// </summary>
            public static bool Delete(string path)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    if (!Exists(path))
                        return false;
                    System.IO.File.Delete(path);
                    return !Exists(path);
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Gives false instead of throwing for null, empty or malformed paths.
            /// </summary>
            public static bool Exists(string path)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    return System.IO.File.Exists(path);
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Normal covers a missing file, a failure, and a file whose only attribute is Normal.
            /// </summary>
            public static FileAttributes GetAttributes(string path)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    if (!Exists(path))
                        return FileAttributes.Normal;
                    return (FileAttributes)System.IO.File.GetAttributes(path);
                }
                catch
                {
                    return FileAttributes.Normal;
                }
            }
            /// <summary>
            /// DateTime.MinValue stands for a missing file or a failure. GetLastAccessTime and
            /// GetLastWriteTime follow the same rule, and each Utc variant converts that result
            /// with ToUniversalTime.
            /// </summary>
            public static DateTime GetCreationTime(string path)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    if (!Exists(path))
                        return DateTime.MinValue;
                    return System.IO.File.GetCreationTime(path);
                }
                catch
                {
                    return DateTime.MinValue;
                }
            }
            public static DateTime GetCreationTimeUtc(string path)
            {
                return GetCreationTime(path).ToUniversalTime();
            }
            public static DateTime GetLastAccessTime(string path)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    if (!Exists(path))
                        return DateTime.MinValue;
                    return System.IO.File.GetLastAccessTime(path);
                }
                catch
                {
                    return DateTime.MinValue;
                }
            }
            public static DateTime GetLastAccessTimeUtc(string path)
            {
                return GetLastAccessTime(path).ToUniversalTime();
            }
            public static DateTime GetLastWriteTime(string path)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    if (!Exists(path))
                        return DateTime.MinValue;
                    return System.IO.File.GetLastWriteTime(path);
                }
                catch
                {
                    return DateTime.MinValue;
                }
            }
            public static DateTime GetLastWriteTimeUtc(string path)
            {
                return GetLastWriteTime(path).ToUniversalTime();
            }
            /// <summary>
            /// This overload overwrites by default, while File.Copy has no default for its
            /// overwrite flag.
            /// </summary>
            public static bool Move(string source, string destination)
            {
                return Move(source, destination, true);
            }
            /// <summary>
            /// Collision handling mirrors Copy: delete the destination when overwriting, refuse
            /// when not.
            /// </summary>
            public static bool Move(string source, string destination, bool overwrite)
            {
                try
                {
                    source = Path.ResolvePath(source);
                    destination = Path.ResolvePath(destination);
                    if (!Exists(source))
                        return false;
                    var isCollision = Exists(destination);
                    if (overwrite && isCollision)
                    {
                        var result = Delete(destination);
                        if (!result)
                            return false;
                    }
                    if (!overwrite && isCollision)
                        return false;
                    // The two-argument File.Move throws if the destination exists, which is why
                    // the collision is cleared or refused above.
                    System.IO.File.Move(source, destination);
                    return Exists(destination);
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Defaults to read-write access with read-write sharing.
            /// </summary>
            public static FileStream Open(string path, FileMode mode)
            {
                return Open(path, mode, FileAccess.ReadWrite, FileShare.ReadWrite);
            }
            public static FileStream Open(string path, FileMode mode, FileAccess access)
            {
                return Open(path, mode, access, FileShare.ReadWrite);
            }
            /// <summary>
            /// The enum casts depend on UIo's values matching System.IO's. Failures return null
            /// instead of throwing, so each caller must test for null before use.
            /// </summary>
            public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    return System.IO.File.Open(path, (System.IO.FileMode)mode, (System.IO.FileAccess)access,
                        (System.IO.FileShare)share);
                }
                catch
                {
                    return null;
                }
            }
            /// <summary>
            /// Shares only Read, so the open fails while another handle is writing the file.
            /// Returns null for a missing file or a failed open.
            /// </summary>
            public static FileStream OpenRead(string path)
            {
                path = Path.ResolvePath(path);
                if (!Exists(path))
                    return null;
                return Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            /// <summary>
            /// OpenOrCreate keeps existing content. FileShare.Write admits other writers but no
            /// readers.
            /// </summary>
            public static FileStream OpenWrite(string path)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    var stream = Open(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Write);
                    if (stream == null)
                        return null;
                    // Moving to the end of the existing data makes writes append instead of
                    // overwriting from the start.
                    stream.Seek(0, SeekOrigin.End);
                    return stream;
                }
                catch
                {
                    return null;
                }
            }
            /// <summary>
            /// The StreamReader takes over the stream and picks its decoding from a byte order
            /// mark, defaulting to UTF-8. Disposing the reader closes the file.
            /// </summary>
            public static StreamReader OpenText(string path)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    if (!Exists(path))
                        return null;
                    var fstream = Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                    return fstream == null ? null : new StreamReader(fstream);
                }
                catch
                {
                    return null;
                }
            }
            /// <summary>
            /// The given encoding is used unless a byte order mark in the file says otherwise.
            /// </summary>
            public static StreamReader OpenText(string path, Encoding encoding)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    if (!Exists(path))
                        return null;
                    var fstream = Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                    return fstream == null ? null : new StreamReader(fstream, encoding);
                }
                catch
                {
                    return null;
                }
            }
            /// <summary>
            /// An empty string comes back for a missing file, a read failure and an empty file
            /// alike.
            /// </summary>
            public static string ReadAllText(string path)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    if (!Exists(path))
                       return "";
                    return System.IO.File.ReadAllText(path);
                }
                catch
                {
                    return "";
                }
            }
            public static string ReadAllText(string path, Encoding encoding)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    if (!Exists(path))
                        return "";
                    return System.IO.File.ReadAllText(path, encoding);
                }
                catch
                {
                    return "";
                }
            }
            /// <summary>
            /// Returns an empty array for missing or unreadable files, so a length of 0 does not
            /// prove the file exists.
            /// </summary>
            public static byte[] ReadAllBytes(string path)
            {
                path = Path.ResolvePath(path);
                try
                {
                    if (!Exists(path))
                        return new byte[0];
                    return System.IO.File.ReadAllBytes(path);
                }
                catch
                {
                    return new byte[0];
                }
            }
            /// <summary>
            /// No existence check here: a missing file throws inside the try and yields an empty
            /// array.
            /// </summary>
            public static string[] ReadAllLines(string path)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    return System.IO.File.ReadAllLines(path);
                }
                catch
                {
                    return new string[0];
                }
            }
            public static string[] ReadAllLines(string path, Encoding encoding)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    return System.IO.File.ReadAllLines(path, encoding);
                }
                catch
                {
                    return new string[0];
                }
            }
            /// <summary>
            /// Reads line by line until EndOfStream and leaves the reader open for the caller. A
            /// trailing newline adds no empty final line.
            /// </summary>
            private static string[] ReadAllLines(StreamReader reader)
            {
                var output = new List<string>();
                while (!reader.EndOfStream)
                    output.Add(reader.ReadLine());
                return output.ToArray();
            }
            /// <summary>
            /// The cast hands the bits straight to System.IO.File.SetAttributes. A missing file or
            /// a rejected value gives false.
            /// </summary>
            public static bool SetAttributes(string path, FileAttributes attributes)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    if (!Exists(path))
                        return false;
                    var writableAttributes = (System.IO.FileAttributes)attributes;
                    System.IO.File.SetAttributes(path, writableAttributes);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Requires the file to exist. SetLastAccessTime and SetLastWriteTime do the same but
            /// resolve and check before entering the try.
            /// </summary>
            public static bool SetCreationTime(string path, DateTime time)
            {
                try
                {
                    path = Path.ResolvePath(path);
                    if (!Exists(path))
                        return false;
                    System.IO.File.SetCreationTime(path, time);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            public static bool SetCreationTimeUtc(string path, DateTime time)
            {
                return SetCreationTime(path, time.ToUniversalTime());
            }
            public static bool SetLastAccessTime(string path, DateTime time)
            {
                path = Path.ResolvePath(path);
                if (!Exists(path))
                    return false;
                try
                {
                    System.IO.File.SetLastAccessTime(path, time);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            public static bool SetLastAccessTimeUtc(string path, DateTime time)
            {
                return SetLastAccessTime(path, time.ToUniversalTime());
            }
            public static bool SetLastWriteTime(string path, DateTime time)
            {
                path = Path.ResolvePath(path);
                if (!Exists(path))
                    return false;
                try
                {
                    System.IO.File.SetLastWriteTime(path, time);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            public static bool SetLastWriteTimeUtc(string path, DateTime time)
            {
                return SetLastWriteTime(path, time.ToUniversalTime());
            }

            /// <summary>
            /// Removes an existing file first and returns false if that fails. True confirms only
            /// that a file exists afterwards, not what it contains.
            /// </summary>
            public static bool WriteAllBytes(string path, byte[] bytes)
            {
                path = Path.ResolvePath(path);
                if (Exists(path))
                {
                    var result = Delete(path);
                    if (!result)
                        return false;
                }
                try
                {
                    System.IO.File.WriteAllBytes(path, bytes);
                    return Exists(path);
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Writes bytes to path plus '.tmp', such as 'data.bin.tmp', then reads it back and
            /// compares. On a match, the target is deleted, the temp file is moved into its place,
            /// and the target is read and compared again. On a mismatch, the temp file is deleted
            /// and the target is left alone.
            /// </summary>
            public static bool WriteAllBytesSafe(string path, byte[] bytes)
            {
                try
                {
                    var temp_path = path + ".tmp";
                    if (Exists(temp_path))
                        Delete(temp_path);
                    WriteAllBytes(temp_path, bytes);
                    var b = UIo.File.ReadAllBytes(temp_path);
                    // A Compare result of 0 is taken to mean the contents are equal.
                    if (UBinaryUtils.Compare(bytes, b) == 0)
                    {
                        if (Exists(path))
                            Delete(path);
                        UIo.File.Move(temp_path, path);
                        if (!Exists(path))
                            return false;
                        b = UIo.File.ReadAllBytes(path);
                        return UBinaryUtils.Compare(bytes, b) == 0;
                    }
                    UIo.File.Delete(temp_path);
                    return false;
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Same delete-then-write pattern as WriteAllBytes; the encoding overload below only
            /// adds the encoding argument.
            /// </summary>
            public static bool WriteAllLines(string path, string[] lines)
            {
                path = Path.ResolvePath(path);
                if (Exists(path))
                {
                    var result = Delete(path);
                    if (!result)
                        return false;
                }
                try
                {
                    System.IO.File.WriteAllLines(path, lines);
                    return Exists(path);
                }
                catch
                {
                    return false;
                }
            }
            public static bool WriteAllLines(string path, string[] lines, Encoding encoding)
            {
                path = Path.ResolvePath(path);
                if (Exists(path))
                {
                    var result = Delete(path);
                    if (!result)
                        return false;
                }
                try
                {
                    System.IO.File.WriteAllLines(path, lines, encoding);
                    return Exists(path);
                }
                catch
                {
                    return false;
                }
            }
            /// <summary>
            /// Same delete-then-write pattern; without an encoding argument, System.IO's default
            /// encoding is used.
            /// </summary>
            public static bool WriteAllText(string path, string contents)
            {
                path = Path.ResolvePath(path);
                if (Exists(path))
                {
                    var result = Delete(path);
                    if (!result)
                        return false;
                }
                try
                {
                    System.IO.File.WriteAllText(path, contents);
                    return Exists(path);
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// Follows the same temp-file sequence as WriteAllBytesSafe, with string equality as
            /// the check. The read-back goes through ReadAllText, so the written text must decode
            /// back to the same string.
            /// </summary>
            public static bool WriteAllTextSafe(string path, string contents)
            {
                try
                {
                    var temp_path = path + ".tmp";
                    if (Exists(temp_path))
                        Delete(temp_path);
                    WriteAllText(temp_path, contents);
                    var b = UIo.File.ReadAllText(temp_path);
                    // Ordinal string equality: any difference in the decoded text sends the temp
                    // file to deletion.
                    if (contents == b)
                    {
                        if (Exists(path))
                            Delete(path);
                        UIo.File.Move(temp_path, path);
                        if (!Exists( path))
                            return false;
                        b = UIo.File.ReadAllText(path);
                        return contents == b;
                    }
                    UIo.File.Delete(temp_path);
                    return false;
                }
                catch
                {
                    return false;
                }
            }

            public static bool WriteAllText(string path, string contents, Encoding encoding)
            {
                path = Path.ResolvePath(path);
                if (Exists(path))
                {
                    var result = Delete(path);
                    if (!result)
                        return false;
                }
                try
                {
                    System.IO.File.WriteAllText(path, contents, encoding);
                    return Exists(path);
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// Discards the chosen Encoding and returns only the detected kind.
            /// </summary>
            public static UDetectedEncoding GetFileEncoding(string path)
            {
                return GetFileEncoding(path, out Encoding _);
            }
            /// <summary>
            /// Reads at most 1,000,000 bytes from the start of the file and passes the count
            /// actually read to TextEncodingDetect, so only that prefix is judged. The result is
            /// then mapped to a framework Encoding for the caller.
            /// </summary>
            public static UDetectedEncoding GetFileEncoding(string path, out Encoding encoding)
            {
                using (var fileRef = new UFileRef(path))
                {
                    var stream = fileRef.GetStream(System.IO.FileMode.Open);
                    // A file that UFileRef reports as smaller than the limit gets a buffer of
                    // exactly that size.
                    var buffer = new byte[Math.Min(fileRef.GetSize(), 1000000)];
                    // read can be smaller than the buffer; the detector examines only that many
                    // bytes.
                    var read = stream.ReadInto(buffer, 0, buffer.Length);
                    var detector = new TextEncodingDetect();
                    var enumRet = detector.DetectEncoding(buffer, read);
                    switch (enumRet)
                    {
                        case UDetectedEncoding.Ansi:
                        case UDetectedEncoding.Ascii:
                            // Ansi takes Asci.
                            encoding = Encoding.ASCII;
                            break;
                        case UDetectedEncoding.Utf8Bom:
                        case UDetectedEncoding.Utf8Nobom:
                            encoding = Encoding.UTF8;
                            break;
                        case UDetectedEncoding.Utf16BeBom:
                        case UDetectedEncoding.Utf16BeNoBom:
                            encoding = Encoding.BigEndianUnicode;
                            break;
                        // The default branch covers UTF-16 little-endian, with or without BOM, and
                        // also None. A file judged binary still returns Encoding.Unicode alongside
                        // the None result.
                        default:
                            encoding = Encoding.Unicode;
                            break;
                    }
                    return enumRet;
                }
            }

            public static bool IsBinary(string fileName)
            {
                return IsBinary(out Encoding _, fileName);
            }
            /// <summary>
            /// True only when the file opened and the round-trip test in IsText failed.
            /// </summary>
            public static bool IsBinary(out Encoding encoding, string fileName)
            {
                // A missing file leaves encoding null and is neither text nor binary.
                var r = !IsText(out encoding, fileName) && encoding != null;
                return r;
            }

            public static bool IsText(string fileName)
            {
                return IsText(out Encoding _, fileName);
            }
            /// <summary>
            /// A file counts as text when decoding its first bytes and encoding the characters
            /// again reproduces those bytes exactly. Up to 1000 bytes are read. The encoding comes
            /// from a byte order mark or a UTF-7 signature, otherwise Encoding.Default. An empty
            /// file reads nothing, so the comparison loop does not run and it counts as text.
            /// </summary>
            public static bool IsText(out Encoding encoding, string fileName)
            {
                using (var re = OpenRead(fileName))
                {
                    if (re == null)
                    {
                        encoding = null;
                        return false;
                    }
                    // Caps both the byte and character buffers at 1000 entries.
                    var length = Math.Min(GetSize(fileName), 1000);
                    byte[] buffer = new byte[length];
                    char[] ans = new char[length];
                    bool rValue = true;
                    int size = re.Read(buffer, 0, buffer.Length);
                    // Rewinds so the StreamReader below decodes from the first byte, including any
                    // byte order mark.
                    re.Seek(0, SeekOrigin.Begin);
                    if (size >= 3 && buffer[0] == 0xef && buffer[1] == 0xbb && buffer[2] == 0xbf)
                    {
                        encoding = Encoding.UTF8;
                    }
                    else if (size >= 2 && buffer[0] == 0xfe && buffer[1] == 0xff)
                    {
                        encoding = Encoding.BigEndianUnicode;
                    }
                    else if (size >= 2 && buffer[0] == 0xff && buffer[1] == 0xfe)
                    {
                        encoding = Encoding.Unicode;
                    }
                    else if (size >= 4 && buffer[0] == 0 && buffer[1] == 0 && buffer[2] == 0xfe && buffer[3] == 0xff)
                    {
                        // The four-byte mark is checked after the two-byte ones; 00 00 FE FF does
                        // not start with FE FF or FF FE, so the earlier tests do not catch it.
                        encoding = Encoding.UTF32;
                    }
                    else if (size >= 3 && buffer[0] == 0x2b && buffer[1] == 0x2f && buffer[2] == 0x76)
                    {
                        encoding = Encoding.UTF7;
                    }
                    else
                        encoding = Encoding.Default;
                    // Encoding.Default carries a UTF-8 preamble under Mono; when the file has no
                    // such BOM, the writer's preamble is skipped in the comparison below.
                    var preamble = encoding.GetPreamble();
                    var skip = 0;
                    for (var i = 0; i < preamble.Length && skip == 0; i++)
                        if (i >= size || buffer[i] != preamble[i])
                            skip = preamble.Length;
                    // StreamReader picks its own decoding from a byte order mark, UTF-8 by
                    // default, and strips the mark from the characters. The writer below adds
                    // encoding's preamble back, which is why skip is computed.
                    using (var str = new StreamReader(re))
                    {
                        // One Read can return fewer characters than requested. The unused slots
                        // stay '\0' and are written out too, but only the first size bytes of the
                        // output are compared.
                        str.Read(ans, 0, ans.Length);
                        using (var mem = new MemoryStream())
                        {
                            using (var wr = new StreamWriter(mem, encoding))
                            {
                                wr.Write(ans);
                                wr.Flush();
                                var tmpBuf = mem.GetBuffer();
                                // Compares byte by byte at offset skip. A byte 0xFF read as UTF-8
                                // decodes to U+FFFD, which the writer emits as EF BF BD; the first
                                // differing byte sets rValue to false and ends the loop.
                                for (var i = 0; i < size && rValue; i++)
                                    rValue = buffer[i] == tmpBuf[i + skip];
                            }
                        }
                    }
                    return rValue;
                }
            }
        }
        /// <summary>
        /// Most methods here resolve their argument with ResolvePath before calling System.IO.Path,
        /// so './' prefixes and trailing separators are handled the same way across UIo.
        /// </summary>
        public static class Path
        {
            /// <summary>
            /// Copied from System.IO.Path when the class is first used. ResolvePath reads these
            /// fields on every call, so assigning new values changes how every resolved path in UIo
            /// is built.
            /// </summary>
            public static char AltDirectorySeparatorChar = System.IO.Path.AltDirectorySeparatorChar;
            public static char DirectorySeparatorChar = System.IO.Path.DirectorySeparatorChar;
            public static char PathSeparator = System.IO.Path.PathSeparator;
            public static char VolumeSeparatorChar = System.IO.Path.VolumeSeparatorChar;
            /// <summary>
            /// Expands only a leading "./" or ".\" against the process current directory. Other
            /// separators become '\' and trailing ones are trimmed, except the one a root keeps.
            /// With current directory C:\work, ./logs/ becomes C:\work\logs. Other ".." or "."
            /// segments are left as they are. A null path comes back as null through the catch.
            /// </summary>
            public static string ResolvePath(string path)
            {
                try
                {
                    if (path.StartsWith("." + AltDirectorySeparatorChar))
                    {
                        path = path.Substring(2);
                        path = System.IO.Directory.GetCurrentDirectory() + DirectorySeparatorChar + path;
                    }
                    else if (path.StartsWith("." + DirectorySeparatorChar))
                    {
                        path = path.Substring(2);
                        path = System.IO.Directory.GetCurrentDirectory() + DirectorySeparatorChar + path;
                    }

                    path = path.Replace(AltDirectorySeparatorChar, DirectorySeparatorChar);
                    // A root such as "/" or "C:\" keeps one separator so it still names the root.
                    string trimmed = path.TrimEnd(AltDirectorySeparatorChar, DirectorySeparatorChar);
                    // 'C:\dir\' trims to 'C:\dir' and stays that way. 'C:\' trims to 'C:', which
                    // has length 2 and a colon, so its separator is put back.
                    if (trimmed.Length < path.Length && (trimmed.Length == 0 || (trimmed.Length == 2 && trimmed[1] == ':')))
                    {
                        trimmed += DirectorySeparatorChar;
                    }
                    return trimmed;
                }
                catch
                {
                    return path;
                }
            }
            /// <summary>
            /// Creates a temp file with a lowercase name and asks whether the same path in
            /// uppercase exists. The loop draws new names until the uppercase form is absent, so a
            /// leftover file cannot cause a false positive. The whole path is uppercased, temp
            /// directory included, and the file is deleted before returning.
            /// </summary>
            public static bool IsCaseInsensitiveFileSystem()
            {
                var safename = false;
                var tempname = "";
                while (!safename)
                    {
                    tempname = UIo.Path.GetTempPath() + UGuid.New().ToString().ToLower();
                    if (!UIo.File.Exists(tempname.ToUpper()))
                        safename = true;
                    }
                    UIo.File.WriteAllText(tempname, "test");
                    var exists = UIo.File.Exists(tempname.ToUpper());
                    UIo.File.Delete(tempname);
                    return exists;
            }
            public static string GetTempPath()
            {
                try
                {
                    return System.IO.Path.GetTempPath();
                }
                catch
                {
                    return "";
                }
            }
            /// <summary>
            /// System.IO creates a zero-byte file under the returned name. Returns an empty string
            /// on failure.
            /// </summary>
            public static string GetTempFileName()
            {
                try
                {
                    return System.IO.Path.GetTempFileName();
                }
                catch
                {
                    return "";
                }
            }
            /// <summary>
            /// The extension is replaced on the resolved path, so './a.txt' with '.md' becomes an
            /// absolute path ending in 'a.md'.
            /// </summary>
            public static string ChangeExtension(string path, string extension)
            {
                try
                {
                    path = ResolvePath(path);
                    return System.IO.Path.ChangeExtension(path, extension);
                }
                catch
                {
                    return path;
                }
            }
            /// <summary>
            /// Does not resolve its arguments. A rooted second argument replaces the first, so
            /// combining 'C:\a' with 'D:\b' gives 'D:\b'. Failure, such as a null argument, gives
            /// an empty string.
            /// </summary>
            public static string Combine(string dir, string dir2)
            {
                try
                {
                    return System.IO.Path.Combine(dir, dir2);
                }
                catch
                {
                    return "";
                }
            }
            /// <summary>
            /// Returns the last segment of the resolved path. Trailing separators are trimmed, so
            /// 'C:\a\b\' gives 'b'. A root such as 'C:\' keeps its separator and gives an empty
            /// string.
            /// </summary>
            public static string GetDirectoryNameOnly(string path)
            {
                try
                {
                    path = ResolvePath(path);
                    return System.IO.Path.GetFileName(path);
                }
                catch
                {
                    return "";
                }
            }
            /// <summary>
            /// Because trailing separators are trimmed first, 'C:\a\b\' gives the parent 'C:\a',
            /// not the 'C:\a\b' that System.IO would return for the untrimmed string.
            /// </summary>
            public static string GetDirectoryName(string path)
            {
                try
                {
                    path = ResolvePath(path);
                    return System.IO.Path.GetDirectoryName(path);
                }
                catch
                {
                    return "";
                }
            }
            public static string GetExtension(string path)
            {
                try
                {
                    path = ResolvePath(path);
                    return System.IO.Path.GetExtension(path);
                }
                catch
                {
                    return "";
                }
            }
            public static string GetFileName(string path)
            {
                try
                {
                    path = ResolvePath(path);
                    return System.IO.Path.GetFileName(path);
                }
                catch
                {
                    return "";
                }
            }
            public static string GetFileNameWithoutExtension(string path)
            {
                try
                {
                    path = ResolvePath(path);
                    return System.IO.Path.GetFileNameWithoutExtension(path);
                }
                catch
                {
                    return "";
                }
            }
            /// <summary>
            /// Rooted input is returned untouched, with no resolving or trailing-separator
            /// handling. Other input is resolved, expanded against the current directory, trimmed
            /// of trailing separators, and given one '\' if it names an existing directory rather
            /// than a file. With current directory C:\work and an existing folder logs, 'logs'
            /// gives 'C:\work\logs\'.
            /// </summary>
            public static string GetFullPath(string path)
            {
                try
                {
                    if (IsPathRooted(path))
                        return path;
                    path = ResolvePath(path);
                    path = System.IO.Path.GetFullPath(path);
                    if (string.IsNullOrEmpty(path))
                        return path;
                    path = path.TrimEnd('/', '\\');
                    // Both checks use UIo's own File and Directory, so a name that exists as a
                    // file gets no trailing separator.
                    if (!UIo.File.Exists(path) && UIo.Directory.Exists(path))
                        path += "\\";
                    return path;
                }
                catch
                {
                    return "";
                }
            }
            /// <summary>
            /// Works on lowercased copies with '\' separators. Paths on different drives or shares,
            /// as Helpers.GetDriveOrShare finds them, come back unchanged. Otherwise it finds the
            /// common prefix ending at a separator, writes one '..\' per remaining base segment,
            /// and appends the rest of the target in its original casing. Base 'C:\a\b' and target
            /// 'C:\a\c\d.txt' share 'c:\a\', leaving 'b' and 'c\d.txt', so the result is
            /// '..\c\d.txt'.
            /// </summary>
            public static string GetRelativePath(string pathToWhichToMakeRelativeTo, string pathToMakeRelative)
            {
                try
                {
                    pathToWhichToMakeRelativeTo = ResolvePath(pathToWhichToMakeRelativeTo);
                    pathToMakeRelative = ResolvePath(pathToMakeRelative);
                    if (string.IsNullOrEmpty(pathToWhichToMakeRelativeTo) || string.IsNullOrEmpty(pathToMakeRelative))
                        return pathToMakeRelative;
                    // Lowercasing and the slash swap keep the length, so offsets found in target
                    // still line up with pathToMakeRelative when the result is cut from it.
                    var source = pathToWhichToMakeRelativeTo.ToLowerInvariant().Replace('/', '\\')
                        .TrimEnd(new[] {'\\'});
                    var target = pathToMakeRelative.ToLowerInvariant().Replace('/', '\\');
                    // if we're on a different drive (linux/windows) don't convert to a relative path, just return the target path
                    var targetDrive = UIo.Helpers.GetDriveOrShare(target);
                    var sourceDrive = UIo.Helpers.GetDriveOrShare(source);
                    targetDrive = targetDrive.Trim();
                    targetDrive = targetDrive.Trim(new[] {'\\', '/'});
                    sourceDrive = sourceDrive.Trim();
                    sourceDrive = sourceDrive.Trim(new[] {'\\', '/'});
                    // Both strings were lowercased, so 'C:' and 'c:' compare equal. Two paths with
                    // no drive or share both give empty and continue.
                    if (targetDrive != sourceDrive)
                        return pathToMakeRelative;
                    var sourceLength = source.Length;
                    var targetLength = target.Length;
                    var index = 0;
                    // Moves index to the first differing position, or to the end of the shorter
                    // string.
                    for (; (index < sourceLength) && (index < targetLength) && (source[index] == target[index]); index++)
                    {
                    }

                    // The mismatch fell inside the base path, or the target's name runs on past
                    // the base's last name (C:\a\b and C:\a\bc), so index steps back onto the last
                    // matching character.
                    if (index < sourceLength || (index < targetLength && target[index] != '\\'))
                        index--;
                    // From here on, target is the caller's original text, so the returned tail
                    // keeps its casing.
                    target = pathToMakeRelative;
                    // No common prefix at all, so the target is returned as given.
                    if (index <= 0)
                        return target;
                    // Walks back to the separator that ends the common prefix, so a partly
                    // matching name such as 'b' against 'bc' is not split.
                    if ((index != sourceLength) && (source[index] != '\\') && (source[index] != '/'))
                        for (; (index > 0) && ((source[index] != '\\') && (source[index] != '/')); index--)
                        {
                        }

                    if (index <= 0)
                        return target;
                    // Everything in the base from index on is what must be climbed out of. With
                    // base 'C:\a' and target 'C:\a\x.txt', index is 4 and the base tail is empty,
                    // so no '..\' is written and the result is 'x.txt'.
                    var text1 = source.Substring(index);
                    text1 = text1.Trim(new[] {'\\', '/'});
                    var text2 = text1.Split(new[] {'\\'});
                    var text4 = target.Substring(index);
                    text4 = text4.Trim(new[] {'\\', '/'});
                    using (var sb = new UStringBuilder())
                    {
                        // Empty pieces from doubled separators add no '..\'.
                        foreach (var t in text2)
                            if (!string.IsNullOrEmpty(t))
                                sb.Append(@"..\");
                        sb.Append(text4);
                        var text5 = sb.ToString();
                        sb.Dispose();
                        return text5;
                    }
                }
                catch
                {
                    return "";
                }
            }
            /// <summary>
            /// Input that Helpers.IsAbsolutePath accepts is returned as is; anything else is
            /// combined with the base and passed to GetFullPath. Base 'C:\work' with 'logs'
            /// combines to 'C:\work\logs', which is rooted, so GetFullPath returns it unchanged. A
            /// rooted but non-absolute input such as '\x' replaces the base inside Combine.
            /// </summary>
            public static string GetAbsolutePath(string pathToMakeAbsolute, string basePathToWhichToMakeAbsoluteTo)
            {
                try
                {
                    return UIo.Helpers.IsAbsolutePath(pathToMakeAbsolute)
                        ? pathToMakeAbsolute
                        : GetFullPath(Combine(basePathToWhichToMakeAbsoluteTo, pathToMakeAbsolute));
                }
                catch
                {
                    return "";
                }
            }
            /// <summary>
            /// Gives the root of the resolved path, such as 'C:\' for 'C:\a'. Returns an empty
            /// string on failure.
            /// </summary>
            public static string GetPathRoot(string path)
            {
                try
                {
                    path = ResolvePath(path);
                    return System.IO.Path.GetPathRoot(path);
                }
                catch
                {
                    return "";
                }
            }
            public static char[] GetInvalidFileNameChars()
            {
                return System.IO.Path.GetInvalidFileNameChars();
            }
            public static char[] GetInvalidPathChars()
            {
                return System.IO.Path.GetInvalidPathChars();
            }
            /// <summary>
            /// Built on GetExtension, so the path is resolved and a failure counts as having no
            /// extension.
            /// </summary>
            public static bool HasExtension(string path)
            {
                return !string.IsNullOrEmpty(GetExtension(path));
            }
            /// <summary>
            /// Gives false for null, empty, or any path holding a character from
            /// GetInvalidPathChars; that check runs before System.IO.Path.IsPathRooted sees the
            /// path.
            /// </summary>
            public static bool IsPathRooted(string path)
            {

                try
                {
                    if (string.IsNullOrEmpty(path))
                        return false;
                    if (path.IndexOfAny(GetInvalidPathChars()) != -1)
                        return false;
                    return System.IO.Path.IsPathRooted(path);
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
