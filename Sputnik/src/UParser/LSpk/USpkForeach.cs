/*
 * Runs the script language's foreach statement. Each grammar form builds one node holding the loop
 * variable, the source expression, an optional start (from) and inclusive end (to) index, and the
 * body statements; Execute walks the source at run time. Init runs from the constructors and from
 * Unserialize and looks at the loop variable once to choose a mode: a list of variables, a
 * key/value pair, a variable wrapped in USpkOpPointer and bound by reference, or a plain single
 * variable. Execute branches on that mode and then on the kind of source (array, binary, string,
 * regex match, script generator, host iterator, enumerable or generator, or a plain .NET
 * collection), binds each element and runs the body. Every branch follows the same protocol with
 * stack.Handler: Flag and Breaks are cleared before the body and read after it to carry out
 * continue, break, redo and return, and ExceptionTriggered is checked on both sides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sputnik.BSNParser.Parser;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LString;

namespace Sputnik.UParser.LSpk
{
  public class USpkForeach : USpkComputable
  {
    /// <summary>
    /// The loop variable expression exactly as parsed, which may be null. Serialize writes this
    /// field rather than VMainVar, so Init can always rebuild VMainVar and the derived flags from
    /// it.
    /// </summary>
    public USpkComputable VMainVarOrig;
    /// <summary>
    /// The loop variable after Init: a default is supplied when none was parsed, and any
    /// USpkOpPointer wrapper is removed. In key/value mode it still holds the USpkKeyValue node
    /// itself.
    /// </summary>
    public USpkComputable VMainVar;
    /// <summary>
    /// The expression that yields what is walked. In regex mode Execute does not evaluate it: it
    /// uses the USpkOpRegexMatch node's parts instead.
    /// </summary>
    public USpkComputable VOtherVar;
    /// <summary>
    /// The loop body. stack.Spk.Execute runs it once for each bound element, and again for each
    /// redo.
    /// </summary>
    public USpkComputableList VDecl;
    /// <summary>
    /// An optional start-index expression. At the start of every Execute its value is cast to int
    /// and stored in Ptr.
    /// </summary>
    public USpkComputable VFrom;
    /// <summary>
    /// An optional end-index expression, and the end is inclusive: an element runs only while its
    /// index is not greater than the int value of this expression.
    /// </summary>
    public USpkComputable VTo;
    /// <summary>
    /// Set by Init when the loop variable was wrapped in USpkOpPointer. Branches then bind with
    /// SetValueReference instead of SetValueSv, and the string and .NET array branches copy the
    /// body's changes back.
    /// </summary>
    public bool RefMainVar;
    /// <summary>
    /// True when the loop variable is a USpkKeyValue. It selects the branch that writes each key to
    /// KeyVar and each value to ValueVar.
    /// </summary>
    public bool UseKeypair;
    /// <summary>
    /// True when the unwrapped loop variable is a USpkList. Execute tests this mode first, ahead of
    /// UseKeypair and regex mode.
    /// </summary>
    public bool UseListSv;

    /// <summary>
    /// The key side of a USpkKeyValue loop variable. Every key is bound to it with SetValueString.
    /// </summary>
    public USpkComputable KeyVar;
    /// <summary>
    /// The value side of a USpkKeyValue loop variable, with any USpkOpPointer wrapper removed. When
    /// a wrapper was present, RefValueVar is set.
    /// </summary>
    public USpkComputable ValueVar;
    /// <summary>
    /// The start index for the current run. Execute overwrites it on every call. Several branches
    /// reset it to 0 when it is not below the element count, so a start past the end walks the
    /// whole source. The list branches multiply it by the number of list variables.
    /// </summary>
    public int Ptr;
    /// <summary>
    /// Plays the role of RefMainVar for the value side in key/value mode: the value is bound by
    /// reference instead of being assigned.
    /// </summary>
    public bool RefValueVar;

    /// <summary>
    /// The node is its own token.
    /// </summary>
    public override IToken Token
    {
      get { return this; }
    }

    /// <summary>
    /// The node always reports the Generic computable type.
    /// </summary>
    public override USpkComputableType Type
    {
      get { return USpkComputableType.Generic; }
    }


    /// <summary>
    /// Parser entry for foreach (x in source) body. The other grammar forms chain into this
    /// constructor, directly or through the from form, so Init runs exactly once for each of them.
    /// The body arrives as one computable and is turned into a list by USpkComputableList.Parse.
    /// </summary>
    [BSNParser
      .Semantic
      .Rule("<Stm> ::= ~Foreach ~'(' <Expression> ~in <Expression> ~')' <Stm>")]
    [BSNParser
      .Semantic.Rule("<Then Stm> ::= ~Foreach ~'(' <Expression> ~in <Expression> ~')' <Then Stm>")]
    public USpkForeach(
      USpkComputable mainVar, USpkComputable otherVar, USpkComputable decl)
    {
      this.VMainVar = mainVar;
      // The parsed variable is kept apart from VMainVar, because Init replaces VMainVar with an
      // unwrapped or default expression.
      this.VMainVarOrig = this.VMainVar;
      this.VOtherVar = otherVar;
      this.VDecl = USpkComputableList.Parse(decl);
      this.VFrom = null;
      this.VTo = null;
      // Init runs before the chained from and to constructors assign VFrom and VTo. Init reads
      // neither field, so that order does not affect it.
      this.Init();
    }


    /// <summary>
    /// The form without a loop variable passes null. Init then falls back to the default scoped
    /// variable it builds itself.
    /// </summary>
    [BSNParser
      .Semantic.Rule("<Then Stm> ::= ~Foreach ~'(' <Expression> ~')' <Then Stm>")]
    [BSNParser.Semantic.Rule("<Stm> ::= ~Foreach ~'(' <Expression> ~')' <Stm>")]
    public USpkForeach(USpkComputable otherVar, USpkComputable decl)
      : this(null, otherVar, decl)
    {
    }


    /// <summary>
    /// The form with a start index. For example, from 2 skips the elements at indices 0 and 1 and
    /// starts the body at index 2.
    /// </summary>
    [BSNParser
      .Semantic
      .Rule("<Then Stm> ::= ~Foreach ~'(' <Expression> ~in <Expression> ~from <Expression> ~')' <Then Stm>")]
    [BSNParser.Semantic.Rule("<Stm> ::= ~Foreach ~'(' <Expression> ~in <Expression> ~from <Expression> ~')' <Stm>")]
    public USpkForeach(
      USpkComputable mainVar,
      USpkComputable otherVar,
      USpkComputable from,
      USpkComputable decl)
      : this(mainVar, otherVar, decl)
    {
      this.VFrom = from;
    }


    /// <summary>
    /// The form with a start and an inclusive end index. For example, from 1 to 3 over five
    /// elements runs the body for indices 1, 2 and 3 and stops before index 4.
    /// </summary>
    [BSNParser
      .Semantic
      .Rule("<Then Stm> ::= ~Foreach ~'(' <Expression> ~in <Expression> ~from <Expression> ~to <Expression>  ~')' <Then Stm>")]
    [BSNParser.Semantic
      .Rule(
        "<Stm> ::= ~Foreach ~'(' <Expression> ~in <Expression> ~from <Expression> ~to <Expression>  ~')' <Stm>")]
    public USpkForeach(
      USpkComputable mainVar,
      USpkComputable otherVar,
      USpkComputable from,
      USpkComputable to,
      USpkComputable decl)
      : this(mainVar, otherVar, from, decl)
    {
      this.VTo = to;
    }

    /// <summary>
    /// An empty node used before Unserialize. Init is not called here, so VMainVar, the mode flags
    /// and KeyVar/ValueVar stay unset until Unserialize calls it.
    /// </summary>
    public USpkForeach()
    {
      this.VMainVar = null;
      this.VOtherVar = null;
      this.VDecl = new USpkComputableList();
      this.VFrom = null;
      this.VTo = null;
    }

    /// <summary>
    /// Works out the run-time mode from VMainVarOrig. It must run again whenever VMainVarOrig
    /// changes, which is why Unserialize ends with it.
    /// </summary>
    public void Init()
    {
      // Without a loop variable, the loop binds a USpkSvScope built from a "my" token and the
      // variable "@_".
      this.VMainVar = this.VMainVarOrig ?? new USpkSvScope(new USpkToken("my"),
        new USpkSv("@_"));
      // A USpkOpPointer wrapper marks binding by reference. It is stripped so that later code
      // evaluates the inner expression, and RefMainVar records the mode.
      if (this.VMainVar is USpkOpPointer)
      {
        this.VMainVar = ((USpkOpPointer)this.VMainVar).Expr;
        this.RefMainVar = true;
      }
      else
      {
        this.RefMainVar = false;
      }
      // A key/value loop variable is split here, once. Only its value side may carry its own
      // pointer wrapper, which is tracked separately in RefValueVar.
      if (this.VMainVar is USpkKeyValue)
      {
        this.UseKeypair = true;
        this.ValueVar = ((USpkKeyValue)this.VMainVar).Value;
        this.KeyVar = ((USpkKeyValue)this.VMainVar).Key;
        if (this.ValueVar is USpkOpPointer)
        {
          this.ValueVar = ((USpkOpPointer)this.ValueVar).Expr;
          this.RefValueVar = true;
        }
        else
        {
          this.RefValueVar = false;
        }
      }
      else
      {
        this.UseKeypair = false;
      }

      // The test runs against the unwrapped variable, so a list inside a pointer wrapper still
      // counts as a list.
      this.UseListSv = this.VMainVar is USpkList;

      // Ptr starts at 0 here; Execute replaces it on each run anyway.
      this.Ptr = 0;
    }

    /// <summary>
    /// Resolves from and to first. It then dispatches in a fixed order: list variable, key/value
    /// pair, regex-match source, and finally the single-variable form, which switches on the source
    /// value's type. Null values, missing generator functions and triggered script exceptions end
    /// the statement early without raising anything here.
    /// </summary>
    public override void Execute(UStack stack)
    {
      // from and to are evaluated once per run and cast to int. Without from the walk starts at 0.
      // toVal is consulted only when useTo is set, so its 0 default has no effect.
      this.Ptr = this.VFrom != null ? (int)this.VFrom.GetSv(stack) : 0;
      var useTo = this.VTo != null;
      var toVal = useTo ? (int)this.VTo.GetSv(stack) : 0;
      if (this.UseListSv)
      {
        var mainVar = this.VMainVar;
        var theList = mainVar as USpkList;
        if (theList == null)
        {
          return;
        }
        // List mode handles only array and object sources; any other type runs the body zero
        // times.
        var otherSv = this.VOtherVar.GetSv(stack);
        switch (otherSv.Type)
        {
          case USvType.Array:
          {
            var arr = otherSv.GetArray();
            // A start index at or past the element count falls back to 0. For example, from 7 over
            // 5 elements walks all 5.
            if (this.Ptr >= arr.Count)
            {
              this.Ptr = 0;
            }
            // If any element is itself an array, each element is destructured on its own (hash
            // mode). Otherwise the flat array is cut into groups of as many values as the list has
            // variables.
            var useHash = arr.GetHash().Any(a => a.Value.Type == USvType.Array);
            if (useHash)
            {
              var newArr = new USv();
              newArr.SetValueArray();
              var breakme = false;
              var index = 0;
              // In hash mode each element is one iteration, so from and to count elements, not
              // values.
              foreach (var kvp in arr.GetHash())
              {
                if (index < this.Ptr)
                {
                  index++;
                  continue;
                }
                if (useTo && index > toVal)
                {
                  break;
                }
                bool redo;
                do
                {
                  redo = false;
                  if (kvp.Value.Type == USvType.Array)
                  {
                    var kv = kvp.Value.GetArray();
                    // A one-entry hash such as {'a' => 1} is flattened into the pair ('a', 1), so
                    // a two-variable list receives its key and its value. The value is cloned and
                    // the key is wrapped in a new USv.
                    if (kv.Count == 1 && kv.IsHash)
                    {
                      // newArr is shared by all iterations and is set as an array again before
                      // each pair is pushed into it.
                      newArr.SetValueArray();
                      var newarr = newArr.GetArray();
                      foreach (var kp in kv.GetHash())
                      {
                        newarr.Push(new USv(kp.Key));
                        newarr.Push(kp.Value.Clone());
                      }
                      theList.ArrValue = newArr;
                    }
                    else
                    {
                      // Any other array element is handed to the list directly as ArrValue.
                      theList.ArrValue = kvp.Value;
                    }
                  }
                  else
                  {
                    // A non-array element gives the list a null value, using the shared newArr.
                    newArr.SetValueNull();

                    theList.ArrValue = newArr;
                  }

                  // The list is evaluated with the new ArrValue in place before the body runs; its
                  // result is discarded.
                  theList.GetSv(stack);

                  // Breaks and Flag are cleared before the body, so leftover state cannot end this
                  // iteration. An exception already triggered while binding, for example by the
                  // list evaluation above, stops the statement before the body runs.
                  stack.Handler.Breaks = 0;
                  stack.Handler.Flag = UStackFlag.None;
                  if (stack.Handler.ExceptionTriggered)
                  {
                    return;
                  }
                  stack.Spk.Execute(stack, this.VDecl);
                  if (stack.Handler.ExceptionTriggered)
                  {
                    return;
                  }
                  // After the body: Continue or Break with Breaks above 1 lowers Breaks by one and
                  // leaves this loop with Flag still set, so an enclosing loop handles the rest.
                  // With Breaks 2, this loop exits and the outer loop sees Breaks 1 and clears it.
                  // A one-level Continue only clears the state, and a one-level Break clears it
                  // and leaves. Redo reruns the body for the same element. Return exits at once
                  // and leaves Flag for the caller.
                  switch (stack.Handler.Flag)
                  {
                    case UStackFlag.Continue:
                      if (stack.Handler.Breaks > 1)
                      {
                        stack.Handler.Breaks -= 1;
                        breakme = true;
                      }
                      else
                      {
                        stack.Handler.Flag = UStackFlag.None;
                        stack.Handler.Breaks = 0;
                      }
                      break;
                    case UStackFlag.Break:
                      if (stack.Handler.Breaks > 1)
                      {
                        stack.Handler.Breaks -= 1;
                        breakme = true;
                      }
                      else
                      {
                        breakme = true;
                        stack.Handler.Flag = UStackFlag.None;
                        stack.Handler.Breaks = 0;
                      }
                      break;
                    case UStackFlag.Redo:
                      stack.Handler.Flag = UStackFlag.None;
                      redo = true;
                      break;
                    case UStackFlag.Return:
                      return;
                  }
                } while (redo);
                // breakme is tested outside the do/while, so a break or multi-level continue
                // leaves the element loop and not only the redo loop.
                if (breakme)
                {
                  break;
                }
                // index grows by one for every element, skipped or run, so it always equals the
                // element's position in the from and to tests.
                index++;
              }
            }
            else
            {
              // Flat mode copies the values into a list once. With ($a, $b) over [1, 2, 3, 4, 5],
              // the groups bound are (1, 2), (3, 4) and (5, empty).
              var newArr = new USv();
              newArr.SetValueArray();
              var breaking = false;
              var listArr = arr
                .GetHash()
                .Select(a => a.Value)
                .ToList();
              // A list without variables would never advance c, so the statement returns before
              // looping.
              var multimany = theList.Args.Count;
              if (multimany <= 0)
              {
                return;
              }
              // from and to are given in groups, so they are scaled to value positions. For
              // example, with two variables, from 1 to 2 gives Ptr 2 and toVal 4: the groups
              // starting at values 2 and 4 run, and c = 6 stops the loop.
              this.Ptr *= multimany;
              toVal *= multimany;
              newArr.SetValueArray();
              var directArray = newArr.GetArray();
              var c = 0;
              while (c < listArr.Count)
              {
                // Skipping moves c one value at a time. Because Ptr is a multiple of the group
                // size, c lands on a group boundary.
                if (c < this.Ptr)
                {
                  c++;
                  continue;
                }
                if (useTo && c > toVal)
                {
                  break;
                }
                bool redo;
                do
                {
                  redo = false;
                  // The shared directArray is cleared and refilled on every pass, including a
                  // redo, so the body always sees the group that starts at c.
                  directArray.Clear(false);
                  var d = 0;
                  while (d < multimany)
                  {
                    // Positions past the end are padded with new empty USv values, so every
                    // variable in the list receives something.
                    directArray.Push(c + d < listArr.Count
                      ? listArr[c + d]
                      : new USv());
                    d++;
                  }

                  theList.ArrValue = newArr;

                  theList.GetSv(stack);

                  stack.Handler.Breaks = 0;
                  stack.Handler.Flag = UStackFlag.None;
                  if (stack.Handler.ExceptionTriggered)
                  {
                    return;
                  }
                  stack.Spk.Execute(stack, this.VDecl);
                  if (stack.Handler.ExceptionTriggered)
                  {
                    return;
                  }
                  switch (stack.Handler.Flag)
                  {
                    case UStackFlag.Continue:
                      if (stack.Handler.Breaks > 1)
                      {
                        stack.Handler.Breaks -= 1;
                        breaking = true;
                      }
                      else
                      {
                        stack.Handler.Flag = UStackFlag.None;
                        stack.Handler.Breaks = 0;
                      }
                      break;
                    case UStackFlag.Break:
                      if (stack.Handler.Breaks > 1)
                      {
                        stack.Handler.Breaks -= 1;
                        breaking = true;
                      }
                      else
                      {
                        breaking = true;
                        stack.Handler.Flag = UStackFlag.None;
                        stack.Handler.Breaks = 0;
                      }
                      break;
                    case UStackFlag.Redo:
                      stack.Handler.Flag = UStackFlag.None;
                      redo = true;
                      break;
                    case UStackFlag.Return:
                      return;
                  }
                } while (redo);
                if (breaking)
                {
                  break;
                }
                // Moves to the next group.
                c += multimany;
              }
            }
            break;
          }
          case USvType.Object:
          {
            // For an object source in list mode, the wrapped .NET object is turned into an Array
            // and cut into groups by DoForeacGenericList.
            var o = otherSv.GetObject();
            var actualObject = o.Object();
            this.DoForeacGenericList(stack, toVal, useTo, theList, actualObject);
            break;
          }
        }
      }
      else if (this.UseKeypair)
      {
        // The key and value variables are resolved once per run and overwritten on each iteration.
        // A null from any of the three evaluations ends the statement without running the body.
        var keyVar = this.KeyVar.GetSv(stack);
        var valueVar = this.ValueVar.GetSv(stack);
        var vUseVar = this.VOtherVar.GetSv(stack);
        if (keyVar == null || valueVar == null || vUseVar == null)
        {
          return;
        }
        switch (vUseVar.Type)
        {
          case USvType.Array:
          {
            var hitBreak = false;
            var i = 0;
            // As in the other array walks, a start at or past the count falls back to 0.
            if (this.Ptr >= vUseVar.GetArray().Count)
            {
              this.Ptr = 0;
            }
            foreach (var kvp in vUseVar.GetArray().GetHash())
            {
              if (i < this.Ptr)
              {
                i++;
                continue;
              }
              if (useTo && i > toVal)
              {
                break;
              }
              bool redo;
              do
              {
                redo = false;
                // Each key is bound with SetValueString. The value is referenced when the value
                // side had a pointer wrapper; otherwise it is assigned with SetValueSv.
                keyVar.SetValueString(kvp.Key);
                if (this.RefValueVar)
                {
                  valueVar.SetValueReference(kvp.Value);
                }
                else
                {
                  valueVar.SetValueSv(kvp.Value);
                }

                stack.Handler.Breaks = 0;
                stack.Handler.Flag = UStackFlag.None;
                if (stack.Handler.ExceptionTriggered)
                {
                  return;
                }
                stack.Spk.Execute(stack, this.VDecl);
                if (stack.Handler.ExceptionTriggered)
                {
                  return;
                }
                switch (stack.Handler.Flag)
                {
                  case UStackFlag.Continue:
                    if (stack.Handler.Breaks > 1)
                    {
                      stack.Handler.Breaks -= 1;
                      hitBreak = true;
                    }
                    else
                    {
                      stack.Handler.Flag = UStackFlag.None;
                      stack.Handler.Breaks = 0;
                    }
                    break;
                  case UStackFlag.Break:
                    if (stack.Handler.Breaks > 1)
                    {
                      stack.Handler.Breaks -= 1;
                      hitBreak = true;
                    }
                    else
                    {
                      hitBreak = true;
                      stack.Handler.Flag = UStackFlag.None;
                      stack.Handler.Breaks = 0;
                    }
                    break;
                  case UStackFlag.Redo:
                    stack.Handler.Flag = UStackFlag.None;
                    redo = true;
                    break;
                  case UStackFlag.Return:
                    return;
                }
              } while (redo);
              if (hitBreak)
              {
                break;
              }
              i++;
            }
            break;
          }
          case USvType.Object:
          {
            // A script class instance acts as a generator. Its own functions are called on its own
            // stack, actualGeneratorClass.Stack, and each call gets the same argument list cll.
            var actualGeneratorClass = vUseVar.GetObject<USpkClassInstance>();
            if (actualGeneratorClass != null && actualGeneratorClass.IsClass())
            {
              var stackGenerator = actualGeneratorClass.Stack;
              using (var cll = new USpkComputableList())
              {
                // All four functions must exist. If any lookup returns null, the switch is left
                // and the body never runs.
                var rewindFunc = USpkClassUtils.GetFunction(
                  actualGeneratorClass,
                  "generatorrewind");
                if (rewindFunc == null)
                {
                  break;
                }
                var validFunc = USpkClassUtils.GetFunction(
                  actualGeneratorClass,
                  "generatorisvalid");
                if (validFunc == null)
                {
                  break;
                }
                var nextFunc = USpkClassUtils.GetFunction(
                  actualGeneratorClass,
                  "generatornext");
                if (nextFunc == null)
                {
                  break;
                }
                var finishFunc = USpkClassUtils.GetFunction(
                  actualGeneratorClass,
                  "generatorfinish");
                if (finishFunc == null)
                {
                  break;
                }
                // The protocol: rewind once, then call generatornext while generatorisvalid
                // returns true. generatorfinish runs after the loop, before a return out of it,
                // and before a generator exception is rethrown.
                USpkFuncUtils.Execute(rewindFunc, cll, stackGenerator);
                var hitBreak = false;
                var i = 0;
                while (USpkFuncUtils.Execute(validFunc, cll, stackGenerator).ToBool())
                {
                  var svresult = USpkFuncUtils.Execute(
                    nextFunc,
                    cll,
                    stackGenerator);
                  // A script exception raised by the generator's step is handed back on its own
                  // stack: the loop ends and the statement takes it over (USpkUnwind).
                  if (stackGenerator.Handler.ExceptionTriggered)
                  {
                    USpkFuncUtils.Execute(finishFunc, cll, stackGenerator);
                    throw new USpkUnwind(stackGenerator);
                  }
                  if (svresult != null)
                  {
                    var arr = svresult.GetArray();
                    // A result that is no array (such as the empty one after the last step) or
                    // has no keys is skipped without counting toward the start position.
                    if (arr == null || arr.Keys.Length == 0)
                    {
                      continue;
                    }
                    // Each result is an array, and its first key and that key's value become one
                    // key/value pair; any further entries are ignored. For example, a result ['k'
                    // => 5] binds key 'k' and value 5.
                    var keys = arr.Keys;
                    var firstKey = keys[0];
                    var firstValue = arr.Get(firstKey);
                    // Skipped results have still gone through generatornext; only non-empty
                    // results count toward from and to.
                    if (i < this.Ptr)
                    {
                      i++;
                      continue;
                    }
                    if (useTo && i > toVal)
                    {
                      break;
                    }
                    bool redo;
                    do
                    {
                      redo = false;
                      keyVar.SetValueString(firstKey);
                      if (this.RefValueVar)
                      {
                        valueVar.SetValueReference(firstValue);
                      }
                      else
                      {
                        valueVar.SetValueSv(firstValue);
                      }
                      stack.Handler.Breaks = 0;
                      stack.Handler.Flag = UStackFlag.None;
                      if (stack.Handler.ExceptionTriggered)
                      {
                        USpkFuncUtils.Execute(finishFunc, cll, stackGenerator);
                        return;
                      }
                      stack.Spk.Execute(stack, this.VDecl);
                      if (stack.Handler.ExceptionTriggered)
                      {
                        USpkFuncUtils.Execute(finishFunc, cll, stackGenerator);
                        return;
                      }
                      switch (stack.Handler.Flag)
                      {
                        case UStackFlag.Continue:
                          if (stack.Handler.Breaks > 1)
                          {
                            stack.Handler.Breaks -= 1;
                            hitBreak = true;
                          }
                          else
                          {
                            stack.Handler.Flag = UStackFlag.None;
                            stack.Handler.Breaks = 0;
                          }
                          break;
                        case UStackFlag.Break:
                          if (stack.Handler.Breaks > 1)
                          {
                            stack.Handler.Breaks -= 1;
                            hitBreak = true;
                          }
                          else
                          {
                            hitBreak = true;
                            stack.Handler.Flag = UStackFlag.None;
                            stack.Handler.Breaks = 0;
                          }
                          break;
                        case UStackFlag.Redo:
                          stack.Handler.Flag = UStackFlag.None;
                          redo = true;
                          break;
                        case UStackFlag.Return:
                          USpkFuncUtils.Execute(finishFunc, cll, stackGenerator);
                          return;
                      }
                      if (redo)
                      {
                        USpkFuncUtils.Execute(finishFunc, cll, stackGenerator);
                      }
                    } while (redo);
                    if (hitBreak)
                    {
                      break;
                    }
                    i++;
                  }
                }
                // Reached when the while loop ends by exhaustion, a break or passing the end
                // index. The return paths inside the loop have already called generatorfinish
                // themselves.
                USpkFuncUtils.Execute(finishFunc, cll, stackGenerator);
              }
            }
            else
            {
              // A host iterator. IteratorKey is read before IteratorNext, so both come from the
              // same position. The key object is cast to string, and skipped positions are still
              // consumed.
              var actualIterator = vUseVar.GetObject<IUIterator>();
              if (actualIterator != null && actualIterator.IsIterator())
              {
                actualIterator.IteratorRewind();
                var hitBreak = false;
                var i = 0;
                while (actualIterator.IteratorValid())
                {
                  var keyName = actualIterator.IteratorKey();
                  var value = actualIterator.IteratorNext();
                  if (i < this.Ptr)
                  {
                    i++;
                    continue;
                  }
                  if (useTo && i > toVal)
                  {
                    break;
                  }
                  bool redo;
                  do
                  {
                    redo = false;
                    keyVar.SetValueString((string)keyName);
                    if (this.RefValueVar)
                    {
                      valueVar.SetValueReference(value);
                    }
                    else
                    {
                      valueVar.SetValueSv(value);
                    }

                    stack.Handler.Breaks = 0;
                    stack.Handler.Flag = UStackFlag.None;
                    if (stack.Handler.ExceptionTriggered)
                    {
                      return;
                    }
                    stack.Spk.Execute(stack, this.VDecl);
                    if (stack.Handler.ExceptionTriggered)
                    {
                      return;
                    }
                    switch (stack.Handler.Flag)
                    {
                      case UStackFlag.Continue:
                        if (stack.Handler.Breaks > 1)
                        {
                          stack.Handler.Breaks -= 1;
                          hitBreak = true;
                        }
                        else
                        {
                          stack.Handler.Flag = UStackFlag.None;
                          stack.Handler.Breaks = 0;
                        }
                        break;
                      case UStackFlag.Break:
                        if (stack.Handler.Breaks > 1)
                        {
                          stack.Handler.Breaks -= 1;
                          hitBreak = true;
                        }
                        else
                        {
                          hitBreak = true;
                          stack.Handler.Flag = UStackFlag.None;
                          stack.Handler.Breaks = 0;
                        }
                        break;
                      case UStackFlag.Redo:
                        stack.Handler.Flag = UStackFlag.None;
                        redo = true;
                        break;
                      case UStackFlag.Return:
                        return;
                    }
                  } while (redo);
                  if (hitBreak)
                  {
                    break;
                  }
                  i++;
                }
              }
              else
              {
                // A host generator is handled like the script-class generator above, through
                // IUGenerator methods. A null result or an empty array is skipped without counting
                // toward from and to.
                var actualGenerator = vUseVar.GetObject<IUGenerator>();
                if (actualGenerator != null && actualGenerator.IsGenerator())
                {
                  actualGenerator.GeneratorRewind();
                  var hitBreak = false;
                  var i = 0;
                  while (actualGenerator.GeneratorIsValid())
                  {
                    var svresult = actualGenerator.GeneratorNext();
                    if (svresult != null)
                    {
                      var arr = svresult.GetArray();
                      if (arr == null || arr.Keys.Length == 0)
                      {
                        continue;
                      }
                      var keys = arr.Keys;
                      var firstKey = keys[0];
                      var firstValue = arr.Get(firstKey);
                      if (i < this.Ptr)
                      {
                        i++;
                        continue;
                      }
                      if (useTo && i > toVal)
                      {
                        break;
                      }
                      bool redo;
                      do
                      {
                        redo = false;
                        keyVar.SetValueString(firstKey);
                        if (this.RefValueVar)
                        {
                          valueVar.SetValueReference(firstValue);
                        }
                        else
                        {
                          valueVar.SetValueSv(firstValue);
                        }

                        stack.Handler.Breaks = 0;
                        stack.Handler.Flag = UStackFlag.None;
                        if (stack.Handler.ExceptionTriggered)
                        {
                          actualGenerator.GeneratorFinish();
                          return;
                        }
                        stack.Spk.Execute(stack, this.VDecl);
                        if (stack.Handler.ExceptionTriggered)
                        {
                          actualGenerator.GeneratorFinish();
                          return;
                        }
                        switch (stack.Handler.Flag)
                        {
                          case UStackFlag.Continue:
                            if (stack.Handler.Breaks > 1)
                            {
                              stack.Handler.Breaks -= 1;
                              hitBreak = true;
                            }
                            else
                            {
                              stack.Handler.Flag = UStackFlag.None;
                              stack.Handler.Breaks = 0;
                            }
                            break;
                          case UStackFlag.Break:
                            if (stack.Handler.Breaks > 1)
                            {
                              stack.Handler.Breaks -= 1;
                              hitBreak = true;
                            }
                            else
                            {
                              hitBreak = true;
                              stack.Handler.Flag = UStackFlag.None;
                              stack.Handler.Breaks = 0;
                            }
                            break;
                          case UStackFlag.Redo:
                            stack.Handler.Flag = UStackFlag.None;
                            redo = true;
                            break;
                          case UStackFlag.Return:
                            actualGenerator.GeneratorFinish();
                            return;
                        }
                        if (redo)
                        {
                          actualGenerator.GeneratorFinish();
                        }
                      } while (redo);
                      if (hitBreak)
                      {
                        break;
                      }
                      i++;
                    }
                  }
                  actualGenerator.GeneratorFinish();
                }
              }
            }
            break;
          }
        }
      }
      else if (this.VOtherVar is USpkOpRegexMatch)
      {
        // Regex mode: the source expression is itself a match operation, and the loop runs over
        // the capture entries it produces rather than over a collection.
        var mainVar = this.VOtherVar;
        var theList = mainVar as USpkOpRegexMatch;
        if (theList == null)
        {
          return;
        }
        var newSpkMyRegex = theList.Regex;
        // Before matching, the matcher is pointed at the current stack and recompiled on every
        // run.
        newSpkMyRegex.Matcher.Stack = stack;
        newSpkMyRegex.Matcher.Recompile();
        var altSv = theList.Expr.GetSv(stack);
        // The loop variable is resolved once here and bound by reference to each capture entry in
        // turn.
        var mainSv = this.VMainVar.GetSv(stack);
        // An array subject is matched element by element, or key by key when ArrayMatchKeys is
        // set. Any other subject is matched once as a single value.
        if (altSv.Type == USvType.Array)
        {
          bool redo;
          do
          {
            redo = false;
            foreach (var kvp in altSv.GetArray().GetHash())
            {
              // Earlier captures are wiped before each match. This match's results are pushed
              // afterwards, before @groups is read.
              stack.Spk.WipeRegexCaptures(stack);
              // do regex match within foreach
              var resultSv = new UAv();
              var res = newSpkMyRegex.Matcher.DoMatch(
                resultSv,
                newSpkMyRegex.Matcher.ArrayMatchKeys ? new USv(kvp.Key) : kvp.Value);
              // A failed match ends the whole statement, including any elements not yet visited.
              if (!res)
              {
                return;
              }
              stack.Spk.PushRegexCaptures(resultSv, stack);
              var groupSize = UVariableTable.GetSvLocal("@groups", stack);
              var breakSignal = false;
              var i = 0;
              // @groups gives the number of capture entries, and the body runs once per entry,
              // with from and to applied separately for each element. For example, with 3 entries,
              // from 1 runs entries 1 and 2.
              var cnt = groupSize.ToInt64();
              if (this.Ptr >= cnt)
              {
                this.Ptr = 0;
              }

              for (var c = 0; c < cnt; c++)
              {
                if (i < this.Ptr)
                {
                  i++;
                  continue;
                }
                if (useTo && i > toVal)
                {
                  break;
                }
                stack.Handler.Breaks = 0;
                stack.Handler.Flag = UStackFlag.None;
                if (stack.Handler.ExceptionTriggered)
                {
                  return;
                }
                // Entry i is looked up by its decimal key, such as "0" or "1". The text is
                // formatted with the invariant culture, so culture settings cannot change it.
                mainSv.SetValueReference(resultSv.Get(i.ToString(CultureInfo.InvariantCulture)));
                stack.Spk.Execute(stack, this.VDecl);
                if (stack.Handler.ExceptionTriggered)
                {
                  return;
                }
                switch (stack.Handler.Flag)
                {
                  case UStackFlag.Continue:
                    if (stack.Handler.Breaks > 1)
                    {
                      stack.Handler.Breaks -= 1;
                      breakSignal = true;
                    }
                    else
                    {
                      stack.Handler.Flag = UStackFlag.None;
                      stack.Handler.Breaks = 0;
                    }
                    break;
                  case UStackFlag.Break:
                    if (stack.Handler.Breaks > 1)
                    {
                      stack.Handler.Breaks -= 1;
                      breakSignal = true;
                    }
                    else
                    {
                      breakSignal = true;
                      stack.Handler.Flag = UStackFlag.None;
                      stack.Handler.Breaks = 0;
                    }
                    break;
                  case UStackFlag.Redo:
                    stack.Handler.Flag = UStackFlag.None;
                    redo = true;
                    break;
                  case UStackFlag.Return:
                    return;
                }
                // Redo and break both leave the entry loop. After a redo the element loop is left
                // too, and the outer do/while starts matching again from the first element.
                if (redo || breakSignal)
                {
                  break;
                }
                i++;
              }
              if (redo)
              {
                break;
              }
              if (breakSignal)
              {
                break;
              }
            }
          } while (redo);
        }
        else
        {
          stack.Spk.WipeRegexCaptures(stack);
          // do regex match within foreach
          var resultSv = new UAv();
          // A non-array subject is matched once and then walked entry by entry. Here redo reruns
          // the body for the same entry instead of restarting.
          var res = newSpkMyRegex.Matcher.DoMatch(resultSv, altSv);
          if (!res)
          {
            return;
          }
          stack.Spk.PushRegexCaptures(resultSv, stack);
          var groupSize = UVariableTable.GetSvLocal("@groups", stack);
          var breakSignal = false;
          var i = 0;
          var cnt = groupSize.ToInt64();
          if (this.Ptr >= cnt)
          {
            this.Ptr = 0;
          }

          for (var c = 0; c < cnt; c++)
          {
            if (i < this.Ptr)
            {
              i++;
              continue;
            }
            if (useTo && i > toVal)
            {
              break;
            }
            bool redo;
            do
            {
              redo = false;
              mainSv.SetValueReference(resultSv.Get(i.ToString(CultureInfo.InvariantCulture)));
              stack.Handler.Breaks = 0;
              stack.Handler.Flag = UStackFlag.None;
              if (stack.Handler.ExceptionTriggered)
              {
                return;
              }
              stack.Spk.Execute(stack, this.VDecl);
              if (stack.Handler.ExceptionTriggered)
              {
                return;
              }
              switch (stack.Handler.Flag)
              {
                case UStackFlag.Continue:
                  if (stack.Handler.Breaks > 1)
                  {
                    stack.Handler.Breaks -= 1;
                    breakSignal = true;
                  }
                  else
                  {
                    stack.Handler.Flag = UStackFlag.None;
                    stack.Handler.Breaks = 0;
                  }
                  break;
                case UStackFlag.Break:
                  if (stack.Handler.Breaks > 1)
                  {
                    stack.Handler.Breaks -= 1;
                    breakSignal = true;
                  }
                  else
                  {
                    breakSignal = true;
                    stack.Handler.Flag = UStackFlag.None;
                    stack.Handler.Breaks = 0;
                  }
                  break;
                case UStackFlag.Redo:
                  stack.Handler.Flag = UStackFlag.None;
                  redo = true;
                  break;
                case UStackFlag.Return:
                  return;
              }
            } while (redo);
            if (breakSignal)
            {
              break;
            }
            i++;
          }
        }
      }
      else
      {
        // Single-variable mode: the loop variable and the source are each evaluated once, and a
        // null from either ends the statement.
        var mainSv = this.VMainVar.GetSv(stack);
        var otherSv = this.VOtherVar.GetSv(stack);
        if (mainSv == null || otherSv == null)
        {
          return;
        }
        // ReInit is applied to the loop variable once, before any branch binds it.
        mainSv.ReInit();
        switch (otherSv.Type)
        {
          // An error-valued source runs no iterations.
          case USvType.Error:
            return;
          case USvType.Binary:
          {
            var breakme = false;
            // Each byte of a binary source is bound as an integer from 0 to 255. Binding is by
            // value only, whatever RefMainVar says.
            var bin = otherSv.ToBinary();
            byte[] data = bin.Data;
            var cnt = data.Length;
            var c = 0;
            if (this.Ptr >= cnt)
            {
              this.Ptr = 0;
            }

            // m walks every byte, while c moves with it and drives the from and to tests.
            for (var m = -1; ++m < cnt;)
            {
              if (c < this.Ptr)
              {
                c++;
                continue;
              }
              if (useTo && c > toVal)
              {
                break;
              }
              bool redo;
              byte ptr = bin.Data[m];
              do
              {
                redo = false;
                mainSv.SetValueInt64(ptr);
                stack.Handler.Breaks = 0;
                stack.Handler.Flag = UStackFlag.None;
                if (stack.Handler.ExceptionTriggered)
                {
                  return;
                }
                stack.Spk.Execute(stack, this.VDecl);
                if (stack.Handler.ExceptionTriggered)
                {
                  return;
                }
                switch (stack.Handler.Flag)
                {
                  case UStackFlag.Continue:
                    if (stack.Handler.Breaks > 1)
                    {
                      stack.Handler.Breaks -= 1;
                      breakme = true;
                    }
                    else
                    {
                      stack.Handler.Flag = UStackFlag.None;
                      stack.Handler.Breaks = 0;
                    }
                    break;
                  case UStackFlag.Break:
                    if (stack.Handler.Breaks > 1)
                    {
                      stack.Handler.Breaks -= 1;
                      breakme = true;
                    }
                    else
                    {
                      breakme = true;
                      stack.Handler.Flag = UStackFlag.None;
                      stack.Handler.Breaks = 0;
                    }
                    break;
                  case UStackFlag.Redo:
                    stack.Handler.Flag = UStackFlag.None;
                    redo = true;
                    break;
                  case UStackFlag.Return:
                    return;
                }
              } while (redo);
              if (breakme)
              {
                break;
              }
              c++;
            }
            break;
          }
          case USvType.Object:
          {
            // Object sources are tried in this order: script class generator, host IUEnumerable,
            // IUIterator, IUGenerator, then a plain .NET array or enumerable.
            var actualObject = otherSv.GetObject<USpkClassInstance>();
            if (actualObject != null && actualObject.IsClass())
            {
              // This uses the same rewind, isvalid, next and finish protocol as key/value mode,
              // but each whole result is bound to the single variable.
              var stackGenerator = actualObject.Stack;
              using (var cll = new USpkComputableList())
              {
                var rewindFunc = USpkClassUtils.GetFunction(
                  actualObject,
                  "generatorrewind");
                if (rewindFunc == null)
                {
                  break;
                }
                var validFunc = USpkClassUtils.GetFunction(
                  actualObject,
                  "generatorisvalid");
                if (validFunc == null)
                {
                  break;
                }
                var nextFunc = USpkClassUtils.GetFunction(
                  actualObject,
                  "generatornext");
                if (nextFunc == null)
                {
                  break;
                }
                var finishFunc = USpkClassUtils.GetFunction(
                  actualObject,
                  "generatorfinish");
                if (finishFunc == null)
                {
                  break;
                }
                USpkFuncUtils.Execute(rewindFunc, cll, stackGenerator);
                var breaking = false;
                var i = 0;
                while (USpkFuncUtils.Execute(validFunc, cll, stackGenerator).ToBool())
                {
                  var svresult = USpkFuncUtils.Execute(
                    nextFunc,
                    cll,
                    stackGenerator);
                  // As in key/value mode, an exception on the generator's own stack leads to
                  // generatorfinish and is rethrown as USpkUnwind.
                  if (stackGenerator.Handler.ExceptionTriggered)
                  {
                    USpkFuncUtils.Execute(finishFunc, cll, stackGenerator);
                    throw new USpkUnwind(stackGenerator);
                  }
                  // Null results, and results of the Null type, are skipped without counting
                  // toward from and to.
                  if (svresult == null || svresult.Type == USvType.Null)
                  {
                    continue;
                  }
                  if (i < this.Ptr)
                  {
                    i++;
                    continue;
                  }
                  if (useTo && i > toVal)
                  {
                    break;
                  }
                  bool redo;
                  do
                  {
                    redo = false;
                    // Reference mode binds the variable to the generator's result with
                    // SetValueReference; otherwise SetValueSv assigns it.
                    if (this.RefMainVar)
                    {
                      mainSv.SetValueReference(svresult);
                    }
                    else
                    {
                      mainSv.SetValueSv(svresult);
                    }
                    stack.Handler.Breaks = 0;
                    stack.Handler.Flag = UStackFlag.None;
                    if (stack.Handler.ExceptionTriggered)
                    {
                      USpkFuncUtils.Execute(finishFunc, cll, stackGenerator);
                      return;
                    }
                    stack.Spk.Execute(stack, this.VDecl);
                    if (stack.Handler.ExceptionTriggered)
                    {
                      USpkFuncUtils.Execute(finishFunc, cll, stackGenerator);
                      return;
                    }
                    switch (stack.Handler.Flag)
                    {
                      case UStackFlag.Continue:
                        if (stack.Handler.Breaks > 1)
                        {
                          stack.Handler.Breaks -= 1;
                          breaking = true;
                        }
                        else
                        {
                          stack.Handler.Flag = UStackFlag.None;
                          stack.Handler.Breaks = 0;
                        }
                        break;
                      case UStackFlag.Break:
                        if (stack.Handler.Breaks > 1)
                        {
                          stack.Handler.Breaks -= 1;
                          breaking = true;
                        }
                        else
                        {
                          breaking = true;
                          stack.Handler.Flag = UStackFlag.None;
                          stack.Handler.Breaks = 0;
                        }
                        break;
                      case UStackFlag.Redo:
                        stack.Handler.Flag = UStackFlag.None;
                        redo = true;
                        break;
                      case UStackFlag.Return:
                        USpkFuncUtils.Execute(finishFunc, cll, stackGenerator);
                        return;
                    }
                    if (redo)
                    {
                      USpkFuncUtils.Execute(finishFunc, cll, stackGenerator);
                    }
                  } while (redo);
                  if (breaking)
                  {
                    break;
                  }
                  i++;
                }
                USpkFuncUtils.Execute(finishFunc, cll, stackGenerator);
              }
            }
            else
            {
              var actualEnumerable = otherSv.GetObject<IUEnumerable>();
              if (actualEnumerable != null && actualEnumerable.IsIEnumerable())
              {
                // For a dynamic enumerable, each item is wrapped as UDynamic inside UOv. Items
                // that are already USv are used as they are, and all others go through the USv
                // constructor.
                var isDynamic = actualEnumerable.IsIEnumerableDynamic();
                var breaking = false;
                var i = 0;
                foreach (var obj in actualEnumerable.GetIEnumerable())
                {
                  USv sv;
                  if (isDynamic)
                  {
                    sv = new USv(new UOv(new UDynamic(obj)));
                  }
                  else if (obj is USv)
                  {
                    sv = obj as USv;
                  }
                  else
                  {
                    sv = new USv(obj);
                  }
                  // Items are still drawn from the enumerable while being skipped, because
                  // skipping only counts them.
                  if (i < this.Ptr)
                  {
                    i++;
                    continue;
                  }
                  if (useTo && i > toVal)
                  {
                    // Past the end index the statement returns. Nothing follows the switch, so
                    // this ends the walk just as a break would.
                    return;
                  }
                  bool redo;
                  do
                  {
                    redo = false;
                    if (this.RefMainVar)
                    {
                      mainSv.SetValueReference(sv);
                    }
                    else
                    {
                      mainSv.SetValueSv(sv);
                    }
                    stack.Handler.Breaks = 0;
                    stack.Handler.Flag = UStackFlag.None;
                    if (stack.Handler.ExceptionTriggered)
                    {
                      return;
                    }
                    stack.Spk.Execute(stack, this.VDecl);
                    if (stack.Handler.ExceptionTriggered)
                    {
                      return;
                    }
                    switch (stack.Handler.Flag)
                    {
                      case UStackFlag.Continue:
                        if (stack.Handler.Breaks > 1)
                        {
                          stack.Handler.Breaks -= 1;
                          breaking = true;
                        }
                        else
                        {
                          stack.Handler.Flag = UStackFlag.None;
                          stack.Handler.Breaks = 0;
                        }
                        break;
                      case UStackFlag.Break:
                        if (stack.Handler.Breaks > 1)
                        {
                          stack.Handler.Breaks -= 1;
                          breaking = true;
                        }
                        else
                        {
                          breaking = true;
                          stack.Handler.Flag = UStackFlag.None;
                          stack.Handler.Breaks = 0;
                        }
                        break;
                      case UStackFlag.Redo:
                        stack.Handler.Flag = UStackFlag.None;
                        redo = true;
                        break;
                      case UStackFlag.Return:
                        return;
                    }
                  } while (redo);
                  if (breaking)
                  {
                    return;
                  }
                  i++;
                }
              }
              else
              {
                var actualIterator = otherSv.GetObject<IUIterator>();
                if (actualIterator != null && actualIterator.IsIterator())
                {
                  actualIterator.IteratorRewind();
                  var breaking = false;
                  var i = 0;
                  while (actualIterator.IteratorValid())
                  {
                    // IteratorNext is called before the from test, so skipped positions are
                    // consumed.
                    var svresult = actualIterator.IteratorNext();
                    if (i < this.Ptr)
                    {
                      i++;
                      continue;
                    }
                    if (useTo && i > toVal)
                    {
                      return;
                    }
                    bool redo;
                    do
                    {
                      redo = false;
                      if (this.RefMainVar)
                      {
                        mainSv.SetValueReference(svresult);
                      }
                      else
                      {
                        mainSv.SetValueSv(svresult);
                      }
                      stack.Handler.Breaks = 0;
                      stack.Handler.Flag = UStackFlag.None;
                      if (stack.Handler.ExceptionTriggered)
                      {
                        return;
                      }
                      stack.Spk.Execute(stack, this.VDecl);
                      if (stack.Handler.ExceptionTriggered)
                      {
                        return;
                      }
                      switch (stack.Handler.Flag)
                      {
                        case UStackFlag.Continue:
                          if (stack.Handler.Breaks > 1)
                          {
                            stack.Handler.Breaks -= 1;
                            breaking = true;
                          }
                          else
                          {
                            stack.Handler.Flag = UStackFlag.None;
                            stack.Handler.Breaks = 0;
                          }
                          break;
                        case UStackFlag.Break:
                          if (stack.Handler.Breaks > 1)
                          {
                            stack.Handler.Breaks -= 1;
                            breaking = true;
                          }
                          else
                          {
                            breaking = true;
                            stack.Handler.Flag = UStackFlag.None;
                            stack.Handler.Breaks = 0;
                          }
                          break;
                        case UStackFlag.Redo:
                          stack.Handler.Flag = UStackFlag.None;
                          redo = true;
                          break;
                        case UStackFlag.Return:
                          return;
                      }
                    } while (redo);
                    if (breaking)
                    {
                      return;
                    }
                    i++;
                  }
                  return;
                }
                else
                {
                  var actualGenerator = otherSv.GetObject<IUGenerator>();
                  if (actualGenerator != null && actualGenerator.IsGenerator())
                  {
                    actualGenerator.GeneratorRewind();
                    var breaking = false;
                    var i = 0;
                    while (actualGenerator.GeneratorIsValid())
                    {
                      var svresult = actualGenerator.GeneratorNext();
                      // A null result is skipped without counting toward from and to.
                      if (svresult == null)
                      {
                        continue;
                      }
                      if (i < this.Ptr)
                      {
                        i++;
                        continue;
                      }
                      if (useTo && i > toVal)
                      {
                        break;
                      }
                      bool redo;
                      do
                      {
                        redo = false;
                        if (this.RefMainVar)
                        {
                          mainSv.SetValueReference(svresult);
                        }
                        else
                        {
                          mainSv.SetValueSv(svresult);
                        }
                        stack.Handler.Breaks = 0;
                        stack.Handler.Flag = UStackFlag.None;
                        if (stack.Handler.ExceptionTriggered)
                        {
                          actualGenerator.GeneratorFinish();
                          return;
                        }
                        stack.Spk.Execute(stack, this.VDecl);
                        if (stack.Handler.ExceptionTriggered)
                        {
                          actualGenerator.GeneratorFinish();
                          return;
                        }
                        switch (stack.Handler.Flag)
                        {
                          case UStackFlag.Continue:
                            if (stack.Handler.Breaks > 1)
                            {
                              stack.Handler.Breaks -= 1;
                              breaking = true;
                            }
                            else
                            {
                              stack.Handler.Flag = UStackFlag.None;
                              stack.Handler.Breaks = 0;
                            }
                            break;
                          case UStackFlag.Break:
                            if (stack.Handler.Breaks > 1)
                            {
                              stack.Handler.Breaks -= 1;
                              breaking = true;
                            }
                            else
                            {
                              breaking = true;
                              stack.Handler.Flag = UStackFlag.None;
                              stack.Handler.Breaks = 0;
                            }
                            break;
                          case UStackFlag.Redo:
                            stack.Handler.Flag = UStackFlag.None;
                            redo = true;
                            break;
                          case UStackFlag.Return:
                            actualGenerator.GeneratorFinish();
                            return;
                        }
                        if (redo)
                        {
                          actualGenerator.GeneratorFinish();
                        }
                      } while (redo);
                      if (breaking)
                      {
                        break;
                      }
                      i++;
                    }
                    actualGenerator.GeneratorFinish();
                  }
                  else
                  {
                    // Any other object is passed as its wrapped .NET value to DoGenericObject,
                    // which walks arrays and enumerables and ignores everything else.
                    var v = otherSv.GetObject().Object();
                    this.DoGenericObject(stack, mainSv, this.Ptr, useTo, toVal, v);
                  }
                }
              }
            }
            break;
          }
          case USvType.Array:
          {
            if (otherSv.Type != USvType.Array)
            {
              return;
            }
            var breakme = false;
            var arr = otherSv.GetArray();
            var i = 0;
            // A start at or past the count falls back to 0, as elsewhere.
            if (this.Ptr >= arr.Count)
            {
              this.Ptr = 0;
            }
            foreach (var kvp in arr.GetHash())
            {
              if (i < this.Ptr)
              {
                i++;
                continue;
              }
              if (useTo && i > toVal)
              {
                break;
              }
              bool redo;
              do
              {
                redo = false;
                // Reference mode binds the variable to the element held in the array; otherwise
                // SetValueSv assigns it.
                if (this.RefMainVar)
                {
                  mainSv.SetValueReference(kvp.Value);
                }
                else
                {
                  mainSv.SetValueSv(kvp.Value);
                }
                stack.Handler.Breaks = 0;
                stack.Handler.Flag = UStackFlag.None;
                if (stack.Handler.ExceptionTriggered)
                {
                  return;
                }
                stack.Spk.Execute(stack, this.VDecl);
                if (stack.Handler.ExceptionTriggered)
                {
                  return;
                }
                switch (stack.Handler.Flag)
                {
                  case UStackFlag.Continue:
                    if (stack.Handler.Breaks > 1)
                    {
                      stack.Handler.Breaks -= 1;
                      breakme = true;
                    }
                    else
                    {
                      stack.Handler.Flag = UStackFlag.None;
                      stack.Handler.Breaks = 0;
                    }
                    break;
                  case UStackFlag.Break:
                    if (stack.Handler.Breaks > 1)
                    {
                      stack.Handler.Breaks -= 1;
                      breakme = true;
                    }
                    else
                    {
                      breakme = true;
                      stack.Handler.Flag = UStackFlag.None;
                      stack.Handler.Breaks = 0;
                    }
                    break;
                  case UStackFlag.Redo:
                    stack.Handler.Flag = UStackFlag.None;
                    redo = true;
                    break;
                  case UStackFlag.Return:
                    return;
                }
              } while (redo);
              if (breakme)
              {
                return;
              }
              i++;
            }
            break;
          }
          // Every other type is turned into text with ToString and walked character by character
          // through a UCharPtr over that text.
          default:
          {
            var breakme = false;
            var str = otherSv.ToString();
            var strLen = str.Length;
            var i = 0;
            if (this.Ptr >= strLen)
            {
              this.Ptr = 0;
            }
            // A single USv, v, is reused for every character. In reference mode the loop variable
            // refers to v, so the body's change to it can be read back after the body.
            var v = new USv();
            using (UCharPtr cP = new UCharPtr(str))
            {
              for (var c = -1; ++c < strLen;)
              {
                if (i < this.Ptr)
                {
                  i++;
                  continue;
                }
                if (useTo && i > toVal)
                {
                  return;
                }
                // The character is read before the redo loop, so a redo binds the same character
                // again.
                var chr = cP[c];
                bool redo;
                do
                {
                  redo = false;
                  v.SetValueChar(chr);
                  if (this.RefMainVar)
                  {
                    mainSv.SetValueReference(v);
                  }
                  else
                  {
                    // Without reference mode the variable receives only the character, by value.
                    mainSv.SetValueChar((char)v);
                  }
                  stack.Handler.Breaks = 0;
                  stack.Handler.Flag = UStackFlag.None;
                  if (stack.Handler.ExceptionTriggered)
                  {
                    return;
                  }
                  stack.Spk.Execute(stack, this.VDecl);
                  // In reference mode, v's current character is stored into the buffer at position
                  // i. This is the same position as c, because i and c start together and advance
                  // together.
                  if (this.RefMainVar)
                  {
                    char ch = v.ToChar();
                    cP[i] = ch;
                  }
                  if (stack.Handler.ExceptionTriggered)
                  {
                    return;
                  }
                  switch (stack.Handler.Flag)
                  {
                    case UStackFlag.Continue:
                      if (stack.Handler.Breaks > 1)
                      {
                        stack.Handler.Breaks -= 1;
                        breakme = true;
                      }
                      else
                      {
                        stack.Handler.Flag = UStackFlag.None;
                        stack.Handler.Breaks = 0;
                      }
                      break;
                    case UStackFlag.Break:
                      if (stack.Handler.Breaks > 1)
                      {
                        stack.Handler.Breaks -= 1;
                        breakme = true;
                      }
                      else
                      {
                        breakme = true;
                        stack.Handler.Flag = UStackFlag.None;
                        stack.Handler.Breaks = 0;
                      }
                      break;
                    case UStackFlag.Redo:
                      stack.Handler.Flag = UStackFlag.None;
                      redo = true;
                      break;
                    case UStackFlag.Return:
                      return;
                  }
                } while (redo);
                if (breakme)
                {
                  return;
                }
                i++;
              }
            }

            break;
          }
        }
      }
    }

    /// <summary>
    /// Turns a host .NET object into a System.Array and cuts it into groups for a USpkList loop
    /// variable, as the flat array branch of Execute does. A .NET array is used directly, and any
    /// other IEnumerable is materialised with Cast&lt;object&gt;().ToArray(). Anything else gives
    /// no iterations.
    /// </summary>
    private void DoForeacGenericList(UStack stack, int toVal, bool useTo, USpkList theList, object o)
    {
      Array theArray = null;
      var actaulObj = o;
      var objType = actaulObj.GetType();
      if (objType.IsArray && typeof(Array).IsAssignableFrom(objType))
      {
        theArray = actaulObj as Array;
      }
      else if (typeof(IEnumerable).IsAssignableFrom(objType))
      {
        var actualEnumerable = actaulObj as IEnumerable;
        if (actualEnumerable != null)
        {
          // An object[] is reused as it is; other enumerables are enumerated once into a new
          // array.
          theArray = actualEnumerable as object[] ?? actualEnumerable.Cast<object>().ToArray();
        }
      }
      if (theArray == null)
      {
        return;
      }
      var breaking = false;
      // A list without variables would never advance c, so the method returns first.
      var multimany = theList.Args.Count;
      if (multimany <= 0)
      {
        return;
      }
      // Ptr and toVal are scaled from groups to value positions. Ptr is not reset here, so a start
      // group at or past the end gives no iterations.
      this.Ptr *= multimany;
      toVal *= multimany;
      var newArr = new USv();
      newArr.SetValueArray();
      var directArray = newArr.GetArray();
      var c = 0;
      while (c < theArray.Length)
      {
        if (c < this.Ptr)
        {
          c++;
          continue;
        }
        if (useTo && c > toVal)
        {
          break;
        }
        bool redo;
        do
        {
          redo = false;
          // directArray is cleared and refilled on every pass, including a redo, before it is
          // handed to the list.
          directArray.Clear(false);
          for (var d = 0; d < multimany; d++)
          {
            if (c + d < theArray.Length)
            {
              var obj = theArray.GetValue(c + d);
              // Each .NET value is wrapped through the USv constructor, and positions past the end
              // get empty USv values.
              directArray.Push(new USv(obj));
            }
            else
            {
              directArray.Push(new USv());
            }
          }
          theList.ArrValue = newArr;
          theList.GetSv(stack);
          stack.Handler.Breaks = 0;
          stack.Handler.Flag = UStackFlag.None;
          if (stack.Handler.ExceptionTriggered)
          {
            return;
          }
          stack.Spk.Execute(stack, this.VDecl);
          if (stack.Handler.ExceptionTriggered)
          {
            return;
          }
          switch (stack.Handler.Flag)
          {
            case UStackFlag.Continue:
              if (stack.Handler.Breaks > 1)
              {
                stack.Handler.Breaks -= 1;
                breaking = true;
              }
              else
              {
                stack.Handler.Flag = UStackFlag.None;
                stack.Handler.Breaks = 0;
              }
              break;
            case UStackFlag.Break:
              if (stack.Handler.Breaks > 1)
              {
                stack.Handler.Breaks -= 1;
                breaking = true;
              }
              else
              {
                breaking = true;
                stack.Handler.Flag = UStackFlag.None;
                stack.Handler.Breaks = 0;
              }
              break;
            case UStackFlag.Redo:
              stack.Handler.Flag = UStackFlag.None;
              redo = true;
              break;
            case UStackFlag.Return:
              return;
          }
        } while (redo);
        if (breaking)
        {
          break;
        }
        // Moves to the next group, as in the flat array branch.
        c += multimany;
      }
    }

    /// <summary>
    /// Turns a .NET array or IEnumerable into an Array for DoForeachGenericArray; other objects run
    /// no iterations. A non-array enumerable is copied into a new array by ToArray, so reference
    /// write-backs land in that copy, while a real array is written in place.
    /// </summary>
    private void
      DoGenericObject(UStack stack, USv mainSv, int ptr, bool useTo, int toVal, object o)
    {
      var actaulObj = o;
      var objType = actaulObj.GetType();
      if (objType.IsArray && typeof(Array).IsAssignableFrom(objType))
      {
        var checkMe = actaulObj as Array;
        if (checkMe == null)
        {
          return;
        }
        Array tmpObj = checkMe;
        DoForeachGenericArray(stack, mainSv, ptr, useTo, toVal, ref tmpObj);
      }
      else if (typeof(IEnumerable).IsAssignableFrom(objType))
      {
        var checkMe = actaulObj as IEnumerable;
        if (checkMe == null)
        {
          return;
        }
        // An object[] would already have matched the array test above, so this line always builds
        // a fresh array from the enumeration.
        var tmpObj = checkMe as object[] ?? checkMe.Cast<object>().ToArray();
        var arr = tmpObj as Array;
        DoForeachGenericArray(stack, mainSv, ptr, useTo, toVal, ref arr);
      }
    }

    /// <summary>
    /// Walks arr and binds each element to mainSv. ptr is a local copy, so resetting it to 0 when
    /// it is not below the length leaves the Ptr field unchanged.
    /// </summary>
    private void DoForeachGenericArray(UStack stack,
      USv mainSv,
      int ptr,
      bool useTo,
      int toVal,
      ref Array arr)
    {
      var breakme = false;
      var i = 0;
      if (ptr >= arr.Length)
      {
        ptr = 0;
      }
      foreach (var o in arr)
      {
        if (i < ptr)
        {
          i++;
          continue;
        }
        if (useTo && i > toVal)
        {
          break;
        }
        // Each element is wrapped once in sv, and that same sv is bound again on a redo.
        var sv = new USv(o);
        var svType = o != null ? o.GetType() : null;
        bool redo;
        do
        {
          redo = false;
          if (this.RefMainVar)
          {
            mainSv.SetValueReference(sv);
          }
          else
          {
            mainSv.SetValueSv(sv);
          }
          stack.Handler.Breaks = 0;
          stack.Handler.Flag = UStackFlag.None;
          if (stack.Handler.ExceptionTriggered)
          {
            return;
          }
          stack.Spk.Execute(stack, this.VDecl);
          // A reference loop variable writes the body's value back into the host array. It does
          // this only when converting to the element's original .NET type gives exactly that type;
          // otherwise the element is left as it was. svType is taken before the body runs, so a
          // null element has no type and is not written back.
          if (this.RefMainVar && svType != null)
          {
            var newObj = sv.ToObject(svType);
            if (newObj.GetType() == svType)
            {
              // The new value is written at index i, which matches the element's position because
              // i counts every element, skipped or run.
              arr.SetValue(newObj, i);
            }
          }
          if (stack.Handler.ExceptionTriggered)
          {
            return;
          }
          switch (stack.Handler.Flag)
          {
            case UStackFlag.Continue:
              if (stack.Handler.Breaks > 1)
              {
                stack.Handler.Breaks -= 1;
                breakme = true;
              }
              else
              {
                stack.Handler.Flag = UStackFlag.None;
                stack.Handler.Breaks = 0;
              }
              break;
            case UStackFlag.Break:
              if (stack.Handler.Breaks > 1)
              {
                stack.Handler.Breaks -= 1;
                breakme = true;
              }
              else
              {
                breakme = true;
                stack.Handler.Flag = UStackFlag.None;
                stack.Handler.Breaks = 0;
              }
              break;
            case UStackFlag.Redo:
              stack.Handler.Flag = UStackFlag.None;
              redo = true;
              break;
            case UStackFlag.Return:
              return;
          }
        } while (redo);
        if (breakme)
        {
          return;
        }
        i++;
      }
    }

    /// <summary>
    /// Writes the body first, then the four expressions in a fixed order, which Unserialize reads
    /// back in the same order. VMainVar and the mode flags are not written, because Init rebuilds
    /// them from VMainVarOrig.
    /// </summary>
    public override void Serialize(UByteBuffer stream)
    {
      this.VDecl.Serialize(stream);
      // VMainVarOrig, VFrom and VTo can be null for forms without a loop variable or index, and
      // they go through the same writer as VOtherVar.
      stream.AppendPBinaryN(USpkComputable.ToBinarySafe(VMainVarOrig));
      stream.AppendPBinaryN(USpkComputable.ToBinarySafe(VOtherVar));
      stream.AppendPBinaryN(USpkComputable.ToBinarySafe(VFrom));
      stream.AppendPBinaryN(USpkComputable.ToBinarySafe(VTo));
    }

    /// <summary>
    /// Reads back the layout written by Serialize, then calls Init to recompute VMainVar, KeyVar,
    /// ValueVar and the mode flags. Without that call the node would keep the unset state left by
    /// the parameterless constructor.
    /// </summary>
    public override void Unserialize(UByteBuffer stream)
    {
      // VDecl must already exist here; the parameterless constructor creates it as an empty list.
      this.VDecl.Unserialize(stream);
      this.VMainVarOrig = USpkComputable.FromBinarySafe(stream.ReadPBinaryN());
      this.VOtherVar = USpkComputable.FromBinarySafe(stream.ReadPBinaryN());
      this.VFrom = USpkComputable.FromBinarySafe(stream.ReadPBinaryN());
      this.VTo = USpkComputable.FromBinarySafe(stream.ReadPBinaryN());
      this.Init();
    }
  }
}
