/*
 * Returns the result of USpkClassUtils.GetInfo for a class object. With no argument the class is
 * the caller's "@this" local; with one argument, the argument's value must hold the class object.
 * A missing or non-class object reports FunctionWrongParamType and resets the return value.
 */
using System.Linq;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LClass;

public class USpkFuncClassInfo : IUFunction
{
    #region Properties

    public string FunctionName => "classinfo";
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

        // clssRef stays null when the chosen value holds no IUClass, which the check below then
        // catches.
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
        
        // An object counts only if it is an IUClass and its IsClass reports true.
        if (clssRef == null || !clssRef.IsClass())
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamType,
                "%s() could not find a class", FunctionName);
            stack.ResetRetVar();
            return;
        }
        
        stack.SetRetVar( USpkClassUtils.GetInfo(clssRef) );
    }
}
