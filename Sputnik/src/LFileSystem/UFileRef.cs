/*
 * Wraps one file-system path string and exposes it to the USv value layer as something that can be
 * indexed, shifted, joined, cast, cloned, printed and serialized. Assign normalizes separators and
 * then hands off to SetLocation, which stores the path, derives the name and the segment array,
 * and closes any cached stream. Every other member reads those fields. Whether the path is a file,
 * a folder or neither is checked on disk at each call rather than cached, so queries take the file
 * or directory branch of UIo as things stand at that moment and fall back to an empty or default
 * result when nothing exists. At most one FileStream is held open; it is reused while its mode,
 * access and share match and is closed whenever the location changes or the object is disposed.
 */
using Sputnik.LBinary;
using Sputnik.LDateTime;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Sputnik.LFileSystem
{
    /// <summary>
    /// Holds a path string plus its derived name and segments; a location is set only through
    /// Assign or SetLocation, and the interfaces listed below are what let USv code work with it.
    /// </summary>
    public class UFileRef : IUDisposable, IUOperable, IUIndexAccessor, IUConcatable, IUCastable, IUCloneable, IUHandlesSvPrint, IUHandlesSvPrintDump, IUObjSerializable
    {
        /// <summary>
        /// Parts of the stored path, split on the primary separator. A leading separator yields an
        /// empty first part, so "/usr/bin" on Unix gives "", "usr", "bin". This stays null until a
        /// location is set, so the segment and index methods need a prior Assign or SetLocation.
        /// </summary>
        private string[] _segments;
        private string _fileName;
        private string _fileLocation;
        /// <summary>
        /// Cached stream returned by GetStream; the three fields below record the settings it was
        /// opened with, so that a matching request can reuse it.
        /// </summary>
        private UStreamRef _fileStream;
        private FileMode _fileStreamMode;
        private FileAccess _fileStreamAccess;
        private FileShare _fileStreamShare;
        /// <summary>
        /// Paths that pass through Assign contain only this character, and segments are split on it
        /// alone.
        /// </summary>
        private static readonly char Separator = UIo.Path.DirectorySeparatorChar;
        private static readonly char SeparatorAlt = UIo.Path.AltDirectorySeparatorChar;

        public UFileRef()
        {
            IsDisposed = false;
            _fileLocation = "";
            _fileName = "";
            _fileStream = null;
        }
        /// <summary>
        /// Goes through Assign, so separators are normalized and a trailing separator is trimmed.
        /// </summary>
        public UFileRef(string fileLocation)
        {
            IsDisposed = false;
            Assign(fileLocation);
        }
        /// <summary>
        /// Each part is trimmed of trailing separators before UIo.Path.Combine joins them, so
        /// "dir/" and "a.txt" are combined as "dir" and "a.txt".
        /// </summary>
        public UFileRef(string root, string fileName)
        {
            IsDisposed = false;
            Assign(root, fileName);
        }

        public bool IsDisposed { get; set; }
        /// <summary>
        /// Repeat calls return at once. Assign clears IsDisposed again, so a disposed reference can
        /// be pointed at a new path and used again.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;

            _fileName = "";
            _fileLocation = "";
            KillStream();
        }

        /// <summary>
        /// Matching is case-insensitive through ToLower, so "UTF8" and "utf8" agree. Any name not
        /// listed, "Unknown" included, falls back to UTF8. A null name throws on ToLower.
        /// </summary>
        public static Encoding StrToEncoding(string str)
        {
            switch (str.ToLower())
            {
                case "default": return Encoding.Default;
                case "bigendianunicode": return Encoding.BigEndianUnicode;
                case "ascii": return Encoding.ASCII;
                case "unicode": return Encoding.Unicode;
                case "utf32": return Encoding.UTF32;
                case "utf7": return Encoding.UTF7;
                case "utf8": return Encoding.UTF8;
            }
            return Encoding.UTF8;
        }
        /// <summary>
        /// Encoding.Default is tested last, so when it is the same encoding as one tested earlier
        /// (UTF-8 on .NET Core, for instance), the earlier name is returned. Every name returned
        /// except "Unknown" is accepted back by StrToEncoding.
        /// </summary>
        public static string EncodingToStr(Encoding enc)
        {
            if (Equals(enc, Encoding.BigEndianUnicode)) { return "BigEndianUnicode"; }
            if (Equals(enc, Encoding.ASCII)) { return "ASCII"; }
            if (Equals(enc, Encoding.Unicode)) { return "Unicode"; }
            if (Equals(enc, Encoding.UTF32)) { return "UTF32"; }
            if (Equals(enc, Encoding.UTF7)) { return "UTF7"; }
            if (Equals(enc, Encoding.UTF8)) { return "UTF8"; }
            if (Equals(enc, Encoding.Default)) { return "Default"; }
            return "Unknown";
        }

        /// <summary>
        /// The copy is built from the path alone, so it has no open stream and starts with the
        /// default Open/Read/Read stream settings.
        /// </summary>
        public UFileRef Clone()
        {
            return new UFileRef(GetAbsolutePath());
        }
        public void Assign(string loc)
        {
            IsDisposed = false;
            // Alternate separators become the primary one and trailing separators are cut off. For
            // example, "dir/sub/" is stored as "dir\sub" on Windows. A root such as "/" or "C:\"
            // keeps one separator so it still names the root.
            string normalized = loc.Replace(SeparatorAlt, Separator);
            string trimmed = normalized.TrimEnd(Separator, SeparatorAlt);
            // The check passes only when something was trimmed and what remains is either empty
            // (the path was all separators, so "//" collapses to one separator) or a bare drive
            // such as "C:". A path like "dir\" stays "dir".
            if (trimmed.Length < normalized.Length && (trimmed.Length == 0 || (trimmed.Length == 2 && trimmed[1] == ':')))
            {
                trimmed += Separator;
            }
            SetLocation(trimmed);
        }
        /// <summary>
        /// Unlike the one-argument form, neither part gets a root separator back, so a root of "/"
        /// trims to "" before Combine.
        /// </summary>
        public void Assign(string root, string fileName)
        {
            IsDisposed = false;
            root = root.Replace(SeparatorAlt, Separator).TrimEnd(Separator, SeparatorAlt);
            fileName = fileName.Replace(SeparatorAlt, Separator).TrimEnd(Separator, SeparatorAlt);
            SetLocation(UIo.Path.Combine(root, fileName));
        }
        /// <summary>
        /// Stores loc without normalizing it; only Assign rewrites separators, so UnserializeObj
        /// and direct callers keep the string as given. Any open stream is closed first, so a
        /// stream obtained earlier is disposed once the location changes.
        /// </summary>
        public void SetLocation(string loc)
        {
            // A bare "." becomes "." plus a separator, which splits into the two segments "." and
            // "".
            if(loc == ".")
            {
                loc = "." + Separator;
            }

            KillStream();

            _fileLocation = loc;
            _fileName = UIo.Path.GetFileName(_fileLocation);
            _segments = _fileLocation.Split(Separator);

            _fileStream = null;
            // These are reset to the GetStream() defaults and only matter once a new stream is
            // opened.
            _fileStreamMode = FileMode.Open;
            _fileStreamAccess = FileAccess.Read;
            _fileStreamShare = FileShare.Read;
        }
        /// <summary>
        /// True when the path is an existing file or directory; both are checked on disk on each
        /// call.
        /// </summary>
        public bool Exists()
        {
            return IsFile() || IsFolder();
        }
        public bool MkDirs()
        {
            return MkDirs(false);
        }
        /// <summary>
        /// With isFolder false the path names a file, so its parent directory is created; with true
        /// the path itself is created. An existing directory returns true without calling
        /// CreateDirectory. Otherwise the result is whether the directory exists afterward.
        /// </summary>
        public bool MkDirs(bool isFolder)
        {
            string arg_direcotry = isFolder ? _fileLocation : GetParent();
            if (UIo.Directory.Exists(arg_direcotry))
            {
                return true;
            }
            UIo.Directory.CreateDirectory(arg_direcotry);
            return UIo.Directory.Exists(arg_direcotry);
        }

        /// <summary>
        /// The index is zero-based, and out-of-range indices are ignored. A null segment removes
        /// that part and a string replaces it; the parts are then rejoined and reassigned, which
        /// renormalizes the path and closes any stream. For "a\b\c" on Windows, (1, "x") gives
        /// "a\x\c" and (1, null) gives "a\c".
        /// </summary>
        public void SetSegment(int index, string segment)
        {
            string[] segments = GetSegments();
            if (index < 0 || index >= segments.Length)
            {
                return;
            }
            if (segment == null)
            {
                List<string> listSegments = segments.ToList();
                listSegments.RemoveAt(index);
                Assign(string.Join(Separator.ToString(), listSegments));
                listSegments.Clear();
            } else
            {
                // GetSegments returns the _segments array itself, so this writes into the field
                // directly; Assign right after replaces it with a fresh split.
                segments[index] = segment;
                Assign(string.Join(Separator.ToString(), segments));
            }
        }
        /// <summary>
        /// Out-of-range indices give an empty string rather than throwing.
        /// </summary>
        public string GetSegment(int index)
        {
            string[] segments = GetSegments();
            if (index >= 0 && index < segments.Length)
            {
                return segments[index];
            }
            return "";
        }
        /// <summary>
        /// Returns the internal array, not a copy; writing into it changes the segments without
        /// changing the stored path.
        /// </summary>
        public string[] GetSegments()
        {
            return _segments;
        }
        public int GetSegmentCount()
        {
            return _segments.Length;
        }
        public string GetParent()
        {
            return UIo.Directory.GetParent(_fileLocation);
        }
        /// <summary>
        /// The parent string goes through Assign, so it is normalized like any other location.
        /// </summary>
        public UFileRef GetParentFile()
        {
            return new UFileRef(GetParent());
        }

        /// <summary>
        /// Returns the stored string as assigned, which can be relative; GetRealPath asks
        /// UIo.Path.ResolvePath for a resolved form.
        /// </summary>
        public string GetAbsolutePath()
        {
            return _fileLocation;
        }
        public string GetRealPath()
        {
            return UIo.Path.ResolvePath(_fileLocation);
        }
        /// <summary>
        /// Set by SetLocation from UIo.Path.GetFileName; the extension helpers below work on this
        /// name, not on the full path.
        /// </summary>
        public string GetName()
        {
            return _fileName;
        }
        public string GetNameWithoutExtension()
        {
            return UIo.Path.GetFileNameWithoutExtension(_fileName);
        }
        public string GetExtension()
        {
            return UIo.Path.GetExtension(_fileName);
        }
        public bool HasExtension()
        {
            return UIo.Path.HasExtension(_fileName);
        }
        /// <summary>
        /// Files are checked before folders; a path that is neither reports Normal instead of
        /// failing.
        /// </summary>
        public UIo.FileAttributes GetAttributes()
        {
            UIo.FileAttributes attribs;
            if (IsFile())
            {
                attribs = UIo.File.GetAttributes(_fileLocation);
            }
            else if (IsFolder())
            {
                attribs = UIo.Directory.GetAttributes(_fileLocation);
            }
            else
            {
                attribs = UIo.FileAttributes.Normal;
            }
            return attribs;
        }
        /// <summary>
        /// Returns false when nothing exists at the path; otherwise returns the result of the
        /// matching UIo setter.
        /// </summary>
        public bool SetAttributes(UIo.FileAttributes attribs)
        {
            if (IsFile())
            {
                return UIo.File.SetAttributes(_fileLocation, attribs);
            }
            if (IsFolder())
            {
                return UIo.Directory.SetAttributes(_fileLocation, attribs);
            }
            return false;
        }

        /// <summary>
        /// In all the time getters and setters, folders are checked before files. A getter on a
        /// missing path returns the current time rather than failing, so a missing path cannot be
        /// told apart from a fresh one by this value alone.
        /// </summary>
        public UDateTimeStamp CreationTime()
        {
            if (IsFolder())
            {
                return UDateTimeStamp.FromDateTime(UIo.Directory.GetCreationTime(_fileLocation));
            }
            if (IsFile())
            {
                return UDateTimeStamp.FromDateTime(UIo.File.GetCreationTime(_fileLocation));
            }
            return UDateTimeStamp.GetDateTimeStampNow();
        }
        /// <summary>
        /// Each time setter returns false when nothing exists at the path; otherwise it returns the
        /// UIo setter's result.
        /// </summary>
        public bool CreationTime(UDateTimeStamp dts)
        {
            if (IsFolder())
            {
                return UIo.Directory.SetCreationTime(_fileLocation, dts.ToDateTime());
            }
            if (IsFile())
            {
                return UIo.File.SetCreationTime(_fileLocation, dts.ToDateTime());
            }
            return false;
        }
        /// <summary>
        /// The UTC getters differ only in calling the Utc readers and in falling back to the
        /// current UTC time.
        /// </summary>
        public UDateTimeStamp CreationTimeUtc()
        {
            if (IsFolder())
            {
                return UDateTimeStamp.FromDateTime(UIo.Directory.GetCreationTimeUtc(_fileLocation));
            }
            if (IsFile())
            {
                return UDateTimeStamp.FromDateTime(UIo.File.GetCreationTimeUtc(_fileLocation));
            }
            return UDateTimeStamp.GetDateTimeStampUtcNow();
        }
        public bool CreationTimeUtc(UDateTimeStamp dts)
        {
            if (IsFolder())
            {
                return UIo.Directory.SetCreationTimeUtc(_fileLocation, dts.ToDateTime());
            }
            if (IsFile())
            {
                return UIo.File.SetCreationTimeUtc(_fileLocation, dts.ToDateTime());
            }
            return false;
        }
        /// <summary>
        /// Modified time here means the last write time.
        /// </summary>
        public UDateTimeStamp LastModifiedTime()
        {
            if (IsFolder())
            {
                return UDateTimeStamp.FromDateTime(UIo.Directory.GetLastWriteTime(_fileLocation));
            }
            if (IsFile())
            {
                return UDateTimeStamp.FromDateTime(UIo.File.GetLastWriteTime(_fileLocation));
            }
            return UDateTimeStamp.GetDateTimeStampNow();
        }
        public bool LastModifiedTime(UDateTimeStamp dts)
        {
            if (IsFolder())
            {
                return UIo.Directory.SetLastWriteTime(_fileLocation, dts.ToDateTime());
            }
            if (IsFile())
            {
                return UIo.File.SetLastWriteTime(_fileLocation, dts.ToDateTime());
            }
            return false;
        }
        public UDateTimeStamp LastModifiedTimeUtc()
        {
            if (IsFolder())
            {
                return UDateTimeStamp.FromDateTime(UIo.Directory.GetLastWriteTimeUtc(_fileLocation));
            }
            if (IsFile())
            {
                return UDateTimeStamp.FromDateTime(UIo.File.GetLastWriteTimeUtc(_fileLocation));
            }
            return UDateTimeStamp.GetDateTimeStampUtcNow();
        }
        public bool LastModifiedTimeUtc(UDateTimeStamp dts)
        {
            if (IsFolder())
            {
                return UIo.Directory.SetLastWriteTimeUtc(_fileLocation, dts.ToDateTime());
            }
            if (IsFile())
            {
                return UIo.File.SetLastWriteTimeUtc(_fileLocation, dts.ToDateTime());
            }
            return false;
        }
        public UDateTimeStamp LastAccessTime()
        {
            if (IsFolder())
            {
                return UDateTimeStamp.FromDateTime(UIo.Directory.GetLastAccessTime(_fileLocation));
            }
            if (IsFile())
            {
                return UDateTimeStamp.FromDateTime(UIo.File.GetLastAccessTime(_fileLocation));
            }
            return UDateTimeStamp.GetDateTimeStampNow();
        }
        public bool LastAccessTime(UDateTimeStamp dts)
        {
            if (IsFolder())
            {
                return UIo.Directory.SetLastAccessTime(_fileLocation, dts.ToDateTime());
            }
            if (IsFile())
            {
                return UIo.File.SetLastAccessTime(_fileLocation, dts.ToDateTime());
            }
            return false;
        }
        public UDateTimeStamp LastAccessTimeUtc()
        {
            if (IsFolder())
            {
                return UDateTimeStamp.FromDateTime(UIo.Directory.GetLastAccessTimeUtc(_fileLocation));
            }
            if (IsFile())
            {
                return UDateTimeStamp.FromDateTime(UIo.File.GetLastAccessTimeUtc(_fileLocation));
            }
            return UDateTimeStamp.GetDateTimeStampUtcNow();
        }
        public bool LastAccessTimeUtc(UDateTimeStamp dts)
        {
            if (IsFolder())
            {
                return UIo.Directory.SetLastAccessTimeUtc(_fileLocation, dts.ToDateTime());
            }
            if (IsFile())
            {
                return UIo.File.SetLastAccessTimeUtc(_fileLocation, dts.ToDateTime());
            }
            return false;
        }

        /// <summary>
        /// The 64-bit hash of the path string is truncated to int. Equal paths give the same
        /// value.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)GetAbsolutePath().Hash64();
        }
        /// <summary>
        /// Goes through the string cast, so it checks the disk and returns the tagged form, not the
        /// bare path.
        /// </summary>
        public override string ToString()
        {
            return CastTo(UCastType.String).ToString();
        }
        /// <summary>
        /// Comparison is case-sensitive and on the stored strings, so "A.txt" differs from "a.txt"
        /// even where the file system treats them as one file. A path set through SetLocation keeps
        /// its original separators and so can differ from the same path set through Assign.
        /// </summary>
        public bool Equals(UFileRef other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Two references count as equal when their path strings match exactly.
            return string.Equals(other.GetAbsolutePath(), GetAbsolutePath(), StringComparison.Ordinal);
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // An exact type test, so an instance of a derived type never equals a UFileRef here.
            if (obj.GetType() != typeof(UFileRef))
            {
                return false;
            }
            return Equals((UFileRef)obj);
        }

        public bool HasIndexAccessor()
        {
            return true;
        }
        /// <summary>
        /// A null value removes the segment; anything else is written as its string form.
        /// </summary>
        public void SetIndex(int index, USv value)
        {
            SetSegment(index, value.IsNull() ? null : value.ToString());
        }
        public USv GetIndex(int index)
        {
            return new USv(GetSegment(index));
        }
        /// <summary>
        /// Counts from the end, with 1 as the last segment. For three segments, index 1 addresses
        /// segment 2 and index 3 segment 0; index 0, or anything above the count, falls outside the
        /// range and is ignored.
        /// </summary>
        public void SetIndexFromEnd(int index, USv value)
        {
            SetSegment(GetSegmentCount() - index, value.IsNull() ? null : value.ToString());
        }
        /// <summary>
        /// Uses the same end-based indexing; an index outside the range gives an empty string.
        /// </summary>
        public USv GetIndexFromEnd(int index)
        {
            return new USv(GetSegment(GetSegmentCount() - index));
        }

        /// <summary>
        /// Only the left-shift operators are reported as supported; Operate uses them to climb
        /// parent directories.
        /// </summary>
        public bool IsOperable(UOperationType opType)
        {
            if (opType == UOperationType.BitwiseShiftLeft || opType == UOperationType.BitwiseShiftLeftEq)
            {
                return true;
            }
            if (opType == UOperationType.BitwiseShiftLeftUnsigned || opType == UOperationType.BitwiseShiftLeftUnsignedEq)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// For a left shift, the value is read as a count of levels to climb. With modifySelf this
        /// object changes; otherwise a copy made from the path changes. Each step assigns the
        /// current parent, so shifting "a\b\c" by 2 climbs to "a\b" and then to "a", as GetParent
        /// reports them. A count of zero or less leaves the path unchanged.
        /// </summary>
        public USv Operate(UOperationType opType, USv value, bool modifySelf)
        {
            if (opType == UOperationType.BitwiseShiftLeft || opType == UOperationType.BitwiseShiftLeftEq
                || opType == UOperationType.BitwiseShiftLeftUnsigned || opType == UOperationType.BitwiseShiftLeftUnsignedEq)
            {
                if (GetSegmentCount() >= 1)
                {
                    long arg_int = value.ToInt64();
                    UFileRef arg_self = modifySelf ? this : new UFileRef(GetAbsolutePath());
                    for (int x = 0; x < arg_int; x++)
                    {
                        if (arg_self.GetSegmentCount() < 1)
                        {
                            arg_self.Assign("");
                            return new USv(new UOv(arg_self));
                        }
                        arg_self.Assign(arg_self.GetParent());
                    }
                    return new USv(new UOv(arg_self));
                }
            }

            // Reached for operations other than the shifts, or when there are no segments. These
            // cases move up a single level instead of by a count, and with no segments the result
            // is an empty path.
            if (GetSegmentCount() < 1)
            {
                if (modifySelf)
                {
                    Assign("");
                    return new USv(new UOv(this));
                }
                return new USv(new UOv(new UFileRef("")));
            }

            if (modifySelf)
            {
                Assign(GetParent());
                return new USv(new UOv(this));
            }
            return new USv(new UOv(new UFileRef(GetParent())));
        }

        public bool IsConcatableLeft()
        {
            return true;
        }
        public bool IsConcatableRight()
        {
            return true;
        }
        /// <summary>
        /// The operand goes in front. For this "b.txt" and a file reference "./dir", Combine
        /// receives "dir" and "b.txt" in that order. A non-file operand is used by its string form,
        /// with no stripping.
        /// </summary>
        public void ConcatLeft(USv value)
        {
            string arg_value_left = GetAbsolutePath();
            if (value.GetFile() is UFileRef valueFl)
            {
                string valueRight = valueFl.GetAbsolutePath();
                // Two characters are dropped, the dot and its separator, so the joined path does
                // not carry a "." component.
                if (valueRight.StartsWith("." + Separator) || valueRight.StartsWith("." + SeparatorAlt))
                {
                    valueRight = valueRight.Substring(2);
                }
                Assign(UIo.Path.Combine(valueRight, arg_value_left));
                return;
            }
            Assign(UIo.Path.Combine(value.ToString(), arg_value_left));
        }
        /// <summary>
        /// The operand goes after this path. With this "dir" and a file reference "./x",
        /// UIo.Path.Combine receives "dir" and "x" rather than "./x".
        /// </summary>
        public void ConcatRight(USv value)
        {
            string arg_value_left = GetAbsolutePath();
            if (value.GetFile() is UFileRef valueFl)
            {
                string valueRight = valueFl.GetAbsolutePath();
                if (valueRight.StartsWith("." + Separator) || valueRight.StartsWith("." + SeparatorAlt))
                {
                    valueRight = valueRight.Substring(2);
                }
                Assign(UIo.Path.Combine(arg_value_left, valueRight));
                return;
            }
            Assign(UIo.Path.Combine(arg_value_left, value.ToString()));
        }

        public bool IsCastable(UCastType castType)
        {
            if (castType == UCastType.String)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The tag depends on what is on disk when the cast runs: FileRef for a file, DirectoryRef
        /// for a folder, BrokenLink otherwise, each with the stored path after "Path=". Other cast
        /// types give an empty USv.
        /// </summary>
        public USv CastTo(UCastType castType)
        {
            if (castType == UCastType.String)
            {
                if (IsFile())
                {
                    return new USv("{FileRef;Path=%s}".Sprintf(GetAbsolutePath()));
                }
                if (IsFolder())
                {
                    return new USv("{DirectoryRef;Path=%s}".Sprintf(GetAbsolutePath()));
                }
                return new USv("{BrokenLink;Path=%s}".Sprintf(GetAbsolutePath()));
            }
            return new USv();
        }

        public bool IsCloneable()
        {
            return true;
        }
        public object CloneObj()
        {
            return Clone();
        }
        public Type CloneType()
        {
            return typeof(UFileRef);
        }

        public bool HandlesSvPrint()
        {
            return true;
        }
        /// <summary>
        /// Writes the tagged ToString form followed by the printer's newline.
        /// </summary>
        public void HandleSvPrint(USvPrinter printer)
        {
            printer.Output.Write("{0}", ToString());
            printer.Output.Write(printer.NewLine);
        }

        public bool HandlesSvPrintDump()
        {
            return true;
        }
        /// <summary>
        /// Uses lower-case tags with the path in parentheses and, unlike HandleSvPrint, writes no
        /// newline.
        /// </summary>
        public void HandleSvPrintDump(USvPrinter printer)
        {
            if (IsFile())
            {
                printer.Output.Write("fileref({0})", GetAbsolutePath());
                return;
            }
            if (IsFolder())
            {
                printer.Output.Write("directoryref({0})", GetAbsolutePath());
                return;
            }
            printer.Output.Write("brokenlink({0})", GetAbsolutePath());
        }

        /// <summary>
        /// Name under which the serializer records this type.
        /// </summary>
        public string SerializableNameObj()
        {
            return "IORef";
        }
        /// <summary>
        /// Only the raw stored location is saved; stream state is not.
        /// </summary>
        public string SerializeObj(UStack stack)
        {
            return _fileLocation;
        }
        /// <summary>
        /// Restores through SetLocation, so the data is stored as given, without Assign's separator
        /// rewriting, and IsDisposed is left as it was.
        /// </summary>
        public void UnserializeObj(string data, UStack stack)
        {
            SetLocation(data);
        }


        public bool IsFile()
        {
            return UIo.File.Exists(_fileLocation);
        }
        public bool FileExists()
        {
            return IsFile();
        }
        /// <summary>
        /// A missing file counts as success and returns true; otherwise returns the result of
        /// UIo.File.Delete.
        /// </summary>
        public bool DeleteFile()
        {
            if (!IsFile())
            {
                return true;
            }
            return UIo.File.Delete(_fileLocation);
        }
        /// <summary>
        /// Writes an empty byte array to the path even when a file is already there, then reports
        /// whether the file now exists.
        /// </summary>
        public bool CreateNewFile()
        {
            UIo.File.WriteAllBytes(_fileLocation, UBinaryUtils.EmptyArray);
            return UIo.File.Exists(_fileLocation);
        }
        /// <summary>
        /// Unlike CreateNewFile, this leaves an existing file untouched.
        /// </summary>
        public bool CreateFileIfNotExisting()
        {
            if (IsFile())
            {
                return true;
            }
            UIo.File.WriteAllBytes(_fileLocation, UBinaryUtils.EmptyArray);
            return UIo.File.Exists(_fileLocation);
        }

        public UStreamRef GetStream()
        {
            return GetStream(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        public UStreamRef GetStream(FileMode mode)
        {
            return GetStream(mode, FileAccess.Read, FileShare.Read);
        }
        public UStreamRef GetStream(FileMode mode, FileAccess access)
        {
            return GetStream(mode, access, FileShare.Read);
        }
        /// <summary>
        /// Only one stream is cached. A request with the same mode, access and share returns that
        /// same object. Any other settings close it and open a new one, so a stream handed out
        /// earlier is disposed under its holder. Any exception while opening clears the cache and
        /// returns null, so callers must check for null.
        /// </summary>
        public UStreamRef GetStream(FileMode mode, FileAccess access, FileShare share)
        {
            try
            {
                if (_fileStream != null)
                {
                    if (_fileStreamMode == mode && _fileStreamAccess == access && _fileStreamShare == share)
                    {
                        return _fileStream;
                    }
                    KillStream();
                }
                _fileStream = new UStreamRef(new FileStream(_fileLocation, mode, access, share));
                _fileStreamMode = mode;
                _fileStreamAccess = access;
                _fileStreamShare = share;

                return _fileStream;
            }
            catch
            {
                KillStream();
                return null;
            }
        }
        /// <summary>
        /// Errors from Dispose are swallowed; on both paths the field ends as null, so a second
        /// call returns at once.
        /// </summary>
        public void KillStream()
        {
            try
            {
                if (_fileStream == null)
                {
                    return;
                }
                _fileStream.Dispose();
                _fileStream = null;
            }
            catch
            {
                _fileStream = null;
            }
        }

        /// <summary>
        /// Folders and missing paths give 0; GetFolderSize covers directories.
        /// </summary>
        public ulong GetSize()
        {
            if (IsFile())
            {
                return UIo.File.GetSize(_fileLocation);
            }
            return 0;
        }
        public string GetSizeFormat()
        {
            if (IsFile())
            {
                return UIo.File.GetSizeFormat(_fileLocation);
            }
            return UStringUtils.Empty;
        }

        /// <summary>
        /// The digest methods hand the path to UIo.File directly, so how a missing file is handled
        /// is up to those helpers.
        /// </summary>
        public string GetMd5()
        {
            return UIo.File.GetMd5(_fileLocation);
        }
        public string GetSha1()
        {
            return UIo.File.GetSha1(_fileLocation);
        }
        public string GetSha256()
        {
            return UIo.File.GetSha256(_fileLocation);
        }
        public string GetSha384()
        {
            return UIo.File.GetSha384(_fileLocation);
        }
        public string GetSha512()
        {
            return UIo.File.GetSha512(_fileLocation);
        }
        /// <summary>
        /// The CRC methods go through ReadAllBytes, so a missing file yields the checksum of an
        /// empty array.
        /// </summary>
        public ushort GetCrc16()
        {
            return ReadAllBytes().Crc16();
        }
        public int GetCrc32()
        {
            return ReadAllBytes().Crc32();
        }
        public long GetCrc64()
        {
            return ReadAllBytes().Crc64();
        }

        /// <summary>
        /// Each reader returns an empty result (empty string, no lines or no bytes) when no file
        /// exists at the path.
        /// </summary>
        public string ReadAllText()
        {
            if (IsFile())
            {
                return UIo.File.ReadAllText(_fileLocation);
            }
            return "";
        }
        public string ReadAllText(Encoding encoding)
        {
            if (IsFile())
            {
                return UIo.File.ReadAllText(_fileLocation, encoding);
            }
            return "";
        }
        public string[] ReadAllLines()
        {
            if (IsFile())
            {
                return UIo.File.ReadAllLines(_fileLocation);
            }
            return new string[] { };
        }
        public string[] ReadAllLines(Encoding encoding)
        {
            if (IsFile())
            {
                return UIo.File.ReadAllLines(_fileLocation, encoding);
            }
            return new string[] { };
        }
        public byte[] ReadAllBytes()
        {
            if (IsFile())
            {
                return UIo.File.ReadAllBytes(_fileLocation);
            }
            return new byte[] { };
        }

        /// <summary>
        /// The writers do not check the path first and return the UIo result; a missing parent
        /// folder can be created beforehand with MkDirs().
        /// </summary>
        public bool WriteAllText(string data)
        {
            return UIo.File.WriteAllText(_fileLocation, data);
        }
        public bool WriteAllText(string data, Encoding encoding)
        {
            return UIo.File.WriteAllText(_fileLocation, data, encoding);
        }
        public bool WriteAllLines(string[] data)
        {
            return UIo.File.WriteAllLines(_fileLocation, data);
        }
        public bool WriteAllLines(string[] data, Encoding encoding)
        {
            return UIo.File.WriteAllLines(_fileLocation, data, encoding);
        }
        public bool WriteAllBytes(byte[] data)
        {
            return UIo.File.WriteAllBytes(_fileLocation, data);
        }

        public bool IsFolder()
        {
            return UIo.Directory.Exists(_fileLocation);
        }
        public bool FolderExists()
        {
            return IsFolder();
        }
        /// <summary>
        /// A missing folder counts as success; recursive is passed through to UIo.Directory.Delete.
        /// </summary>
        public bool DeleteFolder(bool recursive = false)
        {
            if (!IsFolder())
            {
                return true;
            }
            return UIo.Directory.Delete(_fileLocation, recursive);
        }
        /// <summary>
        /// Files and missing paths give 0; GetSize covers files.
        /// </summary>
        public ulong GetFolderSize()
        {
            if (IsFolder())
            {
                return UIo.Directory.GetSize(_fileLocation);
            }
            return 0;
        }
        public string GetFolderSizeFormat()
        {
            if (IsFolder())
            {
                return UIo.Directory.GetSizeFormat(_fileLocation);
            }
            return UStringUtils.Empty;
        }

        /// <summary>
        /// An empty or null pattern selects the overloads without a filter, and recursive selects
        /// SearchOption.AllDirectories. Each returned path goes through the constructor and thus
        /// Assign, so entries come back normalized. A path that is not a folder yields an empty
        /// array.
        /// </summary>
        public UFileRef[] GetItems(string pattern = "", bool recursive = false)
        {
            if (!IsFolder())
            {
                return new UFileRef[] { };
            }

            string[] dirArr;
            if (string.IsNullOrEmpty(pattern))
            {
                if (recursive)
                {
                    dirArr = UIo.Directory.GetFileSystemEntries(_fileLocation, SearchOption.AllDirectories);
                }
                else
                {
                    dirArr = UIo.Directory.GetFileSystemEntries(_fileLocation);
                }
            }
            else
            {
                if (recursive)
                {
                    dirArr = UIo.Directory.GetFileSystemEntries(_fileLocation, pattern, SearchOption.AllDirectories);
                }
                else
                {
                    dirArr = UIo.Directory.GetFileSystemEntries(_fileLocation, pattern);
                }
            }
            UFileRef[] resultArr = new UFileRef[dirArr.Length];
            for (int x = 0; x < dirArr.Length; x++)
            {
                resultArr[x] = new UFileRef(dirArr[x]);
            }
            return resultArr;
        }
        /// <summary>
        /// Same selection rules as GetItems, but lists only files.
        /// </summary>
        public UFileRef[] GetFiles(string pattern = "", bool recursive = false)
        {
            if (!IsFolder())
            {
                return new UFileRef[] { };
            }

            string[] dirArr;
            if (string.IsNullOrEmpty(pattern))
            {
                if (recursive)
                {
                    dirArr = UIo.Directory.GetFiles(_fileLocation, SearchOption.AllDirectories);
                }
                else
                {
                    dirArr = UIo.Directory.GetFiles(_fileLocation);
                }
            }
            else
            {
                if (recursive)
                {
                    dirArr = UIo.Directory.GetFiles(_fileLocation, pattern, SearchOption.AllDirectories);
                }
                else
                {
                    dirArr = UIo.Directory.GetFiles(_fileLocation, pattern);
                }
            }
            UFileRef[] resultArr = new UFileRef[dirArr.Length];
            for (int x = 0; x < dirArr.Length; x++)
            {
                resultArr[x] = new UFileRef(dirArr[x]);
            }
            return resultArr;
        }
        /// <summary>
        /// Same selection rules as GetItems, but lists only directories.
        /// </summary>
        public UFileRef[] GetFolders(string pattern = "", bool recursive = false)
        {
            if (!IsFolder())
            {
                return new UFileRef[] { };
            }

            string[] dirArr;
            if (string.IsNullOrEmpty(pattern))
            {
                if (recursive)
                {
                    dirArr = UIo.Directory.GetDirectories(_fileLocation, SearchOption.AllDirectories);
                }
                else
                {
                    dirArr = UIo.Directory.GetDirectories(_fileLocation);
                }
            }
            else
            {
                if (recursive)
                {
                    dirArr = UIo.Directory.GetDirectories(_fileLocation, pattern, SearchOption.AllDirectories);
                }
                else
                {
                    dirArr = UIo.Directory.GetDirectories(_fileLocation, pattern);
                }
            }
            UFileRef[] resultArr = new UFileRef[dirArr.Length];
            for (int x = 0; x < dirArr.Length; x++)
            {
                resultArr[x] = new UFileRef(dirArr[x]);
            }
            return resultArr;
        }

        /// <summary>
        /// Counts by building the same entry array GetItems would and taking its length, so a large
        /// recursive count costs as much as the full listing.
        /// </summary>
        public ulong GetItemsCount(string pattern = "", bool recursive = false)
        {
            if (!IsFolder())
            {
                return 0;
            }

            string[] dirArr;
            if (string.IsNullOrEmpty(pattern))
            {
                if (recursive)
                {
                    dirArr = UIo.Directory.GetFileSystemEntries(_fileLocation, SearchOption.AllDirectories);
                }
                else
                {
                    dirArr = UIo.Directory.GetFileSystemEntries(_fileLocation);
                }
            }
            else
            {
                if (recursive)
                {
                    dirArr = UIo.Directory.GetFileSystemEntries(_fileLocation, pattern, SearchOption.AllDirectories);
                }
                else
                {
                    dirArr = UIo.Directory.GetFileSystemEntries(_fileLocation, pattern);
                }
            }
            return (ulong)dirArr.Length;
        }
        /// <summary>
        /// Same as GetItemsCount, but counts only files.
        /// </summary>
        public ulong FileCount(string pattern = "", bool recursive = false)
        {
            if (!IsFolder())
            {
                return 0;
            }

            string[] dirArr;
            if (string.IsNullOrEmpty(pattern))
            {
                if (recursive)
                {
                    dirArr = UIo.Directory.GetFiles(_fileLocation, SearchOption.AllDirectories);
                }
                else
                {
                    dirArr = UIo.Directory.GetFiles(_fileLocation);
                }
            }
            else
            {
                if (recursive)
                {
                    dirArr = UIo.Directory.GetFiles(_fileLocation, pattern, SearchOption.AllDirectories);
                }
                else
                {
                    dirArr = UIo.Directory.GetFiles(_fileLocation, pattern);
                }
            }
            return (ulong)dirArr.Length;
        }
        /// <summary>
        /// Same as GetItemsCount, but counts only directories.
        /// </summary>
        public ulong FolderCount(string pattern = "", bool recursive = false)
        {
            if (!IsFolder())
            {
                return 0;
            }

            string[] dirArr;
            if (string.IsNullOrEmpty(pattern))
            {
                if (recursive)
                {
                    dirArr = UIo.Directory.GetDirectories(_fileLocation, SearchOption.AllDirectories);
                }
                else
                {
                    dirArr = UIo.Directory.GetDirectories(_fileLocation);
                }
            }
            else
            {
                if (recursive)
                {
                    dirArr = UIo.Directory.GetDirectories(_fileLocation, pattern, SearchOption.AllDirectories);
                }
                else
                {
                    dirArr = UIo.Directory.GetDirectories(_fileLocation, pattern);
                }
            }
            return (ulong)dirArr.Length;
        }

        /// <summary>
        /// Hands the search to a UGlob rooted at this folder; UGlobOptions.None uses the overload
        /// without options. Each result is cast to string and wrapped. The result array is disposed
        /// by hand, and the UGlob by the using block.
        /// </summary>
        public UFileRef[] Glob(string pattern, bool recursive = false, UGlobOptions opt = UGlobOptions.None)
        {
            if (!IsFolder())
            {
                return new UFileRef[] { };
            }

            using (UGlob glob = new UGlob(_fileLocation))
            {
                glob.Recursive = recursive;

                UAv arr = opt == UGlobOptions.None ? glob.Glob(pattern) : glob.Glob(pattern, opt);
                long count = arr.Count;
                UFileRef[] resultArr = new UFileRef[count];
                for (long x = 0; x < count; x++)
                {
                    resultArr[x] = new UFileRef((string)arr.Get(x));
                }
                arr.Dispose();
                return resultArr;
            }
        }
    }
}
