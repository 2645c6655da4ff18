/*
 * Returns an array describing the functions registered in a class that is looked up by name in the
 * engine's class list. Each element is itself an array whose "Name" entry holds one function key.
 * An optional second argument gives a regex match object; when present only the names it matches
 * are listed, with captures wiped before each test and pushed after each match.
 */
using System.Collections.Generic;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LClass;

public class USpkFuncClassFuncList : IUFunction
{
    #region Properties

    public string FunctionName => "classfunclist";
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

        // The first argument names the class and is read with ToStringLc before the lookup.
        var clssName = args[0].GetSv(paramStack).ToStringLc();
        
        var doesntExist = !stack.Spk.ClassList.KeyExists( clssName );
        if (doesntExist)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamType,
                "%s() could not find a class named '%s'", FunctionName, clssName);
            stack.ResetRetVar();
            return;
        }

        UAv functionList = new();
        // The second argument may be a USpkRegexMatch computable itself or a value holding one;
        // anything else leaves regex null, which turns the filter off.
        USpkRegexMatch regex = args.Count >= 2 ? args[1] as USpkRegexMatch ?? args[1].GetSv(paramStack).GetObject<USpkRegexMatch>() : null;


        var resultClass = stack.Spk.ClassList.Get(clssName);

        var resultCls = resultClass.GetObject<USpkClass>();
        // Listing reads the keys of a USpkClass's FuncList.
        if (resultCls != null)
        {
            if (regex != null)
            {
                // The matcher is bound to the current stack and recompiled once, before any name
                // is tested.
                regex.Matcher.Stack = stack;
                regex.Matcher.Recompile();

                UAv captures = new UAv();
                
                foreach (var pair in resultCls.FuncList.GetHash())
                {
                    // The local captures array and the script-visible captures are both cleared
                    // for every name, so a failed match leaves no captures from an earlier name.
                    captures.Clear(false);
                    stack.Spk.WipeRegexCaptures(paramStack);
                    
                    if (!regex.Matcher.DoMatch(captures, pair.Key)) continue;

                    // Captures from a successful match are pushed to the parameter stack before
                    // the element for that name is built.
                    stack.Spk.PushRegexCaptures(captures, paramStack);
                    USv elem = new();
                    elem.SetValueArray();
                    UAv elemArr = elem.GetArray();
                    elemArr.Set("Name", pair.Key);

                    functionList.Push(elem);
                }
                
                stack.SetRetVar(functionList);
            }
            else
            {
                // Without a filter each key in FuncList yields one element, in the order GetHash
                // returns them.
                foreach (var pair in resultCls.FuncList.GetHash())
                {
                    USv elem = new();
                    elem.SetValueArray();
                    UAv elemArr = elem.GetArray();
                    elemArr.Set("Name", pair.Key);

                    functionList.Push(elem);
                }
                
                stack.SetRetVar(functionList);
            }
        }
    }
}
