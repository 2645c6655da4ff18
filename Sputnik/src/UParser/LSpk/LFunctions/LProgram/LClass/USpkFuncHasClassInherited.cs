/*
 * Returns whether a class object has an inherited class of a given name, by passing the name to
 * HasInheritedClass. With one argument the class is the caller's "@this" local and the argument is
 * the name; with two, the first holds the class object and the second the name. A missing or
 * non-class object reports an error and resets the return value.
 */
using System.Linq;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LClass;

public class USpkFuncHasClassInherited : IUFunction
{
    #region Properties

    public string FunctionName => "hasclassinherited";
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

        // name has no initial value, so every switch branch must assign it or leave the method.
        string name;
        IUClass clssRef = null;
        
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
            // The count is already limited to 1 or 2 above, so this branch exists only to satisfy
            // the compiler's definite-assignment rule for name.
            default:
                return;
        }
        
        // The class check runs after the name is read, so both arguments are evaluated even when
        // the class turns out to be invalid.
        if (clssRef == null || !clssRef.IsClass())
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamType,
                "%s() could not find a class", FunctionName);
            stack.ResetRetVar();
            return;
        }
        
        stack.SetRetVar( clssRef.HasInheritedClass(name) );
    }
}
