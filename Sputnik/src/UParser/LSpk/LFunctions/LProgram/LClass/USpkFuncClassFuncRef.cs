/*
 * Looks up a function by class name and function name and returns it wrapped as an object value.
 * The class comes from the engine's class list: a USpkClass is searched through its FuncList, and
 * any other class object is asked through IUFunctionProvider when it implements that interface. A
 * lookup that yields no function reports FunctionNotFound and resets the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LClass;

public class USpkFuncClassFuncRef : IUFunction
{
    #region Properties

    public string FunctionName => "classfuncref";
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
        if (args.Count is not 2)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                "%s() requires 2 params", FunctionName);
            stack.ResetRetVar();
            return;
        }

        var clssName = args[0].GetSv(paramStack).ToStringLc();
        var funcName = args[1].GetSv(paramStack).ToStringLc();

        // func stays null unless one of the two lookups below finds a function, so a single null
        // check covers both paths.
        IUFunction func = null;
        
        var doesntExist = !stack.Spk.ClassList.KeyExists( clssName );
        if (doesntExist)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamType,
                "%s() could not find a class named '%s'", FunctionName, clssName);
            stack.ResetRetVar();
            return;
        }

        var resultClass = stack.Spk.ClassList.Get(clssName);

        var resultCls = resultClass.GetObject<USpkClass>();
        
        if (resultCls != null)
        {
            // The FuncList entry for funcName is read with Get and unwrapped with GetObject.
            func = resultCls.FuncList.Get(funcName).GetObject<IUFunction>();
        }
        else
        {
            var intfCls = resultClass.GetObject<IUClass>();
            
            // A class object that is not an IUFunctionProvider leaves func null and ends in the
            // not-found error.
            if (intfCls is IUFunctionProvider provider)
            {
                func = provider.ProviderGetFunction(funcName);
            }
        }
        
        if (func == null)
        {
            stack.Handler.ThrowException(UError.FunctionNotFound,
                "There is no function named '%s' in the class '%s'", funcName, clssName);
            stack.ResetRetVar();
            return;
        }
        
        // The function is returned wrapped in a UOv inside a USv, the same wrapping classaddfunc
        // uses when it stores into FuncList.
        stack.SetRetVar( new USv(new UOv(func)) );
    }
}
