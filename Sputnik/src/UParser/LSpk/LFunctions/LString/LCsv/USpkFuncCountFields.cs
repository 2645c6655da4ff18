/*
 * Provides the script function countfields. It parses its first argument as CSV text and returns
 * the integer from UStringUtils.CountFields. Optional positional arguments set the delimiter,
 * quote, escape and comment characters and a numeric trimming mode, which is mapped to the
 * LumenWorks CSV reader's ValueTrimmingOptions. Because the options are positional, setting a
 * later option means supplying all the earlier ones. Empty input and an out-of-range trimming mode
 * both give a reset return value without an error.
 */
using LumenWorks.Framework.IO.Csv;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

// ReSharper disable once CheckNamespace
namespace Sputnik.UParser.LSpk.LFunctions.LString.LCsv;

/// <inheritdoc />
public class USpkFuncCountFields : IUFunction
{
    /// <inheritdoc />
    public string FunctionName => "countfields";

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
        // Disposal only sets the flag, and the guard makes it idempotent.
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;
    }

    /// <inheritdoc />
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {
        // Any index gets a new empty value as its default.
        USv res = new();
        return res;
    }

    /// <inheritdoc />
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        // Between one and six arguments are accepted. Here the return variable is reset before the
        // FunctionWrongParamCount error is raised.
        if (args.Count != 1 && args.Count != 2 && args.Count != 3 && args.Count != 4 && args.Count != 5 && args.Count != 6)
        {
            stack.ResetRetVar();
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, FunctionName + "() requires 1, 2, 3, 4, 5 or 6 params");
            return;
        }

        string s = args[0].GetSv(paramStack).ToString();
        // An empty input string yields a reset return value rather than a count of zero, and no
        // error is raised.
        if (string.IsNullOrEmpty(s))
        {
            stack.ResetRetVar();
            return;
        }

        // The defaults are a comma delimiter, a double-quote text qualifier, a backslash escape
        // and a hash comment character. Each supplied option is the evaluated argument passed
        // through ToChar.
        char dc = args.Count > 1 ? args[1].GetSv(paramStack).ToChar() : ',';
        char tc = args.Count > 2 ? args[2].GetSv(paramStack).ToChar() : '"';
        char ec = args.Count > 3 ? args[3].GetSv(paramStack).ToChar() : '\\';
        char comment = args.Count > 4 ? args[4].GetSv(paramStack).ToChar() : '#';
        int voi = args.Count > 5 ? args[5].GetSv(paramStack).ToInt32() : 0;
        // Only modes 0 to 3 are accepted. For example, a mode of 5 or -1 resets the return value
        // and stops without any error.
        if (voi is < 0 or > 3)
        {
            stack.ResetRetVar();
            return;
        }

        // The mode maps as follows: 0 is UnquotedOnly (the default when omitted), 1 is QuotedOnly,
        // 2 is All and 3 is None. For example, countfields(s, ",", "\"", "\\", "#", 2) uses All.
        ValueTrimmingOptions vo = voi switch
        {
            1 => ValueTrimmingOptions.QuotedOnly,
            2 => ValueTrimmingOptions.All,
            3 => ValueTrimmingOptions.None,
            _ => ValueTrimmingOptions.UnquotedOnly
        };

        // The count from CountFields is returned as an integer value.
        int csv = UStringUtils.CountFields(s, dc, tc, ec, comment, vo);
        stack.SetRetVar(csv);
    }
}
