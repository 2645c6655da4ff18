using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.CSharp;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.UParser.LSpk;

namespace Sputnik.LMarshal
{
    /// <summary>
    /// Makes script functions that call native library exports. For each import it writes C#
    /// source with a [DllImport] declaration and a small IUFunction class that converts the script
    /// arguments, calls the export and returns its result; Compile builds that source at run time
    /// with CodeDom, and Load registers the functions in USpk.DllImportFuncs (or, for a dllcall,
    /// only hands the function back through MyImport).
    /// An import is given as: library (e.g. "libc.so.6" or "user32.dll"), export name, script
    /// function name (the export name when empty), return type and parameter types (separated by
    /// commas, semicolons or spaces). Types: void, bool, byte, sbyte, char, wchar, short, ushort,
    /// word, int, uint, dword, long/ulong (C long of the platform), int64, uint64, qword, float,
    /// double, ptr (also handle, hwnd, lparam, lresult, intptr), uptr (also wparam, size_t,
    /// uintptr), str (text in the import's char set), astr and wstr. A DllStruct passed for a ptr
    /// parameter passes its address.
    /// Options (the "@key:value" entries of the array form): charset (ansi, unicode, auto),
    /// callingconvention or cc (cdecl, stdcall, winapi, thiscall, fastcall), setlasterror,
    /// synchronized and dontspawnstack.
    /// A generated library file (MakeDll, or the output file of the 5/6 argument form) can be
    /// loaded again later with the one-argument constructor.
    /// </summary>
    public class UDllImport : IUDisposable
    {
        private const string GeneratedNamespace = "SputnikDllImport";
        private const string BaseClassName = "UDllImportFunctionBase";
        private static int _classCounter;

        private readonly USpk _spk;
        private readonly string _library;
        private readonly string _entryPoint;
        private readonly string _functionName;
        private readonly string _returnType;
        private readonly string _paramTypes;
        private readonly string _outputFile;
        private readonly string _loadFile;
        private readonly Dictionary<string, string> _keys;
        private Assembly _assembly;
        private string _compiledFile;

        /// <summary>
        /// Loads a library generated earlier; only Load is meaningful.
        /// </summary>
        public UDllImport(USpk spk, string file)
        {
            _spk = spk;
            _loadFile = file;
            _library = "";
            _entryPoint = "";
            _functionName = "";
            _returnType = "";
            _paramTypes = "";
            _outputFile = "";
            _keys = new Dictionary<string, string>();
            Init();
        }

        /// <summary>
        /// Describes one import. outputFile, when not empty, is where Compile writes the library.
        /// keys holds the "@key:value" options (may be null).
        /// </summary>
        public UDllImport(USpk spk, string library, string entryPoint, string functionName, string returnType, string paramTypes, string outputFile, Dictionary<string, string> keys)
        {
            _spk = spk;
            _library = (library ?? "").Trim();
            _entryPoint = (entryPoint ?? "").Trim();
            _functionName = (functionName ?? "").Trim();
            _returnType = (returnType ?? "").Trim();
            _paramTypes = paramTypes ?? "";
            _outputFile = (outputFile ?? "").Trim();
            _keys = keys ?? new Dictionary<string, string>();
            Init();
        }

        private void Init()
        {
            IsDisposed = false;
            ErrorStr = "";
            SourceCode = "";
            MakeDll = "";
        }

        /// <summary>
        /// When set, Load does not register the function but only returns it through MyImport.
        /// </summary>
        public bool IsDllCall { get; set; }

        /// <summary>
        /// Leave the usings, namespace and shared base class out of CreateSource.
        /// </summary>
        public bool IgnoreHeader { get; set; }

        /// <summary>
        /// Leave the closing of the namespace out of CreateSource.
        /// </summary>
        public bool IgnoreFooter { get; set; }

        /// <summary>
        /// Library file that Compile writes instead of an in-memory assembly.
        /// </summary>
        public string MakeDll { get; set; }

        public string SourceCode { get; set; }

        /// <summary>
        /// Why the last step failed.
        /// </summary>
        public string ErrorStr { get; private set; }

        /// <summary>
        /// The function made by Load for this import's name (or the first one loaded).
        /// </summary>
        public IUFunction MyImport { get; private set; }

        public bool IsDisposed { get; set; }

        private string ScriptName
        {
            get { return (_functionName.Length > 0 ? _functionName : _entryPoint).ToLowerInvariant(); }
        }

