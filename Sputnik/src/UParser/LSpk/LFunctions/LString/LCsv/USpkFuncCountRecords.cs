/*
 * Provides the script function countrecords. It parses its first argument as CSV text and returns
 * the integer from UStringUtils.CountRecords. The delimiter, text qualifier, escape and comment
 * characters and the trimming mode are optional positional arguments with built-in defaults. The
 * trimming mode is mapped from 0 to 3 onto the LumenWorks ValueTrimmingOptions. Empty text or an
 * invalid mode ends the call with a reset return value and no error.
 */
using LumenWorks.Framework.IO.Csv;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

// ReSharper disable once CheckNamespace
namespace Sputnik.UParser.LSpk.LFunctions.LString.LCsv;

/// <inheritdoc />
public class USpkFuncCountRecords : IUFunction
{
    /// <inheritdoc />
    public string FunctionName => "countrecords";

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
        // The flag guard makes repeated disposal do nothing.
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;
    }

    /// <inheritdoc />
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {
        // A new empty value is the default for every index.
        USv res = new();
        return res;
    }

    /// <inheritdoc />
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        // One to six arguments are accepted. Any other count resets the return variable and raises
        // FunctionWrongParamCount.
        if (args.Count != 1 && args.Count != 2 && args.Count != 3 && args.Count != 4 && args.Count != 5 && args.Count != 6)
        {
            stack.ResetRetVar();
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, FunctionName + "() requires 1, 2, 3, 4, 5 or 6 params");
            return;
        }

        string s = args[0].GetSv(paramStack).ToString();
        // Empty input produces a reset return value instead of a record count, without an error.
        if (string.IsNullOrEmpty(s))
        {
            stack.ResetRetVar();
            return;
        }

        // When the options are omitted, the defaults are a comma delimiter, a double quote, a
        // backslash escape and a hash comment character. Supplied values are converted with
        // ToChar.
        char dc = args.Count > 1 ? args[1].GetSv(paramStack).ToChar() : ',';
        char tc = args.Count > 2 ? args[2].GetSv(paramStack).ToChar() : '"';
        char ec = args.Count > 3 ? args[3].GetSv(paramStack).ToChar() : '\\';
        char comment = args.Count > 4 ? args[4].GetSv(paramStack).ToChar() : '#';
        int voi = args.Count > 5 ? args[5].GetSv(paramStack).ToInt32() : 0;
        // Trimming modes below 0 or above 3 are rejected silently with a reset return value.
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


        // The integer from CountRecords becomes the return value.
        int csv = UStringUtils.CountRecords(s, dc, tc, ec, comment, vo);
        stack.SetRetVar(csv);
    }
}
