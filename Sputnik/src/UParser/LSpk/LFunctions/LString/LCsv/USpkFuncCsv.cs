/*
 * Provides the script function csv. It parses its first argument as CSV text and returns the
 * nullable UAv array that UStringUtils.Csv builds from it. As in the other CSV functions, optional
 * positional arguments set the delimiter, text qualifier, escape and comment characters and a
 * numeric trimming mode. That mode is mapped onto the LumenWorks ValueTrimmingOptions.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LCsv;

/// <inheritdoc />
public class USpkFuncCsv : IUFunction
{
    /// <inheritdoc />
    public string FunctionName => "csv";

    /// <inheritdoc />
    public bool IsFunction => true;

    /// <inheritdoc />
    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    /// <inheritdoc />
    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    /// <inheritdoc />
    public bool IsFunctionDisposed { get; set; }

    /// <inheritdoc />
    public void FunctionDispose()
    {
        // Disposal only sets the flag, and later calls return immediately.
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;

    }

    /// <inheritdoc />
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {
        // Every index gets a new empty value as its default.
        USv res = new();
        return res;
    }

    /// <inheritdoc />
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        // One to six arguments are accepted. Any other count raises FunctionWrongParamCount and
        // then resets the return variable.
        if (args.Count != 1 && args.Count != 2 && args.Count != 3 && args.Count != 4 && args.Count != 5 && args.Count != 6)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, FunctionName + "() requires 1, 2, 3, 4, 5 or 6 params");
                stack.ResetRetVar();
            return;
        }

        // The input is taken with an explicit nullable string conversion, not with ToString. A
        // null or empty result resets the return value and stops without an error.
        string? s = (string?)args[0].GetSv(paramStack);
        if (string.IsNullOrEmpty(s))
        {
            stack.ResetRetVar();
            return;
        }

        // The defaults are a comma, a double quote, a backslash and a hash character. Supplied
        // options are converted with ToChar.
        char dc = args.Count > 1 ? args[1].GetSv(paramStack).ToChar() : ',';
        char tc = args.Count > 2 ? args[2].GetSv(paramStack).ToChar() : '"';
        char ec = args.Count > 3 ? args[3].GetSv(paramStack).ToChar() : '\\';
        char com = args.Count > 4 ? args[4].GetSv(paramStack).ToChar() : '#';
        int voi = args.Count > 5 ? args[5].GetSv(paramStack).ToInt32() : 0;
        // Only modes 0 to 3 go on to parsing. Any other value ends the call here, before any array
        // is built or stored.
        if (voi is < 0 or > 3)
            return;

        // The mode maps as follows: 0 is UnquotedOnly (the default), 1 is QuotedOnly, 2 is All and
        // 3 is None. The enum is fully qualified here because this file has no using directive for
        // the CSV library.
        LumenWorks.Framework.IO.Csv.ValueTrimmingOptions vo = voi switch
        {
            1 => LumenWorks.Framework.IO.Csv.ValueTrimmingOptions.QuotedOnly,
            2 => LumenWorks.Framework.IO.Csv.ValueTrimmingOptions.All,
            3 => LumenWorks.Framework.IO.Csv.ValueTrimmingOptions.None,
            _ => LumenWorks.Framework.IO.Csv.ValueTrimmingOptions.UnquotedOnly
        };

        // The possibly null array from Csv is stored as the return value without further checks.
        UAv? av = UStringUtils.Csv(s, dc, tc, ec, com, vo);
        stack.SetRetVar(av);
    }
}
