/*
 * Registers a function under a name in a class that is looked up by name in the engine's class
 * list. With three arguments the caller gives the class name, the function name and a function
 * object. With two it gives the class name and either binary-encoded computables or source text,
 * which must yield exactly one function whose own FunctionName becomes the key. A USpkClass stores
 * the function in its FuncList, and any other class object must be an IUFunctionProvider that adds
 * it itself. Unknown classes, duplicate names and values that are not functions report an error
 * and reset the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LClass;

public class USpkFuncClassAddFunc : IUFunction
{
    #region Properties

    public string FunctionName => "classaddfunc";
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
        if (args.Count is not (2 or 3))
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                "%s() requires 3 params", FunctionName);
            stack.ResetRetVar();
            return;
        }

        // These start null and are assigned by whichever switch branch matches the argument count
        // checked above.
        string clssName = null;
        string funcName = null;
        IUFunction func = null;

        switch (args.Count)
        {
            case 2:
                clssName = args[0].GetSv(paramStack).ToStringLc();
                
                var nSv = args[1].GetSv(paramStack);
                
                USpkComputableList cmpLst;
                // A Binary value is decoded straight into computables; any other value is taken as
                // source text and parsed as declarations.
                if (nSv.Type == USvType.Binary)
                {
                    cmpLst = USpkComputableList.FromBinaryEnc(nSv.ToBinary().Data);
                }
                else
                {
                    string nString = "";
                    // The parse is labelled "(ClassAddFunc)" and reports trouble through nString:
                    // a null result or a non-null nString counts as failure, and nString is then
                    // placed in the parse error message.
                    var parseRes =
                        stack.Spk.Parser.Parse<USpkDecls>("(ClassAddFunc)", nSv.ToString(), false, out nString);
                    if (parseRes == null || nString != null)
                    {
                        // Here the return value is reset before the parse exception is raised, the
                        // reverse of the order used for the other errors in this method.
                        stack.ResetRetVar();
                        stack.Spk.ThrowParseException("%s() failed to parse source:\n%s", FunctionName, nString);
                        return;
                    }

                    cmpLst = parseRes.ComputableList;
                }

                // Exactly one computable must result, so source holding no declaration or two
                // declarations fails here.
                if (cmpLst.Count != 1)
                {
                    stack.ResetRetVar();
                    stack.Spk.ThrowParseException("%s() could not find a function", FunctionName);
                    return;
                }
                
                // The single computable must itself be an IUFunction that is not disposed and
                // reports IsFunction; the cast yields null for anything else.
                func = cmpLst[0] as IUFunction;
                
                if (func == null || func.IsFunctionDisposed || !func.IsFunction)
                {
                    stack.Handler.ThrowException(UError.ObjectNull,
                        "%s() expects a function ref", FunctionName);
                    stack.ResetRetVar();
                    return;
                }

                // In the two-argument form the key is the function's own FunctionName, not a name
                // supplied by the caller.
                funcName = func.FunctionName;
                break;
            case 3:
                clssName = args[0].GetSv(paramStack).ToStringLc();
                funcName = args[1].GetSv(paramStack).ToStringLc();
                // The third argument must hold a function object; its key comes from the second
                // argument, not from the object's FunctionName.
                func = args[2].GetSv(paramStack).GetObject<IUFunction>();
                if (func == null || func.IsFunctionDisposed || !func.IsFunction)
                {
                    stack.Handler.ThrowException(UError.ObjectNull,
                        "%s() expects a function ref", FunctionName);
                    stack.ResetRetVar();
                    return;
                }
                break;
        }

        // The class must already exist in the engine's class list under the key in clssName; this
        // call never creates a class.
        if (!stack.Spk.ClassList.KeyExists(clssName))
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamType,
                "%s() there is no class called '%s'", FunctionName, clssName);
            stack.ResetRetVar();
            return;
        }

        var clssSv = stack.Spk.ClassList.Get(clssName);
        var clss = clssSv.GetObject<USpkClass>();

        // A USpkClass keeps its functions in FuncList, and an existing key there is rejected
        // rather than replaced.
        if (clss != null)
        {
            if (clss.FuncList.KeyExists(funcName))
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamType,
                    "%s() class '%s' already has a function named '%s'", FunctionName, clssName, funcName);
                stack.ResetRetVar();
                return;
            }
            
            // The function is stored wrapped in a UOv inside a USv, and success returns true.
            clss.FuncList.Set(funcName, new USv(new UOv(func)));
            stack.SetRetVar( true );
            return;
        }

        // A class value that is not a USpkClass is retried as an IUClass; null here means it holds
        // neither.
        var clssIntf = clssSv.GetObject<IUClass>();
        
        if (clssIntf == null)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamType,
                "%s() failed to get class '%s' (might be corrupted)", FunctionName, clssName);
            stack.ResetRetVar();
            return;
        }
        
        // Such a class can take new functions only if it implements IUFunctionProvider and its
        // IsFunctionProvider reports true.
        if (clssIntf is not IUFunctionProvider provider || !provider.IsFunctionProvider())
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamType,
                "%s() class '%s' does not have a function provider!", FunctionName, clssName);
            stack.ResetRetVar();
            return;
        }
        
        // The duplicate check is repeated through the provider, since a non-USpkClass has no
        // FuncList to test.
        if (provider.ProviderHasFunction(funcName))
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamType,
                "%s() class '%s' already has a function named '%s'", FunctionName, clssName, funcName);
            stack.ResetRetVar();
            return;
        }
        
        // The provider's own result from ProviderAddFunction becomes the return value, so it
        // decides what success looks like.
        stack.SetRetVar( provider.ProviderAddFunction(funcName, func) );
    }
}
