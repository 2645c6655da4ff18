/*
 * Provides the script function encode32. It evaluates one argument, converts it to text and
 * returns the string built by UStringUtils.Encode32. The result is written to the stack's return
 * variable, and a wrong argument count is reported instead.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

// ReSharper disable once CheckNamespace
namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.Base32;

/// <inheritdoc />
public class USpkFuncEncode32 : IUFunction
{
    /// <inheritdoc />
    public string FunctionName => "encode32";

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
        // The guard lets disposal run any number of times while only setting the flag once.
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;

    }

    /// <inheritdoc />
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {
        // Returns a new empty value for any requested default.
        USv res = new();
        return res;
    }

    /// <inheritdoc />
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        // Only a single argument is valid. Other counts are reported as FunctionWrongParamCount
        // and leave the return variable reset.
        if (args.Count != 1)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
            stack.ResetRetVar();
            return;
        }

        // The input is the text form of the evaluated argument, obtained with ToString.
        string s = args[0].GetSv(paramStack).ToString();
        string d = UStringUtils.Encode32(s);
        stack.SetRetVar(d, true);
    }
}