        #region Source
        /// <summary>
        /// Writes SourceCode for this import: header (unless IgnoreHeader), the main part with the
        /// shared base class (unless IgnoreHeader), the import's class and the footer (unless
        /// IgnoreFooter). False with ErrorStr set when a name or type is not valid.
        /// </summary>
        public bool CreateSource(UStack stack)
        {
            ErrorStr = "";
            string body;
            if (!CreateBodySource(stack, out body))
                return false;

            var sb = new StringBuilder();
            if (!IgnoreHeader)
                sb.Append(CreateHeaderSource()).Append(CreateMainSource());
            sb.Append(body);
            if (!IgnoreFooter)
                sb.Append(CreateFooterSource());
            SourceCode = sb.ToString();
            return true;
        }

        public string CreateHeaderSource()
        {
            var sb = new StringBuilder();
            sb.AppendLine("// Generated by Sputnik's dllimport.");
            sb.AppendLine("using System;");
            sb.AppendLine("using System.Runtime.InteropServices;");
            sb.AppendLine("using Sputnik;");
            sb.AppendLine("using Sputnik.LEngine;");
            sb.AppendLine("using Sputnik.LEnums;");
            sb.AppendLine("using Sputnik.LInterfaces;");
            sb.AppendLine("using Sputnik.LMarshal;");
            sb.AppendLine("using Sputnik.UParser.LSpk;");
            sb.AppendLine();
            sb.AppendLine("namespace " + GeneratedNamespace);
            sb.AppendLine("{");
            return sb.ToString();
        }

        /// <summary>
        /// The base class every generated function derives from: the IUFunction members that do
        /// not depend on the import.
        /// </summary>
        public string CreateMainSource()
        {
            var sb = new StringBuilder();
            sb.AppendLine("    public abstract class " + BaseClassName + " : IUFunction");
            sb.AppendLine("    {");
            sb.AppendLine("        private readonly string _name;");
            sb.AppendLine("        private readonly string _args;");
            sb.AppendLine("        private readonly UFunctionFlags _flags;");
            sb.AppendLine();
            sb.AppendLine("        protected " + BaseClassName + "(string name, string args, UFunctionFlags flags)");
            sb.AppendLine("        {");
            sb.AppendLine("            _name = name;");
            sb.AppendLine("            _args = args;");
            sb.AppendLine("            _flags = flags;");
            sb.AppendLine("        }");
            sb.AppendLine();
            sb.AppendLine("        public string FunctionName { get { return _name; } }");
            sb.AppendLine("        public bool IsFunction { get { return true; } }");
            sb.AppendLine("        public USpkFunctionArgs FunctionArgs { get { return USpkFunctionArgs.Parse(_args); } }");
            sb.AppendLine("        public UFunctionFlags FunctionFlags { get { return _flags; } }");
            sb.AppendLine("        public bool IsFunctionDisposed { get; set; }");
            sb.AppendLine();
            sb.AppendLine("        public void FunctionDispose()");
            sb.AppendLine("        {");
            sb.AppendLine("            IsFunctionDisposed = true;");
            sb.AppendLine("        }");
            sb.AppendLine();
            sb.AppendLine("        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)");
            sb.AppendLine("        {");
            sb.AppendLine("            return new USv();");
            sb.AppendLine("        }");
            sb.AppendLine();
            sb.AppendLine("        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)");
            sb.AppendLine("        {");
            sb.AppendLine("            object[] values = UDllImport.GetArgs(this, args, paramStack, stack, ParamTypes);");
            sb.AppendLine("            if (values == null)");
            sb.AppendLine("                return;");
            sb.AppendLine("            object result;");
            sb.AppendLine("            try");
            sb.AppendLine("            {");
            sb.AppendLine("                result = Call(values);");
            sb.AppendLine("            }");
            sb.AppendLine("            catch (Exception e)");
            sb.AppendLine("            {");
            sb.AppendLine("                UDllImport.CallFailed(this, stack, e);");
            sb.AppendLine("                return;");
            sb.AppendLine("            }");
            sb.AppendLine("            UDllImport.SetReturn(stack, result);");
            sb.AppendLine("        }");
            sb.AppendLine();
            sb.AppendLine("        protected abstract Type[] ParamTypes { get; }");
            sb.AppendLine();
            sb.AppendLine("        protected abstract object Call(object[] values);");
            sb.AppendLine("    }");
            sb.AppendLine();
            return sb.ToString();
        }

