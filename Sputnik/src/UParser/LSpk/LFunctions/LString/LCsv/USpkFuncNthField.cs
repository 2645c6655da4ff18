/*
 * Provides the script function nthfield. It parses its first argument as CSV text and returns, as
 * a string, what UStringUtils.NthField gives for the index in the second argument. The same
 * optional delimiter, qualifier, escape, comment and trimming-mode arguments as countfields
 * follow, each shifted one position later. Empty text or an invalid mode gives a reset return
 * value without an error.
 */
using LumenWorks.Framework.IO.Csv;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

// ReSharper disable once CheckNamespace
namespace Sputnik.UParser.LSpk.LFunctions.LString.LCsv;

/// <inheritdoc />
public class USpkFuncNthField : IUFunction
{
    /// <inheritdoc />
    public string FunctionName => "nthfield";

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
        // The guard makes dispose idempotent; only the flag changes.
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;
    }

    /// <inheritdoc />
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {
        // Any index yields a new empty default value.
        USv res = new();
        return res;
    }

    /// <inheritdoc />
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        // Two to seven arguments are accepted: the text, the index and up to five options. Other
        // counts reset the return variable and raise FunctionWrongParamCount.
        if (args.Count != 2 && args.Count != 3 && args.Count != 4 && args.Count != 5 && args.Count != 6 && args.Count != 7)
        {
            stack.ResetRetVar();
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, FunctionName + "() requires 2, 3, 4, 5, 6 or 7 params");
            return;
        }

        string s = args[0].GetSv(paramStack).ToString();
        // Empty input stops before the index argument is ever evaluated, leaving the return value
        // reset.
        if (string.IsNullOrEmpty(s))
        {
            stack.ResetRetVar();
            return;
        }

        // The index is converted with ToInt32 and passed to NthField unchecked. Its range and base
        // are whatever NthField applies.
        int index = args[1].GetSv(paramStack).ToInt32();

        // Because the index takes the second position, the options start at the third argument.
        // Their defaults are a comma, a double quote, a backslash and a hash character.
        char dc = args.Count > 2 ? args[2].GetSv(paramStack).ToChar() : ',';
        char tc = args.Count > 3 ? args[3].GetSv(paramStack).ToChar() : '"';
        char ec = args.Count > 4 ? args[4].GetSv(paramStack).ToChar() : '\\';
        char comment = args.Count > 5 ? args[5].GetSv(paramStack).ToChar() : '#';
        int voi = args.Count > 6 ? args[6].GetSv(paramStack).ToInt32() : 0;
        // A mode outside 0 to 3 resets the return value and returns without an error.
        if (voi is < 0 or > 3)
        {
            stack.ResetRetVar();
            return;
        }

        // The mode maps as follows: 0 is UnquotedOnly (the default), 1 is QuotedOnly, 2 is All and
        // 3 is None.
        ValueTrimmingOptions vo = voi switch
        {
            1 => ValueTrimmingOptions.QuotedOnly,
            2 => ValueTrimmingOptions.All,
            3 => ValueTrimmingOptions.None,
            _ => ValueTrimmingOptions.UnquotedOnly
        };


        // The field text from NthField is returned as a string value.
        string csv = UStringUtils.NthField(s, index, dc, tc, ec, comment, vo);
        stack.SetRetVar(csv, true);
    }
}
