/*
 * Provides the script function trref, which returns a translation operator as a value instead of
 * applying it. Its single argument is examined as an unevaluated node, and only a USpkTranslation
 * node is accepted. The returned value can later be passed as tr's second argument, where
 * GetObject unwraps it.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

// ReSharper disable once CheckNamespace
namespace Sputnik.UParser.LSpk.LFunctions.LString.LTranslation;

/// <inheritdoc />
public class USpkFuncTrRef : IUFunction
{
    /// <inheritdoc />
    public string FunctionName => "trref";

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
        // The guard lets dispose be called repeatedly while only setting the flag once.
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
        // Exactly one argument is required. Other counts raise FunctionWrongParamCount and reset
        // the return variable.
        if (args.Count != 1)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
            stack.ResetRetVar();
            return;
        }


        USpkComputable cp = args[0];
        // The type test looks at the node's own type, so whatever the node would evaluate to is
        // never consulted.
        if (cp is USpkTranslation tr)
        {
            stack.SetRetVar(tr, true);
            return;
        }

        // Any other kind of node is reported as FunctionWrongParamType, and the return variable is
        // reset.
        stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() requires a translation operator", FunctionName);
        stack.ResetRetVar();
    }
}
