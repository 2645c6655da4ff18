/*
 * Provides the script function decodeuu. It evaluates one argument, converts it to a string and
 * returns the output of UStringUtils.DecodeUU through the stack's return variable. A wrong
 * argument count is reported instead.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

// ReSharper disable once CheckNamespace
namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.UU;

/// <inheritdoc />
public class USpkFuncDecodeUU : IUFunction
{
    /// <inheritdoc />
    public string FunctionName => "decodeuu";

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
        // Repeated disposal is a no-op after the first call sets the flag.
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;

    }

    /// <inheritdoc />
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {
        // Defaults are empty: a new empty value is returned for any index.
        USv res = new();
        return res;
    }

    /// <inheritdoc />
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        // Only a single argument is valid. Other counts raise FunctionWrongParamCount and leave
        // the return variable reset.
        if (args.Count != 1)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
            stack.ResetRetVar();
            return;
        }

        // The argument's ToString text is what gets decoded.
        string s = args[0].GetSv(paramStack).ToString();
        string d = UStringUtils.DecodeUU(s);
        stack.SetRetVar(d, true);
    }
}
