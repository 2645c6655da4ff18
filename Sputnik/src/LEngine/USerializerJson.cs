/*
 * Converts script values to JSON text and parses JSON text back into script values. Serialize
 * walks a value recursively and hands each kind to a Write helper. The helpers emit tokens through
 * a Newtonsoft JsonTextWriter into an internal StringBuilder, whose text ToString returns.
 * Unserialize reads the whole input into an SjTokenList first, then Read and its helpers consume
 * that list recursively to build arrays, stdclass objects or named class instances. Encode and
 * decode options persist across calls until they are replaced. Handling script classes needs the
 * UStack given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using Sputnik.UParser.LSpk;

namespace Sputnik.LEngine;

public class USerializerJson : IUDisposable
{
    /// <summary>
    /// Error codes for the last Unserialize call, exposed as plain ints through GetLastError; the
    /// shown code only ever sets None or Syntax.
    /// </summary>
    public enum JsonLastError
    {
        None = 0,
        Depth = 1,
        StateMismatch = 2,
        CtrlChar = 3,
        Syntax = 4,
    }

    /// <summary>
    /// Bit flags that SetEncodeOptions unpacks one to one into the EncodeOptions booleans, so
    /// several may be combined with |.
    /// </summary>
    [Flags]
    public enum JsonEncodeOptions
    {
        Default = 0,
        HexTag = 1,
        HexAmp = 2,
        HexApos = 4,
        HexQuot = 8,
        ForceObject = 16,
        NumericCheck = 32,
        Base64Binary = 64,
        ConstructorClass = 128,
        PrettyPrint = 256,
        UnescapedSlashes = 512,
        UnescapedUnicode = 1024,
        StringBoolean = 2048,
    }

    /// <summary>
    /// Bit flags unpacked by SetDecodeOptions; the assoc and depth settings are passed as separate
    /// arguments instead of flags.
    /// </summary>
    [Flags]
    public enum JsonDecodeOptions
    {
        Default = 0,
        BigintAsString = 1,
        ObjectAsArray = 2,
        CheckStringBoolean = 4,
    }

    /// <summary>
    /// One token read by JsonTextReader, keeping its kind and value so parsing can run over a
    /// prebuilt list rather than the live reader.
    /// </summary>
    public class SjToken(JsonToken type, object value)
    {
        public readonly JsonToken Type = type;
        public readonly object Value = value;
    }

    /// <summary>
    /// Forward-only cursor over the tokens of one Unserialize call; Position is public and always
    /// points at the next token to hand out.
    /// </summary>
    public class SjTokenList
    {
        private readonly List<SjToken> _myTokens;

        public int Position;

        public SjTokenList()
        {
            _myTokens = new List<SjToken>();
            Position = 0;
        }

        public void Add(SjToken token)
        {
            _myTokens.Add(token);
        }

        /// <summary>
        /// Returns the token at Position and advances; returns null once the list is exhausted or
        /// Position is out of range, which is how the Read helpers detect truncated input.
        /// </summary>
        public SjToken? Next()
        {
            if (_myTokens.Count == 0)
            {
                return null;
            }

            if (Position < 0 || Position >= _myTokens.Count)
            {
                return null;
            }

            var token = _myTokens[Position];
            Position++;

            return token;
        }
    }

    public class EncodeOptions
    {
        public bool HexTag { get; set; }

        public bool HexAmp { get; set; }

        public bool HexApos { get; set; }

        public bool HexQuot { get; set; }

        public bool ForceObject { get; set; }

        public bool NumericCheck { get; set; }

        public bool Base64Binary { get; set; }

        public bool ConstructorClass { get; set; }

        public bool PrettyPrint { get; set; }

        public bool UnescapedSlashes { get; set; }

        public bool UnescapedUnicode { get; set; }

        public bool StringBoolean { get; set; }
    }

    public class DecodeOptions
    {
        public bool BigIntAsString { get; set; }

        public bool Assoc { get; set; }

        public int Depth { get; set; } = 512;

        public bool ObjectAsArray { get; set; }

        public bool CheckStringBoolean { get; set; }
    }

    /// <summary>
    /// Reset to None at the start of each Unserialize and set to Syntax when parsing throws;
    /// Serialize never changes it.
    /// </summary>
    private JsonLastError _lastError;

    private readonly StringBuilder _sb;

    /// <summary>
    /// Public writer over _writer and _sb; every Serialize call appends to the same buffer, so
    /// separate values written in a row end up concatenated.
    /// </summary>
    public readonly JsonTextWriter J;

    private readonly StringWriter _writer;
    private EncodeOptions _encodeOptions;

    private DecodeOptions _decodeOptions;

    public readonly Encoding Encoding;

    /// <summary>
    /// Objects currently being serialized, outermost first; created lazily by PushObject and used
    /// to cut off self-references.
    /// </summary>
    public List<object> RecursionStack;

    /// <summary>
    /// Without a stack: enough for plain values and arrays (decode objects as arrays), but not
    /// for script classes, which need a stack to be built or to serialize themselves.
    /// </summary>
    public USerializerJson() : this(null)
    {
    }

    /// <summary>
    /// The JSON writer, the StringWriter and the StringBuilder are chained here, so J's output
    /// lands in _sb. A null stack is accepted, but WriteClass and the object and constructor paths
    /// of Read dereference Stack.
    /// </summary>
    public USerializerJson(UStack stack)
    {
        Stack = stack;
        _sb = new StringBuilder();
        _writer = new StringWriter(_sb);
        J = new JsonTextWriter(_writer);
        Encoding = Encoding.UTF8;
        _encodeOptions = new EncodeOptions();
        _decodeOptions = new DecodeOptions();
        _lastError = JsonLastError.None;
    }

    public UStack Stack { get; private set; }

    public bool IsDisposed { get; set; }

    /// <summary>
    /// Idempotent: the flag is set first, so a second call returns early and does not close the
    /// writer twice. After this, ToString returns an empty string and the public methods shown
    /// return without effect.
    /// </summary>
    public void Dispose()
    {
        if (IsDisposed)
        {
            return;
        }

        IsDisposed = true;
        J.Close();
        _writer.Dispose();
        _sb.Length = 0;
        _sb.Capacity = 0;
    }

    public override string ToString()
    {
        return IsDisposed ? "" : _sb.ToString();
    }

    public int GetLastError()
    {
        return (int)_lastError;
    }

    /// <summary>
    /// Replaces all encode options rather than merging, so a flag missing from this call is
    /// switched off.
    /// </summary>
    public void SetEncodeOptions(JsonEncodeOptions options)
    {
        if (IsDisposed)
        {
            return;
        }

        _encodeOptions = new EncodeOptions
        {
            ForceObject = options.HasFlag(JsonEncodeOptions.ForceObject),
            HexAmp = options.HasFlag(JsonEncodeOptions.HexAmp),
            HexApos = options.HasFlag(JsonEncodeOptions.HexApos),
            HexQuot = options.HasFlag(JsonEncodeOptions.HexQuot),
            HexTag = options.HasFlag(JsonEncodeOptions.HexTag),
            NumericCheck = options.HasFlag(JsonEncodeOptions.NumericCheck),
            Base64Binary = options.HasFlag(JsonEncodeOptions.Base64Binary),
            ConstructorClass = options.HasFlag(JsonEncodeOptions.ConstructorClass),
            PrettyPrint = options.HasFlag(JsonEncodeOptions.PrettyPrint),
            UnescapedSlashes = options.HasFlag(JsonEncodeOptions.UnescapedSlashes),
            UnescapedUnicode = options.HasFlag(JsonEncodeOptions.UnescapedUnicode),
            StringBoolean = options.HasFlag(JsonEncodeOptions.StringBoolean)
        };

        // PrettyPrint is the only option that touches the writer. A later call without it does not
        // switch J back to unindented output.
        if (_encodeOptions.PrettyPrint)
        {
            J.Formatting = Formatting.Indented;
        }
    }

    /// <summary>
    /// Like SetEncodeOptions, this replaces every decode option at once; depth defaults to 512 to
    /// match DecodeOptions.
    /// </summary>
    public void SetDecodeOptions(JsonDecodeOptions options, bool assoc = false, int depth = 512)
    {
        if (IsDisposed)
        {
            return;
        }

        _decodeOptions = new DecodeOptions
        {
            Assoc = assoc,
            Depth = depth,
            BigIntAsString = options.HasFlag(JsonDecodeOptions.BigintAsString),
            ObjectAsArray = options.HasFlag(JsonDecodeOptions.ObjectAsArray),
            CheckStringBoolean = options.HasFlag(JsonDecodeOptions.CheckStringBoolean)
        };
    }

    /// <summary>
    /// Allows the same instance, compared by reference, to be open at most twice. For an array
    /// containing itself: the first push sees count 0 and adds it, the nested one sees 1 and adds
    /// it, and the third sees 2 and fails, so the caller writes null there. Each successful push
    /// must be paired with PopObject.
    /// </summary>
    private bool PushObject(object obj)
    {
        if (IsDisposed)
        {
            return false;
        }

        if (RecursionStack == null)
        {
            RecursionStack = new List<object>(8);
        }
        else
        {
            var count = RecursionStack.Count(t => t == obj);
            if (count >= 2)
            {
                return false;
            }
        }

        RecursionStack.Add(obj);
        return true;
    }

    /// <summary>
    /// Drops the most recently pushed object; only valid after a PushObject that returned true.
    /// </summary>
    private void PopObject()
    {
        if (IsDisposed)
        {
            return;
        }

        RecursionStack.RemoveAt(RecursionStack.Count - 1);
    }

    /// <summary>
    /// Dispatches on the script value's type. Null input, Error values and anything unhandled
    /// become JSON null, so the writer always receives exactly one value per call and stays well
    /// formed inside arrays and objects.
    /// </summary>
    public void Serialize(USv graph)
    {
        if (IsDisposed)
        {
            return;
        }

        if (graph == null)
        {
            WriteNull();
            return;
        }

        switch (graph.Type)
        {
            case USvType.Error:
            case USvType.Null:
                WriteNull();
                break;
            case USvType.Char:
                WriteChar((char)graph);
                break;
            case USvType.Bool:
                WriteBoolean(graph.IsTrue());
                break;
            case USvType.Int64:
                WriteInt64((long)graph);
                break;
            case USvType.UInt64:
                WriteUInt64((ulong)graph);
                break;
            case USvType.Float:
                WriteFloat((float)graph);
                break;
            case USvType.Double:
                WriteDouble((double)graph);
                break;
            case USvType.IntPtr:
                WriteIntPtr((IntPtr)graph);
                break;
            case USvType.UIntPtr:
                WriteUIntPtr((UIntPtr)graph);
                break;
            case USvType.String:
                WriteString((string)graph);
                break;
            case USvType.Binary:
                WriteBinary(graph.ToBinary());
                break;
            // Arrays and classes are wrapped in PushObject/PopObject so that recursion through
            // WriteArray or WriteClass back into Serialize is bounded.
            case USvType.Array:
            {
                var value = graph.GetArray();
                if (PushObject(graph))
                {
                    WriteArray(value);
                    PopObject();
                }
                else
                {
                    WriteNull();
                }

                break;
            }
            case USvType.Object:
            {
                // Only objects that report themselves as classes are serialized; other wrapped
                // .NET objects go to WriteUnsupported, which writes null.
                var obj = graph.GetObject<IUClass>();
                if (obj != null && obj.IsClass())
                {
                    if (PushObject(obj))
                    {
                        WriteClass(obj);
                        PopObject();
                    }
                    else
                    {
                        WriteNull();
                    }
                }
                else
                {
                    WriteUnsupported(graph.GetObject().GetType().Name);
                }

                break;
            }
            default:
                WriteUnsupported(USv.SvTypeToString((byte)graph.Type));
                break;
        }
    }

    private static bool CharIsPrintable(char c)
    {
        return c <= 127 && !char.IsControl(c) && (c < '\t' || c > '\r');
    }

    internal class Tokens
    {
        internal const char Quote = '"';

        internal const char Escape = '\\';

        internal const string EscapedNewLine = "\\n";

        internal const string EscapedCr = "\\r";

        internal const string EscapedTab = "\\t";

        internal const string EscapedBackspace = "\\b";

        internal const string EscapedQuote = "\\\"";

        internal const string EscapedReverseSolidus = "\\\\";

        internal const string EscapedSolidus = "\\/";

        internal const string EscapedFormFeed = "\\f";

        internal const string EscapedUnicodeChar = "\\u";

        internal const string NullLiteral = "null";

        internal const string TrueLiteral = "true";

        internal const string FalseLiteral = "false";
    }

    /// <summary>
    /// Decides where a run of plain text must stop. '/' and '"' always end a run even when
    /// UnescapedSlashes is set or HexQuot is clear, because EncodeStringIncremental still handles
    /// them one character at a time.
    /// </summary>
    private bool CharShouldBeEncoded(char c)
    {
        return c switch
        {
            '"' or '/' or '\\' or '\b' or '\t' or '\n' or '\f' or '\r' => true,
            '\'' => _encodeOptions.HexApos,
            '<' => _encodeOptions.HexTag,
            '>' => _encodeOptions.HexTag,
            '&' => _encodeOptions.HexAmp,
            _ => !CharIsPrintable(c),
        };
    }

    /// <summary>
    /// Returns the encoded form of the text starting at index i and leaves i on the last character
    /// it consumed, so the caller's loop increment moves past it. For "ab/c": 'a' is printable, the
    /// run scan stops at '/', so "ab" is returned with i=1. The caller then moves to 2, and '/'
    /// becomes "\/".
    /// </summary>
    private string EncodeStringIncremental(string value, ref int i)
    {
        switch (value[i])
        {
            case '\n':
                return "\\n";
            case '\r':
                return "\\r";
            case '\t':
                return "\\t";
            case '/':
                return _encodeOptions.UnescapedSlashes ? "/" : "\\/";
            case '\\':
                return "\\\\";
            case '\b':
                return "\\b";
            case '\f':
                return "\\f";
            case '"':
                return _encodeOptions.HexQuot ? "\\u0022" : "\\\"";
            case '\'':
                return _encodeOptions.HexApos ? "\\u0027" : "'";
            case '<':
                return _encodeOptions.HexTag ? "\\u003C" : "<";
            case '>':
                return _encodeOptions.HexTag ? "\\u003E" : ">";
            case '&':
                return _encodeOptions.HexAmp ? "\\u0026" : "&";
        }

        if (CharIsPrintable(value[i]))
        {
            var start = i++;
            while (i < value.Length && !CharShouldBeEncoded(value[i]))
            {
                i++;
            }

            var length = i - start;
            // Steps back one so the caller's i++ lands on the first character not yet emitted.
            i--;
            return value.Substring(start, length);
        }

        if (_encodeOptions.UnescapedUnicode)
        {
            return value[i].ToString(CultureInfo.InvariantCulture);
        }

        return "\\u" + ((int)value[i]).ToString("X4");
    }

    private void WriteUnsupported(string typeName)
    {
        WriteNull();
    }

    private void WriteNull()
    {
        J.WriteNull();
    }

    private void WriteChar(char value)
    {
        J.WriteValue(value);
    }

    /// <summary>
    /// StringBoolean writes the words as JSON strings, and CheckStringBoolean on decode turns them
    /// back into booleans.
    /// </summary>
    private void WriteBoolean(bool value)
    {
        if (_encodeOptions.StringBoolean)
        {
            J.WriteValue(value ? "true" : "false");
        }
        else
        {
            J.WriteValue(value);
        }
    }

    private void WriteInt64(long value)
    {
        J.WriteValue(value);
    }

    private void WriteUInt64(ulong value)
    {
        J.WriteValue(value);
    }

    private void WriteFloat(float value)
    {
        J.WriteValue(value);
    }

    private void WriteDouble(double value)
    {
        J.WriteValue(value);
    }

    /// <summary>
    /// Pointer-sized values are widened to 64 bits and written as plain JSON numbers.
    /// </summary>
    private void WriteIntPtr(IntPtr value)
    {
        WriteInt64(value.ToInt64());
    }

    private void WriteUIntPtr(UIntPtr value)
    {
        WriteUInt64(value.ToUInt64());
    }

    /// <summary>
    /// With NumericCheck, a string that StringToNumber recognizes as a number is written through
    /// the numeric branch below using its parsed value in invariant form, and escaping is skipped.
    /// </summary>
    private void WriteString(string value)
    {
        if (_encodeOptions.NumericCheck)
        {
            var numberInfo = UStringUtils.StringToNumber(value, out var inumber, out var rnumber, out var dnumber);
            if ((numberInfo & UStringUtils.NumberInfo.IsNumber) != 0)
            {
                if ((numberInfo & UStringUtils.NumberInfo.Integer) != 0)
                {
                    J.WriteString(inumber.ToString(CultureInfo.InvariantCulture), false);
                }

                if ((numberInfo & UStringUtils.NumberInfo.LongInteger) != 0)
                {
                    J.WriteString(rnumber.ToString(CultureInfo.InvariantCulture), false);
                }

                if ((numberInfo & UStringUtils.NumberInfo.Double) != 0)
                {
                    J.WriteString(dnumber.ToString(CultureInfo.InvariantCulture), false);
                }

                return;
            }
        }

        // Builds the escaped text chunk by chunk; EncodeStringIncremental may consume several
        // characters per call by moving i forward.
        var sb = new StringBuilder(value.Length + 2);
        for (var i = 0; i < value.Length; i++)
        {
            sb.Append(EncodeStringIncremental(value, ref i));
        }

        J.WriteString(sb.ToString(), true);
    }

    /// <summary>
    /// Binary data becomes a string either way: Base64 when that option is set, otherwise UTF-8
    /// decoding. The result goes through WriteString, so NumericCheck and escaping still apply to
    /// it.
    /// </summary>
    private void WriteBinary(UByteString value)
    {
        var forceObject = _encodeOptions.Base64Binary;
        if (forceObject)
        {
            var base64 = Convert.ToBase64String(value.Data);
            WriteString(base64);
        }
        else
        {
            var asString = Encoding.UTF8.GetString(value.Data, 0, value.Data.Length);
            WriteString(asString);
        }
    }

    /// <summary>
    /// Only list-shaped arrays become JSON arrays, and their keys are dropped; any other key
    /// layout, or ForceObject, yields an object keyed by the array's keys.
    /// </summary>
    private void WriteArray(UAv value)
    {
        if (_encodeOptions.ForceObject || !value.IsList)
        {
            WriteJsonObject(JsonObjectProperties(value));
        }
        else
        {
            WriteJsonArray(value.GetHash());
        }
    }

    /// <summary>
    /// Classes inheriting jsonserializable choose their own output: jsonserialize runs, and its
    /// return value is serialized in place of the object. The object stays on RecursionStack
    /// meanwhile, so returning itself is still cut off. A missing jsonserialize method yields null.
    /// </summary>
    private void WriteClass(IUClass? cls)
    {
        if (cls.HasInheritedClass("jsonserializable"))
        {
            var f = cls.GetFunction("jsonserialize");
            if (f == null)
            {
                WriteNull();
                return;
            }

            // The return slot is cleared before the call so a stale value is not serialized, and
            // cleared again afterwards so this value does not linger on the caller's stack.
            Stack.ResetRetVar();
            // The object's own stack supplies @this, so JsonSerialize sees the object's variables.
            Stack.Spk.CallFunction(f, cls.GetStack(), Stack);
            Serialize(Stack.GetRetVar());
            Stack.ResetRetVar();
            return;
        }

        // Without jsonserializable, the class's locals are copied into a temporary array, skipping
        // @this. @this refers back to the object itself, and Read restores it on decode.
        var locals = cls.GetLocals();

        var ovars = new UAv();
        foreach (var val in locals.GetHash())
        {
            if (val.Key == "@this")
            {
                continue;
            }

            ovars.Set(val.Key, val.Value);
        }

        bool forceObject;
        // ConstructorClass writes the JSON constructor form with the class name. Read's
        // StartConstructor case rebuilds an instance of that class from it and then calls
        // __wakeup.
        if (forceObject = _encodeOptions.ConstructorClass)
        {
            J.WriteStartConstructor(cls.GetClassName());
            WriteArray(ovars);
            J.WriteEndConstructor();
        }
        else
        {
            WriteJsonObject(ovars.GetHash());
        }

        // The temporary array is emptied through ClearNoDispose before Dispose, so disposal runs
        // on an empty array rather than on the entries taken from the locals.
        ovars.ClearNoDispose();
        ovars.Dispose();
    }

    /// <summary>
    /// Writes each key as a property name followed by its value; values recurse through Serialize,
    /// so nested arrays and classes pass through PushObject again.
    /// </summary>
    private void WriteJsonObject(IEnumerable<KeyValuePair<string, USv>> items)
    {
        J.WriteStartObject();
        foreach (var item in items)
        {
            J.WritePropertyName(item.Key);
            Serialize(item.Value);
        }

        J.WriteEndObject();
    }

    private void WriteJsonArray(IEnumerable<KeyValuePair<string, USv>> items)
    {
        J.WriteStartArray();
        foreach (var item in items)
        {
            Serialize(item.Value);
        }

        J.WriteEndArray();
    }

    /// <summary>
    /// Re-yields the array's key/value pairs lazily, so WriteJsonObject enumerates the live array
    /// while writing.
    /// </summary>
    private static IEnumerable<KeyValuePair<string, USv>> JsonObjectProperties(UAv value)
    {
        foreach (var item in value.GetHash())
        {
            yield return new KeyValuePair<string, USv>(item.Key, item.Value);
        }
    }

    /// <summary>
    /// Parsing happens in two phases: the whole input is tokenized first, then the tokens are
    /// turned into values. Any exception from either phase is reported as Syntax and returns an
    /// empty USv. Empty input produces no tokens, Read then fails on the null token, and that too
    /// ends as Syntax.
    /// </summary>
    public USv Unserialize(string serialized)
    {
        if (IsDisposed)
        {
            return new USv();
        }

        try
        {
            _lastError = JsonLastError.None;
            // DateParseHandling.None keeps date-like strings as strings instead of letting the
            // reader turn them into DateTime values.
            using var stream = new JsonTextReader(new StringReader(serialized)) { DateParseHandling = DateParseHandling.None };
            var tList = new SjTokenList();
            while (stream.Read())
            {
                tList.Add(new SjToken(stream.TokenType, stream.Value));
            }

            return Read(tList);
        }
        catch (Exception)
        {
            _lastError = JsonLastError.Syntax;
        }

        return new USv();
    }

    /// <summary>
    /// Recursive descent over the token list. Callers that have already taken a token from the list
    /// pass it in; otherwise the next one is fetched. Container cases leave the list positioned
    /// just past their closing token.
    /// </summary>
    private USv Read(SjTokenList tList, SjToken? currentToken = null)
    {
        currentToken ??= tList.Next();

        switch (currentToken.Type)
        {
            case JsonToken.StartArray:
                return new USv(ReadArray(tList));
            case JsonToken.StartObject:
                // By default an object becomes a new stdclass instance, which needs Stack.
                // ObjectAsArray returns a keyed array instead and works without a stack.
                if (!_decodeOptions.ObjectAsArray)
                {
                    var clsD = Stack.Spk.NewClass("stdclass", Stack);
                    if (clsD == null)
                    {
                        return new USv();
                    }

                    var thisClsd = new USv(new UOv(clsD));
                    var props = ReadObject(tList);
                    // @this is set after the properties are read, so an incoming "@this" key is
                    // overwritten. This mirrors WriteClass skipping @this on output.
                    props.Set("@this", thisClsd);
                    clsD.SetLocals(props);
                    return thisClsd;
                }

                var av = new USv();
                av.SetValueArray(ReadObject(tList));
                return av;
            case JsonToken.StartConstructor:
            {
                var cls = ReadConstructor(tList, currentToken.Value.ToString());
                if (cls == null)
                {
                    return new USv();
                }

                var ust = cls.GetStack();

                // The rebuilt instance gets its @this first, so __wakeup, if the class has one,
                // can use it. __wakeup runs on the object's own stack, and any exception it raises
                // is moved to the caller's Stack.
                var thisCls = new USv(new UOv(cls));
                cls.GetLocals().Set("@this", thisCls);
                var f = cls.GetFunction("__wakeup");
                if (f == null)
                {
                    return thisCls;
                }

                ust.ResetRetVar();
                Stack.Spk.CallFunction(f, ust, ust);
                if (ust.Handler.ExceptionTriggered)
                {
                    Stack.TakeException(ust);
                }

                return thisCls;
            }
            case JsonToken.Boolean:
                return new USv((bool)currentToken.Value);
            case JsonToken.Float:
            case JsonToken.Integer:
            {
                // Numbers are turned back into invariant text and reparsed with the runtime's own
                // rules, so integer and floating tokens are classified the same way as script
                // strings.
                var str = Convert.ToString(currentToken.Value, CultureInfo.InvariantCulture);
                var n = UStringUtils.StringToNumber(str, out var inttype, out var longtype, out var doubletype) &
                        UStringUtils.NumberInfo.TypeMask;
                switch (n)
                {
                    case UStringUtils.NumberInfo.Double:
                        // An Integer token that StringToNumber classifies as Double is kept as its
                        // digit string when BigIntAsString is set; otherwise it becomes a double.
                        if (_decodeOptions.BigIntAsString && currentToken.Type == JsonToken.Integer)
                        {
                            return new USv(str);
                        }

                        return new USv(doubletype);
                    case UStringUtils.NumberInfo.Integer:
                        return new USv((long)inttype);
                    case UStringUtils.NumberInfo.LongInteger:
                        return new USv(longtype);
                    default:
                        return new USv(str, true);
                }
            }
            case JsonToken.String:
            {
                var str = currentToken.Value.ToString();
                // Only 4- or 5-character strings can be "true" or "false", so other lengths skip
                // the lowercase comparison. "TRUE" becomes true, while "yes" stays a string.
                if (!_decodeOptions.CheckStringBoolean || (str.Length != 4 && str.Length != 5))
                {
                    return new USv(str, true);
                }

                switch (str.ToLower())
                {
                    case "true":
                        return new USv(true);
                    case "false":
                        return new USv(false);
                    default:
                        return new USv(str, true);
                }
            }
            default:
                return new USv();
        }
    }

    /// <summary>
    /// Reads elements until EndArray; if tokens run out first, the elements read so far are
    /// returned. Each element's first token is passed to Read so that no token is skipped.
    /// </summary>
    private UAv ReadArray(SjTokenList tList)
    {
        var ret = new UAv();

        while (tList.Next() is { } token)
        {
            switch (token.Type)
            {
                case JsonToken.EndArray:
                    return ret;
                default:
                    ret.Push(Read(tList, token));
                    break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Expects PropertyName tokens, each followed by its value token; tokens of any other kind at
    /// this level are ignored. A repeated key is passed to Set again with the later value.
    /// </summary>
    private UAv ReadObject(SjTokenList tList)
    {
        var ret = new UAv();

        while (tList.Next() is { } token)
        {
            switch (token.Type)
            {
                case JsonToken.PropertyName:
                    var next = tList.Next();
                    ret.Set((string)token.Value, Read(tList, next));

                    break;
                case JsonToken.EndObject:
                    return ret;
            }
        }

        return ret;
    }

    /// <summary>
    /// Falls back to incompleteclass when the named class is not registered, and returns null when
    /// neither exists or the name is empty.
    /// </summary>
    private IUClass? ReadConstructor(SjTokenList tList, string className)
    {
        if (string.IsNullOrEmpty(className))
        {
            return null;
        }

        var classToCheck = Stack.Spk.ClassList.KeyExists(className) ? className :
            Stack.Spk.ClassList.KeyExists("incompleteclass") ? "incompleteclass" : "";

        if (string.IsNullOrEmpty(classToCheck))
        {
            return null;
        }

        var isStarted = false;

        IUClass? cls = null;

        while (tList.Next() is { } token)
        {
            switch (token.Type)
            {
                // Each object inside the constructor creates a fresh instance whose locals are the
                // object's properties; with more than one, the last one is returned.
                case JsonToken.StartObject:
                {
                    isStarted = true;
                    cls = Stack.Spk.NewClass(classToCheck, Stack);
                    var prop = ReadObject(tList);
                    cls.SetLocals(prop);
                    break;
                }
                // A constructor that closes before any object was read yields null, as does input
                // that ends before EndConstructor.
                case JsonToken.EndConstructor:
                    if (!isStarted)
                    {
                        return null;
                    }

                    return cls;
            }
        }

        return null;
    }
}
