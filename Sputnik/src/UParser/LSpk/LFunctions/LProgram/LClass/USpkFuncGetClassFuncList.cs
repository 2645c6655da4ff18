/*
 * Returns an array holding the FunctionName of each function a class object's provider reports.
 * With no argument the class is the caller's "@this" local; with one, it is the argument's value.
 * The class must be an IUClass with IsClass true and an IUFunctionProvider with IsFunctionProvider
 * true, otherwise an error is reported and the return value reset. It works from a class object,
 * not a class name as classfunclist does, and yields plain names rather than arrays with a "Name"
 * entry.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LClass;

public class USpkFuncGetClassFuncList : IUFunction
{
    #region Properties

    public string FunctionName => "getclassfunclist";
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
        if (args.Count is not (0 or 1))
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                "%s() requires 0 or 1 param", FunctionName);
            stack.ResetRetVar();
            return;
        }

        IUClass clssRef = null;
        
        switch (args.Count)
        {
            case 0:
                clssRef = UVariableTable.GetSvLocal("@this", paramStack).GetObject<IUClass>();
                break;
            case 1:
                clssRef = args[0].GetSv(paramStack).GetObject<IUClass>();
                break;
        }
        
        if (clssRef == null || !clssRef.IsClass())
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamType,
                "%s() could not find a class", FunctionName);
            stack.ResetRetVar();
            return;
        }
        
        if (clssRef is not IUFunctionProvider provider || !provider.IsFunctionProvider())
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamType,
                "%s() class lacks a function provider", FunctionName);
            stack.ResetRetVar();
            return;
        }
        
        // Names are pushed in the order ProviderGetFunctions yields them.
        UAv functionList = new();

        foreach (var func in provider.ProviderGetFunctions())
        {
            // Each element is the plain FunctionName string of one returned function.
            functionList.Push(func.FunctionName);
        }
        
        stack.SetRetVar(functionList);
    }
}
