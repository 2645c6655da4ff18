/*
 * Keeps a name-keyed table of script macros for the interpreter. Each entry is either a fixed USv
 * computed once or a function that is handed the caller's UStack through Get. Init fills the table
 * a single time with enum members, numeric, path and text constants, and the macro functions
 * defined lower down, most of which are registered under their own method name. Every Add and
 * AddLc overload funnels into one of three core Add methods, which replace any entry with the same
 * name. AddLc lowercases the name, and the Lc lookups lowercase the query, so case-insensitive use
 * needs both sides to go through the Lc forms. One lock object guards the table, and because C#
 * locks are reentrant, the overloads can call one another while holding it.
 */
namespace Sputnik.UParser.LSpk.LMacros
{
    using Sputnik.LBinary;
    using Sputnik.LDateTime;
    using Sputnik.LEncryption;
    using Sputnik.LEngine;
    using Sputnik.LEnums;
    using Sputnik.LFileSystem;
    using Sputnik.LInterfaces;
    using Sputnik.LMarshal;
    using Sputnik.LMath;
    using Sputnik.LNbt;
    using Sputnik.LNetwork.Proxy;
    using Sputnik.LString;
    using Sputnik.LUtils;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Numerics;

    using Sputnik.UParser.LSpk.LMacros.LCustom;

    /// <summary>
    /// Keys in _macros are compared with the dictionary's default ordinal, case-sensitive comparer.
    /// A macro added as "Foo" through a plain Add is therefore not found by GetLc("Foo"), which
    /// looks for "foo".
    /// </summary>
    public class USpkInternalMacros : IUDisposable
    {
        private bool                       _dumpMacros;
        /// <summary>
        /// Holds lowercased names already written to the dump. When an AddLc wrapper writes a name,
        /// the core Add it then calls finds the name here and writes nothing more.
        /// </summary>
        private readonly Dictionary<string, bool> _macroDumpHas = new Dictionary<string, bool>();
        private readonly Dictionary<string, USpkInternalMacro> _macros;
        /// <summary>
        /// Every table read and write except Dispose takes this lock. Init holds it for the whole
        /// fill, so a lookup from another thread waits until registration is complete.
        /// </summary>
        private readonly object _macrosLock;

        /// <summary>
        /// Set by the first Init, so the table is built only once.
        /// </summary>
        private bool _initd;
        /// <summary>
        /// Set only by the first Init; later calls with another USpk leave it unchanged.
        /// </summary>
        private USpk _spk;

        public USpkInternalMacros()
        {
            _initd      = false;
            _macros     = new Dictionary<string, USpkInternalMacro>();
            _macrosLock = new object();
            IsDisposed  = false;
        }

        public bool IsDisposed { get; set; }
        /// <summary>
        /// The IsDisposed check turns a second call into a no-op. After the table is cleared, Get
        /// returns an empty USv and Find returns null for every name.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed) { return; }
            IsDisposed = true;

            _macros.Clear();
        }

