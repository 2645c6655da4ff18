/*
 * Returns whether a class object's function provider has a function with a given name. With one
 * argument the class is the caller's "@this" local and the argument is the name; with two, the
 * first holds the class object and the second the name. An empty name returns false before the
 * class is checked; otherwise the class must be an IUClass with IsClass true and an
 * IUFunctionProvider with IsFunctionProvider true.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LClass;

public class USpkFuncGetClassFuncExists : IUFunction
{
    #region Properties

    public string FunctionName => "getclassfuncexists";
    public bool IsFunction => true;

    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
    public UFunctionFlags FunctionFlags => UFunctionFlags.None;
    
    public bool IsFunctionDisposed { get; set; }

    #endregion

    #region Engine Methods

    public void FunctionDispose()
    {
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;
    }

    #endregion

    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {
        return new USv();
    }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        if (args.Count is not (1 or 2))
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                "%s() requires 1 or 2 params", FunctionName);
            stack.ResetRetVar();
            return;
        }

        IUClass clssRef = null;
        // Both start null and are set by the switch branch that matches the argument count.
        string name = null;
        
        switch (args.Count)
        {
            case 1:
                clssRef = UVariableTable.GetSvLocal("@this", paramStack).GetObject<IUClass>();
                name = args[0].GetSv(paramStack).ToStringLc();
                break;
            case 2:
                clssRef = args[0].GetSv(paramStack).GetObject<IUClass>();
                name = args[1].GetSv(paramStack).ToStringLc();
                break;
        }

        // A null or empty name returns false without error, so an invalid class goes unreported in
        // that case.
        if (string.IsNullOrEmpty(name))
        {
            stack.SetRetVar( false );
            return;
        }
        if (clssRef == null || !clssRef.IsClass())
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamType,
                "%s() could not find a class", FunctionName);
            stack.ResetRetVar();
            return;
        }
        // The answer comes only from the IUFunctionProvider interface; a class lacking it, or
        // whose IsFunctionProvider is false, is reported as an error rather than answered with
        // false.
        if (clssRef is not IUFunctionProvider provider || !provider.IsFunctionProvider())
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamType,
                "%s() class lacks a function provider", FunctionName);
            stack.ResetRetVar();
            return;
        }
        
        stack.SetRetVar( provider.ProviderHasFunction(name) );
    }
}