        public string CreateFooterSource()
        {
            return "}" + Environment.NewLine;
        }

        private bool CreateBodySource(UStack stack, out string body)
        {
            body = null;
            if (_library.Length == 0)
            {
                ErrorStr = "no library given";
                return false;
            }
            if (_entryPoint.Length == 0)
            {
                ErrorStr = "no export name given";
                return false;
            }

            string name = ScriptName;
            if (!Regex.IsMatch(name, @"^[a-z_][a-z0-9_]*$"))
            {
                ErrorStr = "'" + name + "' is not a valid function name";
                return false;
            }
            if (!IsDllCall && stack != null && stack.Spk != null &&
                (stack.Spk.CoreFuncList.Find(name) != null || stack.Spk.UserFuncList.Find(name) != null))
            {
                ErrorStr = "a function named '" + name + "' already exists";
                return false;
            }

            NativeType ret;
            if (!NativeType.TryParse(_returnType.Length == 0 ? "void" : _returnType, true, out ret))
            {
                ErrorStr = "'" + _returnType + "' is not a known return type";
                return false;
            }

            var parameters = new List<NativeType>();
            foreach (var word in Regex.Split(_paramTypes.Trim(), @"[\s,;]+"))
            {
                if (word.Length == 0 || (parameters.Count == 0 && (word.Equals("void", StringComparison.OrdinalIgnoreCase) || word.Equals("none", StringComparison.OrdinalIgnoreCase))))
                    continue;
                NativeType p;
                if (!NativeType.TryParse(word, false, out p))
                {
                    ErrorStr = "'" + word + "' is not a known parameter type";
                    return false;
                }
                parameters.Add(p);
            }

            string charSet;
            string callingConvention;
            if (!ReadOptions(out charSet, out callingConvention))
                return false;

            string className = "Import" + Interlocked.Increment(ref _classCounter).ToString(CultureInfo.InvariantCulture) + "_" + name;
            var flags = new List<string>();
            if (_keys.ContainsKey("synchronized"))
                flags.Add("UFunctionFlags.Synchronized");
            if (_keys.ContainsKey("dontspawnstack"))
                flags.Add("UFunctionFlags.DontSpawnStack");

            var sb = new StringBuilder();
            sb.AppendLine("    public sealed class " + className + " : " + BaseClassName);
            sb.AppendLine("    {");
            sb.Append("        [DllImport(").Append(Literal(_library))
              .Append(", EntryPoint = ").Append(Literal(_entryPoint))
              .Append(", CharSet = CharSet.").Append(charSet)
              .Append(", CallingConvention = CallingConvention.").Append(callingConvention)
              .Append(", SetLastError = ").Append(_keys.ContainsKey("setlasterror") ? "true" : "false")
              .AppendLine(")]");
            if (ret.ReturnAttribute != null)
                sb.AppendLine("        [return: " + ret.ReturnAttribute + "]");
            sb.Append("        private static extern ").Append(ret.ExternType).Append(" Native(");
            for (int i = 0; i < parameters.Count; i++)
            {
                if (i > 0)
                    sb.Append(", ");
                if (parameters[i].ParamAttribute != null)
                    sb.Append('[').Append(parameters[i].ParamAttribute).Append("] ");
                sb.Append(parameters[i].CsType).Append(" p").Append(i);
            }
            sb.AppendLine(");");
            sb.AppendLine();

            sb.Append("        private static readonly Type[] Types = new Type[] { ");
            sb.Append(string.Join(", ", parameters.Select(p => "typeof(" + p.CsType + ")")));
            sb.AppendLine(" };");
            sb.AppendLine();

            string argNames = string.Join(",", Enumerable.Range(0, parameters.Count).Select(i => "p" + i));
            sb.Append("        public ").Append(className).Append("() : base(").Append(Literal(name)).Append(", ")
              .Append(Literal(argNames)).Append(", ").Append(flags.Count == 0 ? "UFunctionFlags.None" : string.Join(" | ", flags)).AppendLine(")");
            sb.AppendLine("        {");
            sb.AppendLine("        }");
            sb.AppendLine();
            sb.AppendLine("        protected override Type[] ParamTypes { get { return Types; } }");
            sb.AppendLine();
            sb.AppendLine("        protected override object Call(object[] values)");
            sb.AppendLine("        {");
            string call = "Native(" + string.Join(", ", Enumerable.Range(0, parameters.Count).Select(i => "(" + parameters[i].CsType + ")values[" + i + "]")) + ")";
            if (ret.CsType == "void")
            {
                sb.AppendLine("            " + call + ";");
                sb.AppendLine("            return null;");
            }
            else if (ret.StringReturn != null)
            {
                sb.AppendLine("            IntPtr text = " + call + ";");
                sb.AppendLine("            return text == IntPtr.Zero ? null : Marshal." + StringReader(ret.StringReturn, charSet) + "(text);");
            }
            else
            {
                sb.AppendLine("            return " + call + ";");
            }
            sb.AppendLine("        }");
            sb.AppendLine("    }");
            sb.AppendLine();
            body = sb.ToString();
            return true;
        }

