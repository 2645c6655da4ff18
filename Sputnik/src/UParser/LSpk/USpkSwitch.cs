/*
 * Executes a switch or select block over a list of cases. Init derives CaseList, the default case
 * Def and DefaultFall, the index of the case after the default, and Unserialize calls it again
 * after loading. ExecuteActual is a loop over ExecuteStep states. It scans cases from an index and
 * runs a body when the case matches or when control falls through from the case before, and it
 * runs the default when the scan ends without a finished match. It also handles jumps that a body
 * requests through stack.Handler.ContinueTo with names beginning "_case". Loop-control flags on
 * stack.Handler are either consumed here or left for enclosing statements, depending on their kind
 * and on the Breaks count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk
{
    public class USpkSwitch : USpkComputable
    {
        /// <summary>
        /// None is what the parameterless constructor leaves until Unserialize sets the stored
        /// type. At the first case expression it reaches, ExecuteActual returns for a type that is
        /// neither Switch nor Select.
        /// </summary>
        public enum USpkSwitchType : byte { None, Switch, Select }

        /// <summary>
        /// States of the ExecuteActual loop. NotFound is handled by its default branch, which
        /// raises a warning.
        /// </summary>
        private enum ExecuteStep { Restart, Cases, Default, Jump, NotFound }

        /// <summary>
        /// Value expression for a Switch, null for a Select, which is why Serialize writes it with
        /// ToBinarySafe.
        /// </summary>
        public USpkComputable Cmp;

        public USpkCaseList Cases;

        /// <summary>
        /// Holds only the USpkCase items of Cases, in source order. Numbered jumps and DefaultFall
        /// are indexes into this list.
        /// </summary>
        public List<USpkCase> CaseList;

        public USpkSwitchType SwitchType;

        public string TypeStr;

        /// <summary>
        /// The first default case. ExecuteActual runs it on its own, not during the case scan.
        /// </summary>
        public USpkCase Def;

        /// <summary>
        /// Index of the case just after the default, or -1 when the default is last or absent. For
        /// example, cases [1, default, 2] give 2.
        /// </summary>
        public int DefaultFall;

        [Rule("<Normal Stm> ::= ~Switch ~'(' <Expression> ~')' ~'{' <Case List> ~'}'")]
        public USpkSwitch(USpkComputable cmp, USpkCaseList caseList)
            : this(USpkSwitchType.Switch, caseList)
        {
            this.Cmp = cmp;
        }

        public USpkSwitch(USpkSwitchType type, USpkCaseList caseList)
        {
            this.Cmp = null;
            this.SwitchType = type;
            this.Cases = caseList;
            this.Init();
        }

        public USpkSwitch()
        {
            this.Cmp = null;
            this.SwitchType = USpkSwitchType.None;
            this.Cases = null;
        }

        public override IToken Token
        {
            get
            {
                return this;
            }
        }

        public override USpkComputableType Type
        {
            get
            {
                return USpkComputableType.Generic;
            }
        }

        public void Init()
        {
            // OfType skips any entry that is not a USpkCase.
            this.CaseList = Enumerable.OfType<USpkCase>(this.Cases.ComputableList.Computables).ToList();
            switch (this.SwitchType)
            {
                case USpkSwitchType.Switch:
                    this.TypeStr = "Switch";
                    break;
                case USpkSwitchType.Select:
                    this.TypeStr = "Select";
                    break;
                default:
                    this.TypeStr = "Error";
                    break;
            }
            int num = this.CaseList.Count<USpkCase>((USpkCase c) => c.IsDefault);
            // More than one default counts as a parse error only while UParserInfo.Spk is set.
            // Otherwise Def ends up as the first default.
            if (num > 1 && UParserInfo.Spk != null)
            {
                string message = "There should only be one dafault statement in a " + this.TypeStr;
                UParserInfo.Spk.ThrowParseException(message, new object[0]);
            }
            this.Def = null;
            this.DefaultFall = -1;
            bool flag = false;
            int num2 = 0;
            // flag turns true at the default, and the next iteration records its index and stops
            // the loop.
            foreach (USpkCase item in this.CaseList)
            {
                if (flag)
                {
                    this.DefaultFall = num2;
                    break;
                }
                if (item.IsDefault)
                {
                    this.Def = item;
                    flag = true;
                }
                num2++;
            }
        }

        public override void Execute(UStack stack)
        {
            this.ExecuteActual(stack);
            // Jumps aimed at this switch ("_case...") are used up here, with the continue flag
            // they set; any other ContinueTo target is left for enclosing statements.
            if (!string.IsNullOrEmpty(stack.Handler.ContinueTo))
            {
                if (stack.Handler.ContinueTo.StartsWith("_case"))
                {
                    stack.Handler.ResetContinue();
                }
            }
        }

        public void ExecuteActual(UStack stack)
        {
            USv cmpSv = null;
            bool fallThrough = false;
            bool breakOut = false;
            bool matched = false;
            bool forced = false;
            bool defaultRan = false;
            int index = 0;
            string jumpName = null;
            ExecuteStep step = ExecuteStep.Restart;
            while (true)
            {
                switch (step)
                {
                    case ExecuteStep.Restart:
                        {
                            fallThrough = false;
                            breakOut = false;
                            matched = false;
                            forced = false;
                            defaultRan = false;
                            // A Switch evaluates its value once per pass, so a "_case@start" jump,
                            // which comes back here, evaluates it again. A Select has no value.
                            cmpSv = (this.SwitchType == USpkSwitchType.Switch) ? this.Cmp.GetSv(stack) : null;
                            index = 0;
                            jumpName = null;
                            step = ExecuteStep.Cases;
                            break;
                        }
                    case ExecuteStep.Cases:
                        {
                            bool jumped = false;
                            // index is not reset here, so after a jump or a default fall-through
                            // the scan resumes at the chosen case.
                            while (index < this.CaseList.Count)
                            {
                                USpkCase uSpkCase = this.CaseList[index];
                                // A case with several expressions is entered through the first one
                                // that passes the check below. A case with an empty expression
                                // list is passed over.
                                foreach (USpkComputable current in uSpkCase.Cmp.Computables)
                                {
                                    bool isMatch;
                                    if (this.SwitchType == USpkSwitchType.Switch)
                                    {
                                        // Each expression is evaluated, including a regex or range
                                        // that is handled specially below.
                                        USv sv = current.GetSv(stack);
                                        bool patternMatch = false;
                                        if (current is USpkRegexMatch)
                                        {
                                            USpkRegexMatch uSpkRegexMatch = current as USpkRegexMatch;
                                            // The matcher is bound to this stack and recompiled
                                            // before use. Earlier captures are wiped, and the new
                                            // ones are pushed whether or not it matched.
                                            uSpkRegexMatch.Matcher.Stack = stack;
                                            uSpkRegexMatch.Matcher.Recompile();
                                            stack.Spk.WipeRegexCaptures(stack);
                                            UAv uAv = new UAv();
                                            patternMatch = uSpkRegexMatch.Matcher.DoMatch(uAv, cmpSv);
                                            stack.Spk.PushRegexCaptures(uAv, stack);
                                            uAv.ClearNoDispose();
                                            uAv.Dispose();
                                        }
                                        else if (current is USpkOpRange)
                                        {
                                            USpkOpRange uSpkOpRange = current as USpkOpRange;
                                            if (uSpkOpRange.Range.IsPatternUsingNum)
                                            {
                                                // Numeric ranges compare the character code of the
                                                // value, with the bounds taken in either order, so
                                                // 'z'..'a' accepts the same as 'a'..'z'.
                                                char ch = cmpSv.ToChar();
                                                long min = Math.Min(uSpkOpRange.Range.BeginNum, uSpkOpRange.Range.EndNum);
                                                long max = Math.Max(uSpkOpRange.Range.BeginNum, uSpkOpRange.Range.EndNum);
                                                patternMatch = (ch >= min && ch <= max);
                                            }
                                            else
                                            {
                                                // Other ranges are expanded to an array, and the
                                                // value must equal one of its elements.
                                                patternMatch = Enumerable.Any<KeyValuePair<string, USv>>(uSpkOpRange.Range.GetSvArray(stack).GetArray().GetHash(), (KeyValuePair<string, USv> i) => cmpSv == i.Value);
                                            }
                                        }
                                        else if (sv.Type == USvType.Array)
                                        {
                                            // An expression whose value is an array matches when
                                            // any element equals the switch value.
                                            patternMatch = Enumerable.Any<KeyValuePair<string, USv>>(sv.GetArray().GetHash(), (KeyValuePair<string, USv> i) => cmpSv == i.Value);
                                        }
                                        // Plain equality is tested for every expression as well,
                                        // so either a pattern hit or an equal value is enough.
                                        bool equal = cmpSv == sv;
                                        isMatch = patternMatch | equal;
                                    }
                                    else if (this.SwitchType == USpkSwitchType.Select)
                                    {
                                        // A Select case is entered when its expression is true.
                                        // There is no switch value.
                                        isMatch = current.GetSv(stack).IsTrue();
                                    }
                                    else
                                    {
                                        return;
                                    }
                                    // An expression is skipped only when nothing forces its case:
                                    // no forced target, no jump set, no fall-through from the
                                    // previous case, and no match.
                                    if (!forced && string.IsNullOrEmpty(stack.Handler.ContinueTo) && !fallThrough && !isMatch)
                                    {
                                        continue;
                                    }
                                    // @casestate tells the body whether the case really matched,
                                    // so it is false when the case was reached by fall-through or
                                    // a jump.
                                    UVariableTable.SetSvLocalRef("@casestate", new USv(isMatch), stack);
                                    matched = true;
                                    // The loop lets a Redo flag run the body again. Breaks and
                                    // Flag are cleared before every run.
                                    while (true)
                                    {
                                        stack.Handler.Breaks = 0;
                                        stack.Handler.Flag = UStackFlag.None;
                                        stack.Spk.Execute(stack, uSpkCase.StmList.ComputableList);
                                        if (!string.IsNullOrEmpty(stack.Handler.ContinueTo))
                                        {
                                            // A jump request leaves the scan at once and is
                                            // resolved in the Jump step.
                                            jumped = true;
                                            break;
                                        }
                                        fallThrough = true;
                                        if (stack.Handler.ExceptionTriggered)
                                        {
                                            return;
                                        }
                                        UStackFlag caseFlag = stack.Handler.Flag;
                                        if (caseFlag == UStackFlag.Redo)
                                        {
                                            continue;
                                        }
                                        // Continue and Return are left on the handler for an
                                        // enclosing loop or function.
                                        if (caseFlag == UStackFlag.Continue || caseFlag == UStackFlag.Return)
                                        {
                                            return;
                                        }
                                        if (caseFlag == UStackFlag.Break)
                                        {
                                            // Breaks counts levels. With break 2 it is 2, this
                                            // switch uses one level, and the remaining 1 is passed
                                            // out by returning with the flag still set.
                                            stack.Handler.Breaks--;
                                            if (stack.Handler.Breaks > 0)
                                            {
                                                return;
                                            }
                                            stack.Handler.Breaks = 0;
                                            stack.Handler.Flag = UStackFlag.None;
                                            // A break that ends at this switch stops the scan and
                                            // turns off fall-through, so the end check returns
                                            // without running the default.
                                            breakOut = true;
                                            fallThrough = false;
                                        }
                                        break;
                                    }
                                    if (jumped)
                                    {
                                        break;
                                    }
                                    if (stack.Handler.Flag == UStackFlag.Break || stack.Handler.Flag == UStackFlag.Continue || stack.Handler.Flag == UStackFlag.Redo)
                                    {
                                        fallThrough = false;
                                        stack.Handler.Flag = UStackFlag.None;
                                        break;
                                    }
                                    // The body has run once for this case, so the case's other
                                    // expressions are neither tested nor run again on fall-through.
                                    break;
                                }
                                // Without a jump or a break the scan moves on. Because fallThrough
                                // is true once a body has run, the next case runs too.
                                if (jumped || breakOut)
                                {
                                    break;
                                }
                                index++;
                            }
                            if (jumped)
                            {
                                step = ExecuteStep.Jump;
                                break;
                            }
                            // A matched case that ended with break finishes the switch, as does the
                            // end after the default has run; without a match, or if fall-through
                            // reached the end, the default runs.
                            if ((defaultRan || matched && !fallThrough) && string.IsNullOrEmpty(stack.Handler.ContinueTo))
                            {
                                return;
                            }
                            step = ExecuteStep.Default;
                            break;
                        }
                    case ExecuteStep.Default:
                        {
                            // A missing or empty default ends the switch.
                            if (this.Def == null || this.Def.StmList == null || this.Def.StmList.ComputableList.Count <= 0)
                            {
                                return;
                            }
                            stack.Handler.Breaks = 0;
                            stack.Handler.Flag = UStackFlag.None;
                            // Recording that the default ran lets a later scan that reaches the
                            // end return instead of running the default again.
                            defaultRan = true;
                            stack.Spk.Execute(stack, this.Def.StmList.ComputableList);
                            if (!string.IsNullOrEmpty(stack.Handler.ContinueTo))
                            {
                                step = ExecuteStep.Jump;
                                break;
                            }
                            if (stack.Handler.ExceptionTriggered)
                            {
                                return;
                            }
                            fallThrough = true;
                            UStackFlag defaultFlag = stack.Handler.Flag;
                            // Redo leaves step at Default, so the default body runs again.
                            if (defaultFlag == UStackFlag.Redo)
                            {
                                break;
                            }
                            if (defaultFlag == UStackFlag.Continue || defaultFlag == UStackFlag.Return)
                            {
                                return;
                            }
                            if (defaultFlag == UStackFlag.Break)
                            {
                                stack.Handler.Breaks--;
                                if (stack.Handler.Breaks > 0)
                                {
                                    return;
                                }
                                stack.Handler.Breaks = 0;
                                fallThrough = false;
                            }
                            // A default that did not break falls into the case after it in source
                            // order. For example, with cases [1, default, 2] and value 5, nothing
                            // matches, so the default runs. Case 2 then runs forced, and the scan
                            // ends with defaultRan set.
                            if (fallThrough && this.DefaultFall != -1)
                            {
                                fallThrough = false;
                                stack.Handler.ContinueTo = "";
                                index = this.DefaultFall;
                                forced = true;
                                step = ExecuteStep.Cases;
                                break;
                            }
                            // A break consumed at this level still has Flag set, so it is cleared
                            // before returning.
                            if (stack.Handler.Flag == UStackFlag.Break || stack.Handler.Flag == UStackFlag.Continue || stack.Handler.Flag == UStackFlag.Redo)
                            {
                                stack.Handler.Flag = UStackFlag.None;
                            }
                            return;
                        }
                    case ExecuteStep.Jump:
                        {
                            string continueTo = stack.Handler.ContinueTo;
                            // The scan restarts from the first case with fresh state and a freshly
                            // evaluated value.
                            if (continueTo == "_case@start")
                            {
                                stack.Handler.ResetContinue();
                                step = ExecuteStep.Restart;
                                break;
                            }
                            // Returns with ContinueTo still set. Execute then clears it because it
                            // starts with "_case".
                            if (continueTo == "_case@end")
                            {
                                return;
                            }
                            if (continueTo == "_case@default")
                            {
                                jumpName = continueTo;
                                stack.Handler.ContinueTo = "";
                                if (this.Def != null && this.Def.StmList != null && this.Def.StmList.ComputableList.Count > 0)
                                {
                                    step = ExecuteStep.Default;
                                }
                                else
                                {
                                    step = ExecuteStep.NotFound;
                                }
                                break;
                            }
                            // prev and next move relative to the case that asked for the jump and
                            // force the new case to run. Going past either end is reported as not
                            // found.
                            if (continueTo == "_case@prev")
                            {
                                fallThrough = false;
                                jumpName = continueTo;
                                stack.Handler.ContinueTo = "";
                                forced = true;
                                index--;
                                step = (index >= 0) ? ExecuteStep.Cases : ExecuteStep.NotFound;
                                break;
                            }
                            if (continueTo == "_case@next")
                            {
                                fallThrough = false;
                                jumpName = continueTo;
                                stack.Handler.ContinueTo = "";
                                forced = true;
                                index++;
                                step = (index < this.CaseList.Count) ? ExecuteStep.Cases : ExecuteStep.NotFound;
                                break;
                            }
                            // A target not aimed at a switch ends this one and stays on the
                            // handler for enclosing statements.
                            if (!continueTo.StartsWith("_case"))
                            {
                                return;
                            }
                            fallThrough = false;
                            jumpName = continueTo;
                            // If the part after "_case" is all digits, it is a zero-based index,
                            // so "_case2" is the third case. Otherwise it is a name compared
                            // exactly with Name. A number too large for int gives -1.
                            string text = continueTo.Substring(5);
                            int target;
                            if (UStringUtils.IsDigit(text))
                            {
                                if (!int.TryParse(text, out target))
                                {
                                    target = -1;
                                }
                            }
                            else
                            {
                                target = this.CaseList.FindIndex((USpkCase c) => c.Name == text);
                            }
                            // An unknown or out-of-range target leaves ContinueTo set and ends in
                            // the warning below.
                            if (target >= 0 && target < this.CaseList.Count)
                            {
                                stack.Handler.ContinueTo = "";
                                index = target;
                                forced = true;
                                step = ExecuteStep.Cases;
                            }
                            else
                            {
                                step = ExecuteStep.NotFound;
                            }
                            break;
                        }
                    default:
                        // jumpName holds the target that could not be found.
                        stack.Handler.ThrowException(UError.Warning, "Could not find Case ID '%d'", new object[]
                        {
                            jumpName
                        });
                        return;
                }
            }
        }

        public override void Serialize(UByteBuffer stream)
        {
            // Writes the type, the optional value expression and the case list. CaseList, Def and
            // DefaultFall are not stored.
            stream.AppendPack('C', (byte)this.SwitchType);
            stream.AppendPBinaryN(USpkComputable.ToBinarySafe(this.Cmp));
            stream.AppendPBinaryN(this.Cases.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            this.SwitchType = (USpkSwitchType)stream.ReadUnpack('C').ToByte();
            this.Cmp = USpkComputable.FromBinarySafe(stream.ReadPBinaryN());
            this.Cases = USpkComputable.FromBinary<USpkCaseList>(stream.ReadPBinaryN());
            // Rebuilds CaseList, Def and DefaultFall from the loaded Cases.
            this.Init();
        }
    }
}
