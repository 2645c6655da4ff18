/*
 * Returns an array of the names of a class object's locals, leaving out the "@this" self
 * reference. The class is the caller's "@this" local with no argument, or the single argument's
 * value otherwise. A missing or non-class object reports an error and resets the return value.
 */
using System.Linq;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LClass;

public class USpkFuncGetClassVarList : IUFunction
{
    #region Properties

    public string FunctionName => "getclassvarlist";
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

        UAv varList = new();
        
        // Filtering out "@this" keeps the self reference restored by clearclassstack out of the
        // list, so a class holding only that entry returns an empty array; only names are pushed,
        // never values.
        foreach (var pair in clssRef.GetLocals().GetHash().Where( c => c.Key != "@this" ))
        {
            varList.Push(pair.Key);
        }
        
        stack.SetRetVar( varList );
    }
}