        private static string StringReader(string kind, string charSet)
        {
            if (kind == "wstr" || (kind == "str" && charSet == "Unicode"))
                return "PtrToStringUni";
            if (kind == "str" && charSet == "Auto")
                return "PtrToStringAuto";
            return "PtrToStringAnsi";
        }

        private bool ReadOptions(out string charSet, out string callingConvention)
        {
            charSet = "Ansi";
            callingConvention = "Winapi";

            string value;
            if (_keys.TryGetValue("charset", out value) && value.Length > 0)
            {
                switch (value.Trim().ToLowerInvariant())
                {
                    case "ansi": charSet = "Ansi"; break;
                    case "unicode": case "wide": charSet = "Unicode"; break;
                    case "auto": charSet = "Auto"; break;
                    default:
                        ErrorStr = "'" + value + "' is not a char set (ansi, unicode or auto)";
                        return false;
                }
            }

            if ((_keys.TryGetValue("callingconvention", out value) || _keys.TryGetValue("cc", out value)) && value.Length > 0)
            {
                switch (value.Trim().ToLowerInvariant())
                {
                    case "cdecl": callingConvention = "Cdecl"; break;
                    case "stdcall": callingConvention = "StdCall"; break;
                    case "winapi": callingConvention = "Winapi"; break;
                    case "thiscall": callingConvention = "ThisCall"; break;
                    case "fastcall": callingConvention = "FastCall"; break;
                    default:
                        ErrorStr = "'" + value + "' is not a calling convention";
                        return false;
                }
            }
            return true;
        }

        private static string Literal(string text)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\0': sb.Append("\\0"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.Append('"').ToString();
        }

        /// <summary>
        /// How one script-visible type is declared in the generated source.
        /// </summary>
        private sealed class NativeType
        {
            public string CsType;
            public string ExternType;
            public string ParamAttribute;
            public string ReturnAttribute;
            public string StringReturn;

            public static bool TryParse(string word, bool isReturn, out NativeType type)
            {
                type = null;
                string w = word.Trim().ToLowerInvariant();
                string clong = UDllStructManager.UDllStructItemInfo.CLongSize == 8 ? "long" : "int";
                string culong = UDllStructManager.UDllStructItemInfo.CLongSize == 8 ? "ulong" : "uint";
                string cs;
                string attr = null;
                string stringKind = null;
                switch (w)
                {
                    case "void":
                        if (!isReturn)
                            return false;
                        cs = "void";
                        break;
                    case "bool": case "boolean": cs = "bool"; attr = "MarshalAs(UnmanagedType.I1)"; break;
                    case "byte": case "ubyte": case "uint8": case "uchar": cs = "byte"; break;
                    case "sbyte": case "int8": case "char": cs = "sbyte"; break;
                    case "wchar": case "wchar_t": cs = "char"; attr = "MarshalAs(UnmanagedType.U2)"; break;
                    case "short": case "int16": cs = "short"; break;
                    case "ushort": case "uint16": case "word": cs = "ushort"; break;
                    case "int": case "int32": cs = "int"; break;
                    case "uint": case "uint32": case "dword": cs = "uint"; break;
                    case "long": cs = clong; break;
                    case "ulong": cs = culong; break;
                    case "int64": case "longlong": case "llong": cs = "long"; break;
                    case "uint64": case "ulonglong": case "ullong": case "qword": cs = "ulong"; break;
                    case "float": cs = "float"; break;
                    case "double": cs = "double"; break;
                    case "ptr": case "intptr": case "handle": case "hwnd": case "lparam": case "lresult": case "int_ptr": case "long_ptr": case "ssize_t":
                        cs = "IntPtr";
                        break;
                    case "uptr": case "uintptr": case "uint_ptr": case "ulong_ptr": case "dword_ptr": case "wparam": case "size_t":
                        cs = "UIntPtr";
                        break;
                    case "str": case "string": stringKind = "str"; cs = "string"; break;
                    case "astr": case "lpstr": stringKind = "astr"; cs = "string"; attr = "MarshalAs(UnmanagedType.LPStr)"; break;
                    case "wstr": case "lpwstr": stringKind = "wstr"; cs = "string"; attr = "MarshalAs(UnmanagedType.LPWStr)"; break;
                    default:
                        return false;
                }

                type = new NativeType { CsType = cs, ExternType = cs };
                if (isReturn)
                {
                    if (stringKind != null)
                    {
                        // Returned text is read, never freed: most exports return text they own.
                        type.ExternType = "IntPtr";
                        type.StringReturn = stringKind;
                    }
                    else
                    {
                        type.ReturnAttribute = attr;
                    }
                }
                else
                {
                    type.ParamAttribute = attr;
                }
                return true;
            }
        }
        #endregion

