/*
 * Provides the script function tr, which applies a translation to the text of its first argument
 * and returns the translated string. The translation can come from a translation operator written
 * directly as the second argument, or from a value wrapping a USpkTranslation, such as one
 * returned by trref. It can also come from the second argument's text, which is compiled into a
 * new USpkTranslation. Whichever path is taken, the translation's Transer is bound to the current
 * stack before it runs. An optional third argument receives the integer that DoTranslation
 * reports.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

// ReSharper disable once CheckNamespace
namespace Sputnik.UParser.LSpk.LFunctions.LString.LTranslation;

/// <inheritdoc />
public class USpkFuncTr : IUFunction
{
    /// <inheritdoc />
    public string FunctionName => "tr";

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
        // The flag check makes repeated disposal a no-op.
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
        // Two or three arguments are accepted. Other counts raise FunctionWrongParamCount and
        // reset the return variable.
        if (args.Count != 2 && args.Count != 3)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
            stack.ResetRetVar();
            return;
        }



        // The argument node itself is tested first as a USpkTranslation. Only if that test fails
        // is the node evaluated and checked for a wrapped USpkTranslation object.
        USpkTranslation? tr = args[1] as USpkTranslation ?? args[1].GetSv(paramStack).GetObject<USpkTranslation>();

        // The known flag records that an existing translation object was found, which triggers the
        // recompile further down.
        bool known = true;

        if (tr == null)
        {
            known = false;
            // As a fallback, the second argument's text is used with "m" prefixed before
            // compiling. For example, the text "abc" becomes the pattern "mabc".
            string pat = args[1].GetSv(paramStack).ToString();
            pat = "m" + pat;
            if (string.IsNullOrEmpty(pat))
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() requires a valid tanslation pattern", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The stack is assigned in the initializer so that Recompile runs with it. If
            // Recompile returns false, FunctionWrongParamType is reported and the result is reset.
            USpkTranslation t2 = new (pat) { Transer = { Stack = stack } };
            if (t2.Transer.Recompile())
            {
                tr = t2;
            }
            else
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() requires a valid tanslation pattern", FunctionName);
                stack.ResetRetVar();
                return;
            }
        }


        // The first argument is evaluated only after the translation has been resolved.
        USv ray = args[0].GetSv(paramStack);

        // Reused translation objects are rebound to this call's stack and recompiled under it. A
        // newly built translation was already compiled in the fallback branch, so it is not
        // compiled again.
        tr.Transer.Stack = stack;
        if (known) tr.Transer.Recompile();


        // The first argument's value is cast to string for DoTranslation, which returns the
        // translated text and also outputs an integer through tresi.
        string trestr = tr.Transer.DoTranslation((string)ray, out int tresi);
        // Only when a third argument is present is the integer written, with SetValueInt64, into
        // the value that argument evaluates to. The translated string is the return value in both
        // cases.
        if (args.Count >= 3)
            {
                USv ret = args[2].GetSv(paramStack);
                ret.SetValueInt64(tresi);
            }
            stack.SetRetVar(trestr);

    }

}
