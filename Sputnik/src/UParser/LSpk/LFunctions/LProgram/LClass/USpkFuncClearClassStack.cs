/*
 * Empties a class object's locals with ClearNoDispose, then restores its "@this" entry so the
 * class still refers to itself, and returns true. The class is the caller's "@this" local when no
 * argument is given, or the value of the single argument. A missing or non-class object reports an
 * error and resets the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LClass;

public class USpkFuncClearClassStack : IUFunction
{
    #region Properties

    public string FunctionName => "clearclassstack";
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
                "%s() requires 0 or 1 params", FunctionName);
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

        // The class must resolve to an IUClass whose IsClass is true before its locals are
        // touched.
        if (clssRef == null || !clssRef.IsClass())
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamType,
                "%s() could not find a class", FunctionName);
            stack.ResetRetVar();
            return;
        }
        
        var locals = clssRef.GetLocals();
        // Clearing removes "@this" along with every other local, so it has to be set again
        // straight after; appendclassstack and getclassvarlist both skip that key.
        locals.ClearNoDispose();
        // The restored "@this" wraps the same class object in a new UOv inside a USv.
        locals.Set( "@this", new USv(new UOv(clssRef)) );
        
        stack.SetRetVar( true );
    }
}