        #region Compile and load
        /// <summary>
        /// Compiles SourceCode: into MakeDll (or the output file) when one is set, otherwise in
        /// memory. False with the compiler's messages in ErrorStr.
        /// </summary>
        public bool Compile()
        {
            ErrorStr = "";
            if (string.IsNullOrEmpty(SourceCode))
            {
                ErrorStr = "there is no source to compile";
                return false;
            }

            string output = !string.IsNullOrEmpty(MakeDll) ? MakeDll : _outputFile;
            try
            {
                using (var provider = new CSharpCodeProvider())
                {
                    var options = new CompilerParameters
                    {
                        GenerateExecutable = false,
                        GenerateInMemory = string.IsNullOrEmpty(output),
                        IncludeDebugInformation = false,
                        TreatWarningsAsErrors = false
                    };
                    if (!string.IsNullOrEmpty(output))
                    {
                        string full = Path.GetFullPath(output);
                        string dir = Path.GetDirectoryName(full);
                        if (!string.IsNullOrEmpty(dir))
                            Directory.CreateDirectory(dir);
                        options.OutputAssembly = full;
                    }
                    options.ReferencedAssemblies.Add("System.dll");
                    options.ReferencedAssemblies.Add(typeof(UDllImport).Assembly.Location);

                    CompilerResults results = provider.CompileAssemblyFromSource(options, SourceCode);
                    var errors = results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).ToList();
                    if (errors.Count > 0)
                    {
                        ErrorStr = string.Join("; ", errors.Select(e => "line " + e.Line + ": " + e.ErrorText));
                        return false;
                    }

                    // A library written to a file is only loaded by Load.
                    if (string.IsNullOrEmpty(output))
                        _assembly = results.CompiledAssembly;
                    else
                        _compiledFile = options.OutputAssembly;
                    return true;
                }
            }
            catch (Exception e)
            {
                ErrorStr = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Makes the functions of the compiled (or given) library and registers them in
        /// DllImportFuncs, replacing imports of the same name; a dllcall only sets MyImport.
        /// </summary>
        public bool Load()
        {
            ErrorStr = "";
            try
            {
                if (_assembly == null)
                {
                    string file = _compiledFile ?? _loadFile;
                    if (string.IsNullOrEmpty(file))
                    {
                        ErrorStr = "nothing has been compiled to load";
                        return false;
                    }
                    _assembly = Assembly.LoadFrom(Path.GetFullPath(file));
                }

                var functions = new List<IUFunction>();
                foreach (var type in _assembly.GetTypes())
                {
                    if (!type.IsClass || type.IsAbstract || !typeof(IUFunction).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                        continue;
                    functions.Add((IUFunction)Activator.CreateInstance(type));
                }

                if (functions.Count == 0)
                {
                    ErrorStr = "the library holds no functions";
                    return false;
                }

                string wanted = _loadFile == null ? ScriptName : null;
                MyImport = functions.FirstOrDefault(f => f.FunctionName == wanted) ?? functions[0];

                if (IsDllCall)
                    return true;

                foreach (var function in functions)
                {
                    if (_spk.DllImportFuncs.Exists(function.FunctionName))
                        _spk.DllImportFuncs.Remove(function.FunctionName);
                    _spk.DllImportFuncs.Add(function);
                }
                return true;
            }
            catch (ReflectionTypeLoadException e)
            {
                ErrorStr = string.Join("; ", e.LoaderExceptions.Where(x => x != null).Select(x => x.Message));
                return false;
            }
            catch (Exception e)
            {
                ErrorStr = e.Message;
                return false;
            }
        }

        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;
            _assembly = null;
            MyImport = null;
            SourceCode = "";
        }
        #endregion

        #region Called by the generated code
        /// <summary>
        /// Converts the script arguments to the parameter types of an import. Raises a script
        /// error and returns null when the count is wrong.
        /// </summary>
        public static object[] GetArgs(IUFunction function, USpkComputableList args, UStack paramStack, UStack stack, Type[] types)
        {
            if (args.Count != types.Length)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires " + types.Length + " params", function.FunctionName);
                stack.ResetRetVar();
                return null;
            }

            var values = new object[types.Length];
            for (int i = 0; i < types.Length; i++)
                values[i] = Convert(args[i].GetSv(paramStack), types[i]);
            return values;
        }

