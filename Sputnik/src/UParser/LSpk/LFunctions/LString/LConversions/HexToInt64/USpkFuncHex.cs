/*
 * Provides the script function hex. It evaluates an integer argument as a long and returns the
 * string from UConvUtils.Hex. An optional second integer argument is passed straight through as
 * Hex's second parameter, and -1 is passed when that argument is absent.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

// ReSharper disable once CheckNamespace
namespace Sputnik.UParser.LSpk.LFunctions.LString.LConversions.HexToInt64;

/// <inheritdoc />
public class USpkFuncHex : IUFunction
{
    /// <inheritdoc />
    public string FunctionName => "hex";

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
        // Disposal only flips the flag, and the guard stops it from being set again.
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;

    }

    /// <inheritdoc />
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {
        // Every parameter index gets a new empty value as its default.
        USv res = new();
        return res;
    }

    /// <inheritdoc />
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        // One or two arguments are accepted. Any other count raises FunctionWrongParamCount and
        // resets the return variable.
        if (args.Count != 1 && args.Count != 2)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
            stack.ResetRetVar();
            return;
        }

        // The first argument is converted with ToInt64 before formatting.
        long i = args[0].GetSv(paramStack).ToInt64();
        // The 0 fallback for p is never passed on, because the one-argument branch below calls Hex
        // with -1 instead. For example, hex(255) calls Hex(255, -1), while hex(255, 4) calls
        // Hex(255, 4).
        int p = args.Count >= 2 ? args[1].GetSv(paramStack).ToInt32() : 0;
        string hex = args.Count >= 2 ? UConvUtils.Hex(i, p) : UConvUtils.Hex(i, -1);
        stack.SetRetVar(hex, true);
    }
}