        /// <summary>
        /// Registration order matters because each Add replaces an existing name. For example, the
        /// fixed "os" value registered with the pointer-size constants is later replaced by the Os
        /// function, whose method name "Os" lowercases to the same key. A repeated call returns at
        /// once, even when given another USpk.
        /// </summary>
        public void Init(USpk spk)
        {
            lock (_macrosLock)
            {
                if (_initd) { return; }
                _initd = true;

                _spk = spk;

                // The dump flag is reset here before the first registration, so the dump checks in
                // every Add below read this value.
                _dumpMacros = false;

                // When dumping, the list file is deleted and recreated empty, so the appends that
                // follow start a fresh list.
                if (_dumpMacros)
                {
                    Sputnik.LFileSystem.UIo.File.Delete("!Macros.txt");
                    Sputnik.LFileSystem.UIo.File.WriteAllText("!Macros.txt", "");
                }

                // Each enum member becomes a fixed-value macro named prefix plus member key,
                // lowercased. For example, a ConsoleColor key "Red" under the prefix "CColour" is
                // stored as "ccolourred".
                AddEnum(typeof(Sputnik.LEngine.USerializerJson.JsonLastError),         "JsonErr", "");
                AddEnum(typeof(Sputnik.LEngine.USerializerJson.JsonEncodeOptions),     "JsonEnc", "");
                AddEnum(typeof(Sputnik.LEngine.USerializerJson.JsonDecodeOptions),     "JsonDec", "");
                AddEnum(typeof(Sputnik.LEnums.UGlobMatchOptions),                      "fm",      "");
                AddEnum(typeof(USpkVarScope),                                          "Scope",   "");
                AddEnum(typeof(Sputnik.LEnums.USvType),                                "Type",    "");
                AddEnum(typeof(Sputnik.LEnums.UCastType),                              "CastType","");
                AddEnum(typeof(Sputnik.LEnums.UCompareType),                           "Compare", "");
                AddEnum(typeof(Sputnik.LEnums.UOperationType),                         "Op",      "");
                AddEnum(typeof(UOsCheck.Platform),                                     "OS",      "");
                AddEnum(typeof(ConsoleKey),                                            "CKey",    "");
                AddEnum(typeof(ConsoleColor),                                          "CColour", "");
                AddEnum(typeof(System.Drawing.FontStyle),                              "Font",    "");
                // UCalendar is given an empty prefix, so its member names are registered bare and
                // can replace, or be replaced by, any later macro with the same name.
                AddEnum(typeof(Sputnik.LEnums.UCalendar),                              "",        "");
                AddEnum(typeof(ProxyTypes),                                            "Proxy",    "");
                AddEnum(typeof(NbtType),                                               "Nbt",     "");
                AddEnum(typeof(UWordCountResult),                                      "Wc",      "");
                AddEnum(typeof(UCodeExecFlags),                                        "Ce",      "");
                AddEnum(typeof(UIo.FileAttributes),                                    "FAttrib", "");
                AddEnum(typeof(UStrPaddingType),                                       "StrPad",  "");
                AddEnum(typeof(UWalkFlags),                                            "Walk",    "");
                AddEnum(typeof(UInArrayFlags),                                         "InArray", "");
                AddEnum(typeof(USortFlags),                                            "Sort",    "");
                AddEnum(typeof(UDynamicObjTypes),                                      "Obj",     "");

                // Values built here are computed once, when Init runs, and stored as they are.
                // "os" holds the platform as a long until the Os function registers under the same
                // lowercased name further down.
                AddLc("os", "", new USv((long)UOsCheck.RunningPlatform()));
                // These test the pointer size of the running process, so a 32-bit process on a
                // 64-bit OS reports x86 as true. The Is64BitOperatingSystem function registered
                // next reports on the OS instead.
                AddLc("x86", "", new USv(IntPtr.Size == 4));
                AddLc("x64", "", new USv(IntPtr.Size == 8));
                AddLc(Is64BitProcess);
                AddLc(Is64BitOperatingSystem);

                // Sizes are widened to long so scripts receive integers. PtrSize and IntPtrSize
                // are separate keys holding the same value, and so are UPtrSize and UIntPtrSize.
                AddLc("AcSize",      "", new USv((long)UMarshalHelper.AsciiCharSize));
                AddLc("UcSize",      "", new USv((long)UMarshalHelper.UnicodeCharSize));
                AddLc("IntPtrSize",  "", new USv((long)UMarshalHelper.IntPtrSize));
                AddLc("PtrSize",     "", new USv((long)UMarshalHelper.IntPtrSize));
                AddLc("UIntPtrSize", "", new USv((long)UMarshalHelper.UIntPtrSize));
                AddLc("UPtrSize",    "", new USv((long)UMarshalHelper.UIntPtrSize));
                AddLc("IntPtrZero",  "", new USv(IntPtr.Zero));
                AddLc("PtrZero",     "", new USv(IntPtr.Zero));
                AddLc("UIntPtrZero", "", new USv(UIntPtr.Zero));
                AddLc("UPtrZero",    "", new USv(UIntPtr.Zero));

                AddLc("CharSize",    "", new USv((long)UMarshalHelper.UnicodeCharSize));
                AddLc("BoolSize",    "", new USv((long)UMarshalHelper.BoolSize));
                AddLc("ByteSize",    "", new USv((long)UMarshalHelper.ByteSize));
                AddLc("SByteSize",   "", new USv((long)UMarshalHelper.SByteSize));
                AddLc("Int16Size",   "", new USv((long)UMarshalHelper.Int16Size));
                AddLc("Int32Size",   "", new USv((long)UMarshalHelper.Int32Size));
                AddLc("Int64Size",   "", new USv((long)UMarshalHelper.Int64Size));
                AddLc("UInt16Size",  "", new USv((long)UMarshalHelper.UInt16Size));
                AddLc("UInt32Size",  "", new USv((long)UMarshalHelper.UInt32Size));
                AddLc("UInt64Size",  "", new USv((long)UMarshalHelper.UInt64Size));
                AddLc("FloatSize",   "", new USv((long)UMarshalHelper.FloatSize));
                AddLc("DoubleSize",  "", new USv((long)UMarshalHelper.DoubleSize));

                // CharMin and CharMax stay char values rather than being widened to long like the
                // other integer limits.
                AddLc("CharMin",     "",  new USv(char.MinValue));
                AddLc("CharMax",     "",  new USv(char.MaxValue));
                AddLc("ByteMin",     "",  new USv((long)byte.MinValue));
                AddLc("ByteMax",     "",  new USv((long)byte.MaxValue));
                AddLc("SByteMin",    "",  new USv((long)sbyte.MinValue));
                AddLc("SByteMax",    "",  new USv((long)sbyte.MaxValue));
                AddLc("ShortMin",    "",  new USv((long)short.MinValue));
                AddLc("ShortMax",    "",  new USv((long)short.MaxValue));
                AddLc("IntMin",      "",  new USv((long)int.MinValue));
                AddLc("IntMax",      "",  new USv((long)int.MaxValue));
                AddLc("LongMin",     "",  new USv(long.MinValue));
                AddLc("LongMax",     "",  new USv(long.MaxValue));
                AddLc("Int16Min",    "",  new USv((long)short.MinValue));
                AddLc("Int16Max",    "",  new USv((long)short.MaxValue));
                AddLc("Int32Min",    "",  new USv((long)int.MinValue));
                AddLc("Int32Max",    "",  new USv((long)int.MaxValue));
                AddLc("Int64Min",    "",  new USv(long.MinValue));
                AddLc("Int64Max",    "",  new USv(long.MaxValue));
                AddLc("UInt16Min",   "",  new USv((long)ushort.MinValue));
                AddLc("UInt16Max",   "",  new USv((long)ushort.MaxValue));
                AddLc("UInt32Min",   "",  new USv((long)uint.MinValue));
                AddLc("UInt32Max",   "",  new USv((long)uint.MaxValue));
                // The unsigned 64-bit limits stay ulong because ulong.MaxValue,
                // 18446744073709551615, exceeds long.MaxValue. Every narrower limit fits in long
                // and is widened, for example uint.MaxValue, 4294967295.
                AddLc("UInt64Min",   "",  new USv((ulong)ulong.MinValue));
                AddLc("UInt64Max",   "",  new USv((ulong)ulong.MaxValue));
                AddLc("UShortMin",   "",  new USv((long)ushort.MinValue));
                AddLc("UShortMax",   "",  new USv((long)ushort.MaxValue));
                AddLc("UIntMin",     "",  new USv((long)uint.MinValue));
                AddLc("UIntMax",     "",  new USv((long)uint.MaxValue));
                AddLc("ULongMin",    "",  new USv((ulong)ulong.MinValue));
                AddLc("ULongMax",    "",  new USv((ulong)ulong.MaxValue));
                AddLc("FloatMin",    "",  new USv(float.MinValue));
                AddLc("FloatMax",    "",  new USv(float.MaxValue));
                AddLc("DoubleMin",   "",  new USv(double.MinValue));
                AddLc("DoubleMax",   "",  new USv(double.MaxValue));
                // Epsilon here is the .NET meaning: the smallest positive subnormal value, not the
                // gap between 1 and the next representable number.
                AddLc("FloatEpsilon","",  new USv(float.Epsilon));
                AddLc("FloatNaN",    "",  new USv(float.NaN));
                AddLc("FloatNegInf", "",  new USv(float.NegativeInfinity));
                AddLc("FloatPosInf", "",  new USv(float.PositiveInfinity));
                AddLc("DoubleEpsilon","", new USv(double.Epsilon));
                AddLc("DoubleNaN",   "",  new USv(double.NaN));
                AddLc("DoubleNegInf","",  new USv(double.NegativeInfinity));
                AddLc("DoublePosInf","",  new USv(double.PositiveInfinity));

                AddLc("VSep",  "", new USv(Sputnik.LFileSystem.UIo.Path.VolumeSeparatorChar));
                AddLc("PSep",  "", new USv(Sputnik.LFileSystem.UIo.Path.PathSeparator));
                AddLc("S",     "", new USv(Sputnik.LFileSystem.UIo.Path.DirectorySeparatorChar));
                AddLc("DSep",  "", new USv(Sputnik.LFileSystem.UIo.Path.DirectorySeparatorChar));
                AddLc("DSepAlt","",new USv(Sputnik.LFileSystem.UIo.Path.AltDirectorySeparatorChar));
                // The invalid-character arrays are each joined into one string, so scripts can
                // test membership with string operations.
                AddLc("InvalidPathChars",     "", new USv(new string(Sputnik.LFileSystem.UIo.Path.GetInvalidPathChars()), true));
                AddLc("InvalidFileNameChars", "", new USv(new string(Sputnik.LFileSystem.UIo.Path.GetInvalidFileNameChars()), true));

                AddLc("Br",     "", new USv("<br />"));
                AddLc("CrLf",   "", new USv("\r\n"));
                AddLc("LfCr",   "", new USv("\n\r"));
                AddLc("Cr",     "", new USv('\r'));
                AddLc("Lf",     "", new USv('\n'));
                AddLc("Tab",    "", new USv('\t'));
                AddLc("Vt",     "", new USv('\v'));
                AddLc("Ff",     "", new USv('\f'));
                AddLc("NBSP",   "", new USv('\xA0'));
                AddLc("Space",  "", new USv(' '));
                // The currency symbol comes from the culture current when Init runs, so later
                // culture changes do not update this macro.
                AddLc("Currency",   "", new USv(CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol));

                // In these names a leading digit means a reciprocal: 1pi holds 1/π ≈ 0.3183, 2pi
                // holds 2/π ≈ 0.6366, 2sqrtpi holds 2/√π ≈ 1.1284 and 1sqrt2 holds 1/√2 ≈ 0.7071.
                // By contrast, pi2 and pi4 hold π/2 and π/4, and TwoPi holds 2π.
                AddLc("PI",    "",  new USv((double)3.14159265358979323846));
                // The f suffix makes 0.000001 a float literal first, so the stored double is the
                // float nearest to 0.000001, widened, rather than the double literal 0.000001.
                AddLc("ZeroTolerance", "", new USv((double)0.000001f));
                AddLc("E",     "",  new USv((double)2.71828182845904523536));
                AddLc("log2e", "",  new USv((double)1.44269504088896340736));
                AddLc("log10e","",  new USv((double)0.43429448190325176116));
                AddLc("ln2",   "",  new USv((double)0.69314718055994530942));
                AddLc("ln10",  "",  new USv((double)2.30258509299404568402));
                AddLc("pi2",   "",  new USv((double)1.57079632679489661923));
                AddLc("pi4",   "",  new USv((double)0.78539816339744830962));
                AddLc("1pi",   "",  new USv((double)0.31830988618379067154));
                AddLc("2pi",   "",  new USv((double)0.63661977236758134308));
                AddLc("sqrtpi","",  new USv((double)1.77245385090551602729));
                AddLc("2sqrtpi","", new USv((double)1.12837916709551257390));
                AddLc("sqrt2", "",  new USv((double)1.4142135623731));
                AddLc("sqrt3", "",  new USv((double)1.73205080756887729352));
                AddLc("1sqrt2","",  new USv((double)0.70710678118654752440));
                AddLc("lnpi",  "",  new USv((double)1.14472988584940017414));
                AddLc("Euler", "",  new USv((double)0.57721566490153286061));
                AddLc("TwoPi", "",  new USv((double)6.28318530717958647692));

                // From here, most registrations pass a method group, so the macro name is the
                // method's name lowercased, and Get passes the caller's stack to it at each
                // lookup.
                AddLc(BigIntMinusOne);
                AddLc(BigIntZero);
                AddLc(BigIntOne);

                // This form gives the name "_" explicitly. The two-argument string forms below
                // treat the string as a description and take the name from the method.
                AddLc("_", "Often used as a placeholder by functions to store or get a variable when none is provided to use", BlankSv);
                AddLc("Returns what OS is running can compare it to macros @OSWindows, @OSLinux and @OSMacOSX", Os);
                AddLc("Returns true if the exit() function has been called even if Sputnik wasnt allowed to exit", ExitCalled);
                AddLc("Returns true if the script is compiled", Compiled);
                AddLc("Returns the elements array that was compiled", Elements);
                AddLc("Returns if the elements array exists", HasElements);
                AddLc("Returns the unique Id of the currently running Sputnik instance", SpkId);
                // Args and ArgCount read the "@args" global, while Argv and Argc read the separate
                // "@argv" and "@argc" globals.
                AddLc(Args);
                AddLc(ArgCount);
                AddLc(Argv);
                AddLc(Argc);

                AddLc(Lang);
                AddLc(This);
                AddLc("Get the length in bytes of the 'Key' part of an encryption key.", EncKeyLen);
                AddLc("Get the length in bytes of the 'Iv' part of an encryption key.", EncIvLen);

                AddLc(Le);
                AddLc(Be);
                AddLc(IsLittlEendian);
                AddLc(IsBigEndian);
                
                // Most of the clock macros below read the clock on each lookup, so two separate
                // reads such as @Sec then @Min can fall on either side of a minute boundary. Time
                // and TimeUtc take a single reading instead.
                AddLc(TickCount);
                AddLc(Epoch);
                AddLc(EpochMil);
                AddLc(Ticks);
                AddLc(TicksUtc);
                AddLc(Time);
                AddLc(TimeUtc);

                AddLc(MSec);
                AddLc(Sec);
                AddLc(Min);
                AddLc(Hour);
                AddLc(Day);
                AddLc(WDay);
                AddLc(Mon);
                AddLc(Year);
                AddLc(YDays);
                AddLc(YDay);

                AddLc(MSecUtc);
                AddLc(SecUtc);
                AddLc(MinUtc);
                AddLc(HourUtc);
                AddLc(DayUtc);
                AddLc(WDayUtc);
                AddLc(MonUtc);
                AddLc(YearUtc);
                AddLc(YDaysUtc);
                AddLc(YDayUtc);

                // These read the caller's local scope, so each scope sees its own regex and case
                // results.
                AddLc("Stores the number of captures from the last regex match", Groups);
                AddLc("Stores all captures from the last regex match", Matches);
                AddLc("Stores if the current case was a true/false match", CaseState);
                AddLc(GSubCount);
                AddLc(Sep);
                AddLc(Begin);
                AddLc(End);
                AddLc(N);
                AddLc(NewLine);
                AddLc(Nl);
                AddLc(User);
                AddLc(Domain);
                AddLc(MachineName);
                AddLc(HasShutdownStarted);
                AddLc(CommandLine);
                AddLc(ProcessorCount);
                AddLc(SystemTickCount);
                AddLc(SystemPageSize);
                AddLc(IsUserInteractive);
                AddLc(IsAdmin);
                AddLc(FileCase);
                AddLc(CurDir);
                AddLc(ExeName);
                AddLc(ExePath);
                AddLc(SysDir);
                AddLc(WinDir);
                AddLc(ExeDir);
                AddLc(TempDir);
                AddLc(ScriptDir);
                AddLc(CommonFilesDir);

                // The Guid and UKey macros build a new value on every lookup; the Zero variants
                // build a new zero value each time.
                AddLc(Guid);
                AddLc(GuidZero);
                AddLc(GuidBin);
                AddLc(GuidZeroBin);

                AddLc(UKey);
                AddLc(UKeyZero);
                AddLc(UKeyBin);
                AddLc(UKeyZeroBin);

                // Every character-set macro builds a new string from its CSetDatas array on each
                // lookup.
                AddLc(AllValid);
                AddLc(Euro);
                AddLc(Digit);
                AddLc(Number);
                AddLc(Letter);
                AddLc(Printable);
                AddLc(PrintableExt);
                AddLc(LetterExt);
                AddLc(Whitespace);
                AddLc(Controls);
                AddLc(Ansimapped);
                AddLc(Ansiprintable);
                AddLc(Alphanumeric);
                AddLc(LatinExt);
                AddLc(Latinextadd);
                AddLc(Greek);
                AddLc(GreekExt);
                AddLc(Cyrillic);
                AddLc(Cyrillicsup);
                AddLc(Armenian);
                AddLc(Hebrew);
                AddLc(Arabic);
                AddLc(Syriac);
                AddLc(Thaana);
                AddLc(Devanagari);
                AddLc(Bengali);
                AddLc(Gurmukhi);
                AddLc(Gujarati);
                AddLc(Oriya);
                AddLc(Tamil);
                AddLc(Telugu);
                AddLc(Kannada);
                AddLc(Malayalam);
                AddLc(Sinhala);
                AddLc(Thai);
                AddLc(Lao);
                AddLc(Tibetan);
                AddLc(Myanmar);
                AddLc(Georgian);
                AddLc(Hanguljamo);
                AddLc(Ethiopic);
                AddLc(Cherokee);
                AddLc(Ogham);
                AddLc(Runic);
                AddLc(Tagalog);
                AddLc(Hanunoo);
                AddLc(Buhid);
                AddLc(Tagbanwa);
                AddLc(Khmer);
                AddLc(Mongolian);
                AddLc(Jappunct);
                AddLc(Japromkat);
                AddLc(Hiragana);
                AddLc(Katakana);
                AddLc(Bopomofo);
                AddLc(BopomofoExt);
                AddLc(Kanbun);
                AddLc(Kanji);
            }
        }