        private static object Convert(USv sv, Type type)
        {
            if (type == typeof(string))
                return sv == null || sv.Type == USvType.Null ? null : sv.ToString();
            if (type == typeof(IntPtr))
            {
                var dllStruct = sv.GetObject<UDllStructManager.UDllStruct>();
                return dllStruct != null ? dllStruct.StructPtr : sv.ToIntPtr();
            }
            if (type == typeof(UIntPtr))
            {
                var dllStruct = sv.GetObject<UDllStructManager.UDllStruct>();
                return dllStruct != null ? new UIntPtr(unchecked((ulong)dllStruct.StructPtr.ToInt64())) : sv.ToUIntPtr();
            }
            if (type == typeof(bool))
                return sv.ToBool();
            if (type == typeof(char))
            {
                if (sv.Type == USvType.String)
                {
                    string s = sv.ToString();
                    return s.Length > 0 ? s[0] : '\0';
                }
                return sv.Type == USvType.Char ? sv.ToChar() : unchecked((char)sv.ToInt64());
            }
            if (type == typeof(float))
                return sv.ToFloat();
            if (type == typeof(double))
                return sv.ToDouble();
            if (type == typeof(ulong))
                return sv.Type == USvType.UInt64 ? sv.ToUInt64() : unchecked((ulong)sv.ToInt64());

            long v = sv.Type == USvType.UInt64 ? unchecked((long)sv.ToUInt64()) : sv.ToInt64();
            if (type == typeof(byte)) return unchecked((byte)v);
            if (type == typeof(sbyte)) return unchecked((sbyte)v);
            if (type == typeof(short)) return unchecked((short)v);
            if (type == typeof(ushort)) return unchecked((ushort)v);
            if (type == typeof(int)) return unchecked((int)v);
            if (type == typeof(uint)) return unchecked((uint)v);
            return v;
        }

        /// <summary>
        /// Sets the script's return value from an import's result (nothing for void).
        /// </summary>
        public static void SetReturn(UStack stack, object value)
        {
            switch (value)
            {
                case null: stack.ResetRetVar(); break;
                case bool b: stack.SetRetVar(b); break;
                case byte b: stack.SetRetVar((long)b); break;
                case sbyte b: stack.SetRetVar((long)b); break;
                case short s: stack.SetRetVar((long)s); break;
                case ushort s: stack.SetRetVar((long)s); break;
                case int i: stack.SetRetVar((long)i); break;
                case uint i: stack.SetRetVar((long)i); break;
                case long l: stack.SetRetVar(l); break;
                case ulong l: stack.SetRetVar(l); break;
                case float f: stack.SetRetVar(f); break;
                case double d: stack.SetRetVar(d); break;
                case char c: stack.SetRetVar(c); break;
                case IntPtr p: stack.SetRetVar(p); break;
                case UIntPtr p: stack.SetRetVar(p); break;
                case string s: stack.SetRetVar(s); break;
                default: stack.SetRetVar(value); break;
            }
        }

        /// <summary>
        /// Reports an import that could not be called (library or export missing, or the call
        /// failed) as a script error.
        /// </summary>
        public static void CallFailed(IUFunction function, UStack stack, Exception e)
        {
            stack.ResetRetVar();
            string reason = e is DllNotFoundException ? "library not found"
                : e is EntryPointNotFoundException ? "export not found"
                : e.Message;
            stack.Handler.ThrowException(UError.Exception, "%s() dll call failed: %s", function.FunctionName, reason);
        }
        #endregion
    }
}
