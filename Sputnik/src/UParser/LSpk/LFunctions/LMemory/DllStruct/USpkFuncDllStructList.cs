using Sputnik.LEnums;
using Sputnik.LEngine;
using System.Collections.Generic;
using Sputnik.LInterfaces;
using static Sputnik.LMarshal.UDllStructManager;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory.DllStruct
{

  /// <summary>
  /// Script function dllstructlist([regex]): returns an array of entries, each an array holding
  /// only a "Name" key, one per registered struct definition.
  /// </summary>
  public class USpkFuncDllStructList : IUFunction
  {

    #region COPY IUFunction

    // function name is stored as
    // lowercase wo' spaces
    public string FunctionName => "dllstructlist";

    // function, or expression?
    public bool IsFunction => true;

    // the function args
    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    // for both Expression and Function
    public bool IsFunctionDisposed { get; set; }

    // 1 dispose call
    public void FunctionDispose()
    {

      // a function can only be disposed once
      if (IsFunctionDisposed) return;
      IsFunctionDisposed = true;
    }

    // should an arg be computed?
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {

      // never!
      return new USv();
    }

    // executing the function
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {

      // interface
      if (args.Count != 0 && args.Count != 1)
      {

        // Zero or one argument is accepted; with no argument every struct is listed without
        // filtering.
        stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 param", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // retvar
      UAv rav = new UAv();

      // have a regex filter?
      USpkRegexMatch rex = args.Count < 1 ? null : (args[0] as USpkRegexMatch) ?? args[0].GetSv(paramStack).GetObject<USpkRegexMatch>();

      // insist on initialized regex
      if (rex != null)
      {

        // set & compile it
        rex.Matcher.Stack = stack;
        // The matcher is bound to this stack and recompiled before use, since the regex object may
        // come from a script variable built for another stack.
        rex.Matcher.Recompile();

        // is there a rex we need to match agianst?
        UAv ravMatch = new UAv();

        // process all types
        foreach (UDllStructBase r0 in stack.Spk.DllStructs.GetAllStructs())
        {

          // clear capture
          ravMatch.Clear(false);

          // wipe caps
          stack.Spk.WipeRegexCaptures(paramStack);

          // does the filter match?
          if (rex.Matcher.DoMatch(ravMatch, r0.Name))
          {

            // set caps
            stack.Spk.PushRegexCaptures(ravMatch, paramStack);

            // push filtered string (also same as r0.Name)
            USv sv0rav0 = new USv();
            // Each entry is a fresh array value so later pushes never share one array between
            // entries.
            sv0rav0.SetValueArray();
            UAv rav0 = sv0rav0.GetArray();
            rav0.Set("Name", r0.Name);
            rav.Push(sv0rav0);
          }
        }

        // assign the retvar
        stack.SetRetVar(rav);

        // done
        return;
      }

      // no filter, push all
      foreach (UDllStructBase r0 in stack.Spk.DllStructs.GetAllStructs())
      {

        // must
        USv sv0rav0 = new USv();
        sv0rav0.SetValueArray();
        UAv rav0 = sv0rav0.GetArray();
        // The unfiltered branch builds entries the same way as the filtered one, so callers get
        // one shape either way.
        rav0.Set("Name", r0.Name);
        rav.Push(sv0rav0);
      }

      // assign the retvar
      stack.SetRetVar(rav);
    }

    #endregion
  }
}