        /// <summary>
        /// Records the lowercased key and returns false the first time, then true on later calls.
        /// For example, "PtrSize" followed by "ptrsize" returns false, then true.
        /// </summary>
        public bool MacroDumpHasIt(string key)
        {
            string key2 = key.ToLower();
            if (_macroDumpHas.ContainsKey(key2)) { return true; }
            _macroDumpHas.Add(key2, true);
            return false;
        }

        /// <summary>
        /// Walks the hash part of the array from UEnumUtils.ToDictionary. Each key is wrapped in
        /// prefix and stuffix, lowercased, and stored as a fixed value through the three-argument
        /// Add, which replaces any macro already using that name. Dump lines keep the original
        /// casing.
        /// </summary>
        public void AddEnum(Type e, string prefix = "", string stuffix = "")
        {
            UAv members = UEnumUtils.ToDictionary(e);
            foreach (var kvp in members.GetHash())
            {
                string key = prefix + kvp.Key + stuffix;

                if (_dumpMacros && !MacroDumpHasIt(key))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + key + "\n");
                    // The per-enum file path is relative to the working directory, under an Enums
                    // folder, and named after the enum type. Each value is cast to string for the
                    // line.
                    Sputnik.LFileSystem.UIo.File.AppendAllText("./Enums/" + e.Name + ".txt", "@" + key + " // " + (string)kvp.Value + "\n");
                }

