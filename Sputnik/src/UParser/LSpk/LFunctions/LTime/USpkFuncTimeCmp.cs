/*
 * Implements timecmp, which compares two tick timestamps after turning each into a UCalendarDate.
 * With two arguments it returns an integer: 0 when the two are equal, 1 when the first is later
 * and -1 when it is earlier. With three arguments the middle one is an operator string and the
 * result is a bool. Any other count raises FunctionWrongParamCount and clears the return value.
 */
using System;
using System.Linq;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LDateTime;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    public class USpkFuncTimeCmp : IUFunction
    {
        public USpkFuncTimeCmp()
        {
        }

        public string FunctionName
        {
            get { return "timecmp"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;

            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if(args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // No default case is needed, because the count check above leaves only 2 and 3.
            switch(args.Count)
            {
                case 2:
                    {
                        ulong timestamp1 = args[0].GetSv(paramStack).ToUInt64();
                        ulong timestamp2 = args[1].GetSv(paramStack).ToUInt64();
                        UCalendarDate date1 = UCalendarDate.FromTicks(timestamp1);
                        UCalendarDate date2 = UCalendarDate.FromTicks(timestamp2);

                        // The tests run in the order ==, >, <. For timecmp(t1, t2) with t1 later,
                        // == is false and > is true, which gives 1.
                        if(date1 == date2)
                        {
                            stack.SetRetVar(0);
                            return;
                        }
                        else if(date1 > date2)
                        {
                            stack.SetRetVar(1);
                            return;
                        }
                        else if(date1 < date2)
                        {
                            stack.SetRetVar(-1);
                            return;
                        }
                        else
                        {
                            // Reached only if the UCalendarDate operators report none of equal,
                            // greater or less.
                            stack.SetRetVar(-100);
                            return;
                        }
                    }

                case 3:
                    {
                        ulong timestamp1 = args[0].GetSv(paramStack).ToUInt64();
                        // Arguments are read left to right: first timestamp, operator, second
                        // timestamp.
                        string op = args[1].GetSv(paramStack).ToString();
                        ulong timestamp2 = args[2].GetSv(paramStack).ToUInt64();
                        UCalendarDate date1 = UCalendarDate.FromTicks(timestamp1);
                        UCalendarDate date2 = UCalendarDate.FromTicks(timestamp2);

                        bool result;
                        // The operator text must match one of the six strings exactly. Anything
                        // else, such as "=>" or " > " with spaces, yields false rather than an
                        // error.
                        switch (op)
                        {
                            case ">": result = (date1 > date2); break;
                            case "<": result = (date1 < date2); break;
                            case ">=": result = (date1 >= date2); break;
                            case "<=": result = (date1 <= date2); break;
                            case "==": result = (date1 == date2); break;
                            case "!=": result = (date1 != date2); break;
                            default: result = false; break;
                        }
                        stack.SetRetVar(result);
                        return;
                    }
            }
        }
    }
}
