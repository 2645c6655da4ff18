/*
 * Provides the script function encodeuu. It takes a value and an optional boolean flag, converts
 * the value to a string and returns UStringUtils.EncodeUU's output for that string and flag. With
 * one argument the flag is false.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

// ReSharper disable once CheckNamespace
namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.UU;

/// <inheritdoc />
public class USpkFuncEncodeUU : IUFunction
{
    /// <inheritdoc />
    public string FunctionName => "encodeuu";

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
        // The guard makes dispose callable more than once without effect.
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;

    }

    /// <inheritdoc />
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {
        // A new empty value serves as the default for every index.
        USv res = new();
        return res;
    }

    /// <inheritdoc />
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        // Both one and two arguments are accepted. Other counts are reported as
        // FunctionWrongParamCount, and the return variable is reset.
        if (args.Count != 1 && args.Count != 2)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
            stack.ResetRetVar();
            return;
        }

        // The value is kept as a USv here and converted with an explicit string cast below, not
        // with ToString as the sibling functions do.
        USv sv = args[0].GetSv(paramStack);
        // The && short-circuits, so with one argument the second is never evaluated and state is
        // false. With two arguments, that argument's ToBool decides the flag.
        bool state = args.Count >= 2 && args[1].GetSv(paramStack).ToBool();
        string d = UStringUtils.EncodeUU((string)sv, state);
        stack.SetRetVar(d, true);
    }
}