                string key2 = key.ToLower();
                Add(key2, "", kvp.Value);
            }
        }

        /// <summary>
        /// Core registration for functions; the name is stored exactly as given. Removing first
        /// keeps Dictionary.Add from throwing on a duplicate, so the newest registration wins.
        /// </summary>
        public void Add(string name, string description, Func<UStack, USv> func)
        {
            lock (_macrosLock)
            {
                if (_dumpMacros && !MacroDumpHasIt(name))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + name + "\n");
                }

                if (_macros.ContainsKey(name)) { _macros.Remove(name); }
                USpkInternalMacro m = new USpkInternalMacro(name, description, func);
                _macros.Add(name, m);
            }
        }

        /// <summary>
        /// The name is func.Method.Name. Passing the method group Ticks gives "Ticks", which stays
        /// mixed case because this overload does not lowercase, so GetLc("Ticks") would not find
        /// it.
        /// </summary>
        public void Add(string description, Func<UStack, USv> func)
        {
            lock (_macrosLock)
            {
                string name = func.Method.Name;

                if (_dumpMacros && !MacroDumpHasIt(name))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + name + "\n");
                }

                Add(name, description, func);
            }
        }

        /// <summary>
        /// Same as the overload above, with an empty description.
        /// </summary>
        public void Add(Func<UStack, USv> func)
        {
            lock (_macrosLock)
            {
                string name = func.Method.Name;

                if (_dumpMacros && !MacroDumpHasIt(name))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + name + "\n");
                }

                Add(name, "", func);
            }
        }


        /// <summary>
        /// Writes the dump entry under the original name, then registers under the lowercased name.
        /// The nested Add finds that name already recorded, since MacroDumpHasIt compares in
        /// lowercase, and writes nothing more.
        /// </summary>
        public void AddLc(string name, string description, Func<UStack, USv> func)
        {
            lock (_macrosLock)
            {
                if (_dumpMacros && !MacroDumpHasIt(name))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + name + "\n");
                }

                Add(name.ToLower(), description, func);
            }
        }

        /// <summary>
        /// Takes the name from the method and lowercases it, so AddLc(Is64BitProcess) registers
        /// "is64bitprocess".
        /// </summary>
        public void AddLc(string description, Func<UStack, USv> func)
        {
            lock (_macrosLock)
            {
                string name = func.Method.Name;

                if (_dumpMacros && !MacroDumpHasIt(name))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + name + "\n");
                }

                Add(name.ToLower(), description, func);
            }
        }

        /// <summary>
        /// Same as the overload above, with an empty description; this is the form Init uses most.
        /// </summary>
        public void AddLc(Func<UStack, USv> func)
        {
            lock (_macrosLock)
            {
                string name = func.Method.Name;

                if (_dumpMacros && !MacroDumpHasIt(name))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + name + "\n");
                }

                Add(name.ToLower(), "", func);
            }
        }

        /// <summary>
        /// Core registration for USpkCustomMacro entries, with the same replace-then-add rule as
        /// the function and value forms.
        /// </summary>
        public void Add(string name, string description, USpkCustomMacro custom)
        {
            lock (_macrosLock)
            {
                if (_macros.ContainsKey(name)) { _macros.Remove(name); }
                USpkInternalMacro m = new USpkInternalMacro(name, description, custom);

                if (_dumpMacros && !MacroDumpHasIt(name))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + name + "\n");
                }

                _macros.Add(name, m);
            }
        }

        /// <summary>
        /// The name comes from custom.Name and is kept with its casing.
        /// </summary>
        public void Add(string description, USpkCustomMacro custom)
        {
            lock (_macrosLock)
            {
                string name = custom.Name;

                if (_dumpMacros && !MacroDumpHasIt(name))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + name + "\n");
                }

                Add(name, description, custom);
            }
        }

        /// <summary>
        /// Uses custom.Name with an empty description, without lowercasing.
        /// </summary>
        public void Add(USpkCustomMacro custom)
        {
            lock (_macrosLock)
            {
                string name = custom.Name;

                if (_dumpMacros && !MacroDumpHasIt(name))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + name + "\n");
                }

                Add(name, "", custom);
            }
        }

        /// <summary>
        /// Lowercases the given name; the custom macro's own Name is not used.
        /// </summary>
        public void AddLc(string name, string description, USpkCustomMacro custom)
        {
            lock (_macrosLock)
            {
                if (_dumpMacros && !MacroDumpHasIt(name))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + name + "\n");
                }

                Add(name.ToLower(), description, custom);
            }
        }

        /// <summary>
        /// Lowercases custom.Name before registering.
        /// </summary>
        public void AddLc(string description, USpkCustomMacro custom)
        {
            lock (_macrosLock)
            {
                string name = custom.Name;

                if (_dumpMacros && !MacroDumpHasIt(name))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + name + "\n");
                }

                Add(name.ToLower(), description, custom);
            }
        }

        /// <summary>
        /// Lowercases custom.Name and registers it with an empty description.
        /// </summary>
        public void AddLc(USpkCustomMacro custom)
        {
            lock (_macrosLock)
            {
                string name = custom.Name;

                if (_dumpMacros && !MacroDumpHasIt(name))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + name + "\n");
                }

                Add(name.ToLower(), "", custom);
            }
        }

        /// <summary>
        /// Core registration for fixed values; the USv is stored in the entry and handed back
        /// through GetValue.
        /// </summary>
        public void Add(string name, string description, USv sv)
        {
            lock (_macrosLock)
            {
                if (_macros.ContainsKey(name)) { _macros.Remove(name); }
                USpkInternalMacro m = new USpkInternalMacro(name, description, sv);

                if (_dumpMacros && !MacroDumpHasIt(name))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + name + "\n");
                }

                _macros.Add(name, m);
            }
        }

        /// <summary>
        /// Registers the value under the name as given, with an empty description.
        /// </summary>
        public void Add(string name, USv sv)
        {
            lock (_macrosLock)
            {
                if (_dumpMacros && !MacroDumpHasIt(name))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + name + "\n");
                }

                Add(name, "", sv);
            }
        }

        /// <summary>
        /// Lowercases the name before the core Add. Init uses this for every constant registered by
        /// explicit name.
        /// </summary>
        public void AddLc(string name, string description, USv sv)
        {
            lock (_macrosLock)
            {
                if (_dumpMacros && !MacroDumpHasIt(name))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + name + "\n");
                }

                Add(name.ToLower(), description, sv);
            }
        }

        /// <summary>
        /// Lowercases the name and registers the value with an empty description.
        /// </summary>
        public void AddLc(string name, USv sv)
        {
            lock (_macrosLock)
            {
                if (_dumpMacros && !MacroDumpHasIt(name))
                {
                    Sputnik.LFileSystem.UIo.File.AppendAllText("!Macros.txt", "@" + name + "\n");
                }

                Add(name.ToLower(), "", sv);
            }
        }

        /// <summary>
        /// Removing a name that is not present does nothing and raises no error.
        /// </summary>
        public void Del(string name)
        {
            lock (_macrosLock)
            {
                if (!_macros.ContainsKey(name)) { return; }

                _macros.Remove(name);
            }
        }
        /// <summary>
        /// Only removes entries stored in lowercase, so names registered with mixed case through
        /// plain Add survive this call.
        /// </summary>
        public void DelLc(string name)
        {
            Del(name.ToLower());
        }

        /// <summary>
        /// The match is exact and case sensitive; use ExistsLc for names registered through AddLc.
        /// </summary>
        public bool Exists(string name)
        {
            lock (_macrosLock)
            {
                bool exists = _macros.ContainsKey(name);
                return exists;
            }
        }

        public bool ExistsLc(string name)
        {
            return Exists(name.ToLower());
        }

        /// <summary>
        /// A missing name returns a new empty USv rather than null, so an absent macro looks like
        /// one whose value is empty; use Exists or Find to tell them apart. The value is produced
        /// while the lock is held, so a slow macro function delays table calls from other threads
        /// until it returns.
        /// </summary>
        public USv Get(UStack stack, string name)
        {
            lock (_macrosLock)
            {
                if (!_macros.ContainsKey(name)) { return new USv(); }
                USpkInternalMacro m = _macros[name];
                return m.GetValue(stack);
            }
        }

        public USv GetLc(UStack stack, string name)
        {
            return Get(stack, name.ToLower());
        }

        /// <summary>
        /// Returns the entry itself without evaluating it, or null when the name is absent.
        /// </summary>
        public USpkInternalMacro Find(string name)
        {
            lock (_macrosLock)
            {
                if (!_macros.ContainsKey(name)) { return null; }
                USpkInternalMacro m = _macros[name];
                return m;
            }
        }

        public USpkInternalMacro FindLc(string name)
        {
            return Find(name.ToLower());   
        }

        /// <summary>
        /// Copies the entries into a new array under the lock, so the caller can iterate after the
        /// lock is released while others add or remove. The order follows the dictionary's
        /// enumeration order.
        /// </summary>
        public USpkInternalMacro[] All()
        {
            lock (_macrosLock)
            {
                Dictionary<string, USpkInternalMacro>.ValueCollection macros = _macros.Values;
                
                USpkInternalMacro[] allMacros = new USpkInternalMacro[macros.Count];
                
                int i = 0;
                foreach (USpkInternalMacro macro in macros)
                {
                    allMacros[i] = macro;
                    i++;
                }

                return allMacros;
            }
        }

        //---------------------------------------------
        //---------------------------------------------
        // Macro functions
        //

        public USv BlankSv(UStack stack)
        {
            // The first use in a scope creates "@_" in the caller's local scope, so later lookups
            // there refer to the same variable. The result is returned from GetSvLocal without
            // calling Clone, unlike ExitCalled and Args.
            if (!UVariableTable.LocalExists("@_", stack))
            {
                UVariableTable.SetSvLocalRef("@_", new USv(), stack);
            }

            return UVariableTable.GetSvLocal("@_", stack);
        }

        /// <summary>
        /// Reads stack.Spk.OsType on every lookup and returns it as a long; it replaces the fixed
        /// "os" value set earlier in Init.
        /// </summary>
        public USv Os(UStack stack)
        {
            return new USv((long)stack.Spk.OsType);
        }


        public USv ExitCalled(UStack stack)
        {
            USv ret = UVariableTable.GetSvGlobal("@exitcalled", stack);
            return ret.Clone();
        }

        public USv Compiled(UStack stack)
        {
            return new USv(stack.Spk.IsCompiled);
        }

        /// <summary>
        /// Only an Array value is passed through; any other type yields Undefined with a null
        /// payload.
        /// </summary>
        public USv Elements(UStack stack)
        {
            USv ret = UVariableTable.GetSvGlobal("@elements", stack);
            if (ret.Type == USvType.Array) { return ret; }
            return new USv(USvType.Undefined, null);
        }

        /// <summary>
        /// This tests only whether the global exists. It can be true while Elements returns
        /// Undefined, when the global holds something other than an array.
        /// </summary>
        public USv HasElements(UStack stack)
        {
            return new USv(UVariableTable.GlobalExists("@elements", stack));
        }

        /// <summary>
        /// The instance's UniqueId is returned as its string form.
        /// </summary>
        public USv SpkId(UStack stack)
        {
            return new USv(stack.Spk.UniqueId.ToString(), true);
        }

        public USv Args(UStack stack)
        {
            USv args = UVariableTable.GetSvGlobal("@args", stack);
            return args.Clone();
        }

        public USv ArgCount(UStack stack)
        {
            USv args = UVariableTable.GetSvGlobal("@args", stack);
            if (args.Type != USvType.Array) { return new USv(); }
            return new USv(args.GetArray().Count);
        }

        public USv Argv(UStack stack)
        {
            USv args = UVariableTable.GetSvGlobal("@argv", stack);
            return args.Clone();
        }

        public USv Argc(UStack stack)
        {
            USv args = UVariableTable.GetSvGlobal("@argc", stack);
            return args.Clone();
        }

        /// <summary>
        /// InstalledUICulture is the culture of the OS installation, not the thread's current UI
        /// culture. The result is a keyed array with Name, Display, English, the ISO and Windows
        /// codes, and LCID as a long.
        /// </summary>
        public USv Lang(UStack stack)
        {
            UAv lang = new UAv();
            CultureInfo c = CultureInfo.InstalledUICulture;
            lang.Set("Name",               new USv(c.Name));
            lang.Set("Display",            new USv(c.DisplayName));
            lang.Set("English",            new USv(c.EnglishName));
            lang.Set("TwoLetterISO",       new USv(c.TwoLetterISOLanguageName));
            lang.Set("ThreeLetterISO",     new USv(c.ThreeLetterISOLanguageName));
            lang.Set("ThreeLetterWindows", new USv(c.ThreeLetterWindowsLanguageName));
            lang.Set("LCID",               new USv((long)c.LCID));
            return new USv(lang);
        }

        public USv This(UStack stack)
        {
            USv self = UVariableTable.GetSvLocal("@this", stack);
            return self.Clone();
        }

        public USv EncKeyLen(UStack stack)
        {
            return new USv((long)UCryptoPass.KeyLen);
        }

        public USv EncIvLen(UStack stack)
        {
            return new USv((long)UCryptoPass.IvLen);
        }

        public USv Gui(UStack stack)
        {
            return new USv(stack.Spk.GuiMode);
        }

        /// <summary>
        /// When the engine is in GUI mode, the &amp;&amp; short-circuits and Console.IsConsole is
        /// never called.
        /// </summary>
        public USv Console(UStack stack)
        {
            return new USv(!stack.Spk.GuiMode && stack.Spk.Console.IsConsole());
        }

        /// <summary>
        /// Le and IsLittlEendian read the same UBitConverter property, and so do Be and
        /// IsBigEndian; they are alternative names.
        /// </summary>
        public USv Le(UStack stack)
        {
            return new USv(UBitConverter.IsLittleEndian);
        }

        public USv Be(UStack stack)
        {
            return new USv(UBitConverter.IsBigEndian);
        }

        public USv IsLittlEendian(UStack stack)
        {
            return new USv(UBitConverter.IsLittleEndian);
        }

        public USv IsBigEndian(UStack stack)
        {
            return new USv(UBitConverter.IsBigEndian);
        }

        public USv TickCount(UStack stack)
        {
            return new USv(UDateTime.TickCount());
        }

        public USv Epoch(UStack stack)
        {
            return new USv(UDateTime.Epoch());
        }

        public USv EpochMil(UStack stack)
        {
            return new USv(UDateTime.EpochMil());
        }

        /// <summary>
        /// UCalendarDate.ToTicks of the local time; TicksUtc does the same with the UTC time.
        /// </summary>
        public USv Ticks(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateNow();
            return new USv(c.ToTicks());
        }

        public USv TicksUtc(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateUtcNow();
            return new USv(c.ToTicks());
        }

        /// <summary>
        /// One clock reading fills all ten entries, so they agree with each other. By index: 0
        /// millisecond, 1 second, 2 minute, 3 hour, 4 day, 5 weekday, 6 month, 7 year, 8
        /// GetYearDays, 9 ticks.
        /// </summary>
        public USv Time(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateNow();

            USv ret = new USv();
            ret.SetValueArray();
            UAv timeInfo = ret.GetArray();

            timeInfo.Push(new USv((long)(c.Millisecond)));
            timeInfo.Push(new USv((long)(c.Second)));
            timeInfo.Push(new USv((long)(c.Minute)));
            timeInfo.Push(new USv((long)(c.Hour)));
            timeInfo.Push(new USv((long)(c.Day)));
            timeInfo.Push(new USv((long)c.WeekDay));
            timeInfo.Push(new USv((long)(c.Month)));
            timeInfo.Push(new USv((long)(c.Year)));
            timeInfo.Push(new USv((long)c.GetYearDays()));
            timeInfo.Push(new USv(c.ToTicks()));


            return ret;
        }

        /// <summary>
        /// Same layout as Time, built from a single UTC reading.
        /// </summary>
        public USv TimeUtc(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateUtcNow();

            USv ret = new USv();
            ret.SetValueArray();
            UAv timeInfo = ret.GetArray();

            timeInfo.Push(new USv((long)(c.Millisecond)));
            timeInfo.Push(new USv((long)(c.Second)));
            timeInfo.Push(new USv((long)(c.Minute)));
            timeInfo.Push(new USv((long)(c.Hour)));
            timeInfo.Push(new USv((long)(c.Day)));
            timeInfo.Push(new USv((long)c.WeekDay));
            timeInfo.Push(new USv((long)(c.Month)));
            timeInfo.Push(new USv((long)(c.Year)));
            timeInfo.Push(new USv((long)c.GetYearDays()));
            timeInfo.Push(new USv(c.ToTicks()));

            return ret;
        }

        /// <summary>
        /// Each single-field local macro makes its own call to GetCalendarDateNow.
        /// </summary>
        public USv MSec(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateNow();
            return new USv((long)c.Millisecond);
        }

        public USv Sec(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateNow();
            return new USv((long)c.Second);
        }

        public USv Min(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateNow();
            return new USv((long)c.Minute);
        }

        public USv Hour(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateNow();
            return new USv((long)c.Hour);
        }

        public USv Day(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateNow();
            return new USv((long)c.Day);
        }

        public USv WDay(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateNow();
            return new USv((long)c.WeekDay);
        }

        public USv Mon(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateNow();
            return new USv((long)c.Month);
        }

        public USv Year(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateNow();
            return new USv((long)c.Year);
        }

        public USv YDays(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateNow();
            return new USv((long)c.GetYearDays());
        }

        /// <summary>
        /// Unlike YDays, which returns GetYearDays, this takes DayOfYear from the DateTime form,
        /// which counts from 1 on January 1.
        /// </summary>
        public USv YDay(UStack stack)
        {
            return new USv((long)UCalendarDate.GetCalendarDateNow().ToDateTime().DayOfYear);
        }

        /// <summary>
        /// The UTC single-field macros mirror the local ones, each making its own call to
        /// GetCalendarDateUtcNow.
        /// </summary>
        public USv MSecUtc(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateUtcNow();
            return new USv((long)c.Millisecond);
        }

        public USv SecUtc(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateUtcNow();
            return new USv((long)c.Second);
        }

        public USv MinUtc(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateUtcNow();
            return new USv((long)c.Minute);
        }

        public USv HourUtc(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateUtcNow();
            return new USv((long)c.Hour);
        }

        public USv DayUtc(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateUtcNow();
            return new USv((long)c.Day);
        }

        public USv WDayUtc(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateUtcNow();
            return new USv((long)c.WeekDay);
        }

        public USv MonUtc(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateUtcNow();
            return new USv((long)c.Month);
        }

        public USv YearUtc(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateUtcNow();
            return new USv((long)c.Year);
        }

        public USv YDaysUtc(UStack stack)
        {
            UCalendarDate c = UCalendarDate.GetCalendarDateUtcNow();
            return new USv((long)c.GetYearDays());
        }
        
        /// <summary>
        /// The UTC counterpart of YDay, with DayOfYear counted from 1.
        /// </summary>
        public USv YDayUtc(UStack stack)
        {
            return new USv((long)UCalendarDate.GetCalendarDateUtcNow().ToDateTime().DayOfYear);
        }

        /// <summary>
        /// Groups and Matches return the local value without calling Clone, while CaseState and
        /// GSubCount return a Clone.
        /// </summary>
        public USv Groups(UStack stack)
        {
            return UVariableTable.GetSvLocal("@groups", stack);
        }

        public USv Matches(UStack stack)
        {
            return UVariableTable.GetSvLocal("@matches", stack);
        }

        public USv CaseState(UStack stack)
        {
            USv sv = UVariableTable.GetSvLocal("@casestate", stack);
            return sv.Clone();
        }

        public USv GSubCount(UStack stack)
        {
            USv sv = UVariableTable.GetSvLocal("@gsubcount", stack);
            return sv.Clone();
        }

        /// <summary>
        /// Sep, Begin and End expose static values from USprintf.
        /// </summary>
        public USv Sep(UStack stack)
        {
            return new USv(USprintf.Sep);
        }

        public USv Begin(UStack stack)
        {
            return new USv(USprintf.Begin);
        }

        public USv End(UStack stack)
        {
            return new USv(USprintf.End);
        }

        /// <summary>
        /// Under CGI this uses the engine's own NewLine; otherwise it uses the environment's.
        /// NewLine and Nl always use the environment's.
        /// </summary>
        public USv N(UStack stack)
        {
            return new USv(UCgi.IsCgi ? stack.Spk.NewLine : UEnvironment.GetNl());
        }

        public USv NewLine(UStack stack)
        {
            return new USv(UEnvironment.GetNl());
        }

        public USv Nl(UStack stack)
        {
            return new USv(UEnvironment.GetNl());
        }

        public USv User(UStack stack)
        {
            return new USv(UEnvironment.GetUserName());
        }

        public USv Domain(UStack stack)
        {
            return new USv(UEnvironment.GetUserDomainName());
        }

        public USv MachineName(UStack stack)
        {
            return new USv(UEnvironment.GetMachineName());
        }

        public USv HasShutdownStarted(UStack stack)
        {
            return new USv(UEnvironment.HasShutdownStarted());
        }

        public USv CommandLine(UStack stack)
        {
            return new USv(UEnvironment.CommandLine());
        }

        public USv ProcessorCount(UStack stack)
        {
            return new USv((long)UEnvironment.ProcessorCount());
        }

        public USv SystemTickCount(UStack stack)
        {
            return new USv((long)UEnvironment.SystemTickCount());
        }

        public USv SystemPageSize(UStack stack)
        {
            return new USv((long)UEnvironment.SystemPageSize());
        }

        public USv IsUserInteractive(UStack stack)
        {
            return new USv(UEnvironment.IsUserInteractive());
        }

        public USv IsAdmin(UStack stack)
        {
            return new USv(UEnvironment.IsAdmin());
        }

        public USv Is64BitProcess(UStack stack)
        {
            return new USv(UEnvironment.Is64BitProcess());
        }

        public USv Is64BitOperatingSystem(UStack stack)
        {
            return new USv(UEnvironment.Is64BitOperatingSystem());
        }

        /// <summary>
        /// Reports whether paths on the file system compare without regard to case.
        /// </summary>
        public USv FileCase(UStack stack)
        {
            return new USv(UIo.Path.IsCaseInsensitiveFileSystem());
        }

        /// <summary>
        /// The directory macros wrap the path in a UFileRef inside a UOv object rather than
        /// returning a plain string. Because they are read on each lookup, later changes to the
        /// current directory are reflected.
        /// </summary>
        public USv CurDir(UStack stack)
        {
            return new USv(new UOv(new UFileRef(UEnvironment.GetCurDir())));
        }

        /// <summary>
        /// Only the file-name part of the executable path is kept.
        /// </summary>
        public USv ExeName(UStack stack)
        {
            return new USv(new UOv(new UFileRef(UIo.Path.GetFileName(UEnvironment.GetExecutablePath()))));
        }

        public USv ExePath(UStack stack)
        {
            return new USv(new UOv(new UFileRef(UEnvironment.GetExecutablePath())));
        }

        public USv SysDir(UStack stack)
        {
            return new USv(new UOv(new UFileRef(UEnvironment.GetSysDir())));
        }

        public USv WinDir(UStack stack)
        {
            return new USv(new UOv(new UFileRef(UEnvironment.GetWinDir())));
        }

        public USv ExeDir(UStack stack)
        {
            return new USv(new UOv(new UFileRef(UEnvironment.GetExeDir())));
        }

        public USv TempDir(UStack stack)
        {
            return new USv(new UOv(new UFileRef(UEnvironment.GetTempDir())));
        }

        /// <summary>
        /// The script directory comes from the engine instance on the stack, not from the process
        /// environment.
        /// </summary>
        public USv ScriptDir(UStack stack)
        {
            return new USv(new UOv(new UFileRef(stack.Spk.ScriptDir)));
        }

        public USv CommonFilesDir(UStack stack)
        {
            return new USv(new UOv(new UFileRef(UEnvironment.GetCommonFilesDir())));
        }

        /// <summary>
        /// A new UGuid is created on each lookup, wrapped as an object.
        /// </summary>
        public USv Guid(UStack stack)
        {
            return new USv(new UOv(UGuid.New()));
        }

        public USv GuidZero(UStack stack)
        {
            return new USv(new UOv(UGuid.Zero()));
        }

        /// <summary>
        /// Returns the bytes of a new UGuid as a byte string instead of an object.
        /// </summary>
        public USv GuidBin(UStack stack)
        {
            return new USv(new UByteString(UGuid.New().ToBytes(), true));
        }

        public USv GuidZeroBin(UStack stack)
        {
            return new USv(new UByteString(UGuid.Zero().ToBytes(), true));
        }

        /// <summary>
        /// The type is written fully qualified because, inside this class, the simple name UKey
        /// binds to this method.
        /// </summary>
        public USv UKey(UStack stack)
        {
            return new USv(new UOv(Sputnik.LMath.UKey.New()));
        }

        public USv UKeyZero(UStack stack)
        {
            return new USv(new UOv(Sputnik.LMath.UKey.Zero()));
        }

        /// <summary>
        /// Returns the bytes of a new UKey as a byte string.
        /// </summary>
        public USv UKeyBin(UStack stack)
        {
            return new USv(new UByteString(Sputnik.LMath.UKey.New().ToBytes(), true));
        }

        public USv UKeyZeroBin(UStack stack)
        {
            return new USv(new UByteString(Sputnik.LMath.UKey.Zero().ToBytes(), true));
        }

        /// <summary>
        /// BigInteger.ToByteArray gives little-endian two's complement bytes: -1 is one 0xFF byte,
        /// 0 is one 0x00 byte and 1 is one 0x01 byte. Each lookup passes those bytes to
        /// NewClass("bigint"), creating a fresh instance.
        /// </summary>
        public USv BigIntMinusOne(UStack stack)
        {
            IUClass c = stack.Spk.NewClass("bigint", stack, new USpkComputableList(BigInteger.MinusOne.ToByteArray()), true);
            return new USv(new UOv(c));
        }

        public USv BigIntZero(UStack stack)
        {
            IUClass c = stack.Spk.NewClass("bigint", stack, new USpkComputableList(BigInteger.Zero.ToByteArray()), true);
            return new USv(new UOv(c));
        }

        public USv BigIntOne(UStack stack)
        {
            IUClass c = stack.Spk.NewClass("bigint", stack, new USpkComputableList(BigInteger.One.ToByteArray()), true);
            return new USv(new UOv(c));
        }

        /// <summary>
        /// new string copies the CSetDatas array into a fresh string on each lookup.
        /// </summary>
        public USv AllValid(UStack stack)
        {
            return new USv(new string(CSetDatas.AllValid), true);
        }

        public USv Euro(UStack stack)
        {
            return new USv(new string(CSetDatas.Euro), true);
        }

        /// <summary>
        /// Digit and Number both read CSetDatas.Numbers.
        /// </summary>
        public USv Digit(UStack stack)
        {
            return new USv(new string(CSetDatas.Numbers), true);
        }

        public USv Number(UStack stack)
        {
            return new USv(new string(CSetDatas.Numbers), true);
        }

        public USv Letter(UStack stack)
        {
            return new USv(new string(CSetDatas.Letters), true);
        }

        public USv Printable(UStack stack)
        {
            return new USv(new string(CSetDatas.Printable), true);
        }

        public USv PrintableExt(UStack stack)
        {
            return new USv(new string(CSetDatas.PrintableExt), true);
        }

        public USv LetterExt(UStack stack)
        {
            return new USv(new string(CSetDatas.LetterExt), true);
        }

        public USv Whitespace(UStack stack)
        {
            return new USv(new string(CSetDatas.Whitespace), true);
        }

        public USv Controls(UStack stack)
        {
            return new USv(new string(CSetDatas.Controls), true);
        }

        public USv Ansimapped(UStack stack)
        {
            return new USv(new string(CSetDatas.Ansimapped), true);
        }

        public USv Ansiprintable(UStack stack)
        {
            return new USv(new string(CSetDatas.Ansiprintable), true);
        }

        public USv Alphanumeric(UStack stack)
        {
            return new USv(new string(CSetDatas.Alphanumeric), true);
        }

        /// <summary>
        /// Like the other set macros, this copies CSetDatas.LatinExt into a fresh string on each
        /// lookup.
        /// </summary>
        public USv LatinExt(UStack stack)
        {
            return new USv(new string(CSetDatas.LatinExt), true);
        }

        public USv Latinextadd(UStack stack)
        {
            return new USv(new string(CSetDatas.Latinextadd), true);
        }

        public USv Greek(UStack stack)
        {
            return new USv(new string(CSetDatas.Greek), true);
        }

        public USv GreekExt(UStack stack)
        {
            return new USv(new string(CSetDatas.GreekExt), true);
        }

        public USv Cyrillic(UStack stack)
        {
            return new USv(new string(CSetDatas.Cyrillic), true);
        }

        public USv Cyrillicsup(UStack stack)
        {
            return new USv(new string(CSetDatas.Cyrillicsup), true);
        }

        public USv Armenian(UStack stack)
        {
            return new USv(new string(CSetDatas.Armenian), true);
        }

        public USv Hebrew(UStack stack)
        {
            return new USv(new string(CSetDatas.Hebrew), true);
        }

        public USv Arabic(UStack stack)
        {
            return new USv(new string(CSetDatas.Arabic), true);
        }

        public USv Syriac(UStack stack)
        {
            return new USv(new string(CSetDatas.Syriac), true);
        }

        public USv Thaana(UStack stack)
        {
            return new USv(new string(CSetDatas.Thaana), true);
        }

        public USv Devanagari(UStack stack)
        {
            return new USv(new string(CSetDatas.Devanagari), true);
        }

        public USv Bengali(UStack stack)
        {
            return new USv(new string(CSetDatas.Bengali), true);
        }

        public USv Gurmukhi(UStack stack)
        {
            return new USv(new string(CSetDatas.Gurmukhi), true);
        }

        public USv Gujarati(UStack stack)
        {
            return new USv(new string(CSetDatas.Gujarati), true);
        }

        public USv Oriya(UStack stack)
        {
            return new USv(new string(CSetDatas.Oriya), true);
        }

        public USv Tamil(UStack stack)
        {
            return new USv(new string(CSetDatas.Tamil), true);
        }

        public USv Telugu(UStack stack)
        {
            return new USv(new string(CSetDatas.Telugu), true);
        }

        public USv Kannada(UStack stack)
        {
            return new USv(new string(CSetDatas.Kannada), true);
        }

        public USv Malayalam(UStack stack)
        {
            return new USv(new string(CSetDatas.Malayalam), true);
        }

        public USv Sinhala(UStack stack)
        {
            return new USv(new string(CSetDatas.Sinhala), true);
        }

        public USv Thai(UStack stack)
        {
            return new USv(new string(CSetDatas.Thai), true);
        }

        public USv Lao(UStack stack)
        {
            return new USv(new string(CSetDatas.Lao), true);
        }

        public USv Tibetan(UStack stack)
        {
            return new USv(new string(CSetDatas.Tibetan), true);
        }

        public USv Myanmar(UStack stack)
        {
            return new USv(new string(CSetDatas.Myanmar), true);
        }

        public USv Georgian(UStack stack)
        {
            return new USv(new string(CSetDatas.Georgian), true);
        }

        public USv Hanguljamo(UStack stack)
        {
            return new USv(new string(CSetDatas.Hanguljamo), true);
        }

        public USv Ethiopic(UStack stack)
        {
            return new USv(new string(CSetDatas.Ethiopic), true);
        }

        public USv Cherokee(UStack stack)
        {
            return new USv(new string(CSetDatas.Cherokee), true);
        }

        public USv Ogham(UStack stack)
        {
            return new USv(new string(CSetDatas.Ogham), true);
        }

        public USv Runic(UStack stack)
        {
            return new USv(new string(CSetDatas.Runic), true);
        }

        public USv Tagalog(UStack stack)
        {
            return new USv(new string(CSetDatas.Tagalog), true);
        }

        public USv Hanunoo(UStack stack)
        {
            return new USv(new string(CSetDatas.Hanunoo), true);
        }

        public USv Buhid(UStack stack)
        {
            return new USv(new string(CSetDatas.Buhid), true);
        }

        public USv Tagbanwa(UStack stack)
        {
            return new USv(new string(CSetDatas.Tagbanwa), true);
        }

        public USv Khmer(UStack stack)
        {
            return new USv(new string(CSetDatas.Khmer), true);
        }

        public USv Mongolian(UStack stack)
        {
            return new USv(new string(CSetDatas.Mongolian), true);
        }

        public USv Jappunct(UStack stack)
        {
            return new USv(new string(CSetDatas.Jappunct), true);
        }

        public USv Japromkat(UStack stack)
        {
            return new USv(new string(CSetDatas.Japromkat), true);
        }

        public USv Hiragana(UStack stack)
        {
            return new USv(new string(CSetDatas.Hiragana), true);
        }

        public USv Katakana(UStack stack)
        {
            return new USv(new string(CSetDatas.Katakana), true);
        }

        public USv Bopomofo(UStack stack)
        {
            return new USv(new string(CSetDatas.Bopomofo), true);
        }

        public USv BopomofoExt(UStack stack)
        {
            return new USv(new string(CSetDatas.BopomofoExt), true);
        }

        public USv Kanbun(UStack stack)
        {
            return new USv(new string(CSetDatas.Kanbun), true);
        }

        /// <summary>
        /// The last set macro, registered as "kanji", copies CSetDatas.Kanji into a fresh string on
        /// each lookup.
        /// </summary>
        public USv Kanji(UStack stack)
        {
            return new USv(new string(CSetDatas.Kanji), true);
        }
    }
}
