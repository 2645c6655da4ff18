/*
 * Implements the bresenhamline script function, which turns two integer endpoints into a script
 * array of Point objects, one per coordinate from UMathUtils.BresenhamLine. FunctionExecute checks
 * the argument count, converts the four arguments, confirms a class named "point" is registered,
 * then builds an instance of that class for each coordinate. The class lookup comes before the
 * line is computed, so a missing class is reported without computing the line.
 */
using System.Collections.Generic;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LUtils;
using System.Drawing;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncBresenhamLine : IUFunction
    {
        #region IUFunction

        public string FunctionName
        {
            get { return "bresenhamline"; }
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

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Returns a fresh empty value for any index; none of the four coordinates has a default,
        /// because FunctionExecute rejects every count other than four.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(
                     USpkComputableList args, UStack paramStack, UStack stack)
        {
            // The return variable is reset before the error is reported, and the return stops the
            // method if the handler call comes back.
            if (args.Count != 4)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(
                                 UError.FunctionWrongParamCount,
                                 "%s() requires 4 params",
                                 FunctionName);
                return;
            }

            // ToInt32 is applied whatever the argument's script type, so the line routine only
            // ever sees integer coordinates.
            int x0 = args[0].GetSv(paramStack).ToInt32();
            int y0 = args[1].GetSv(paramStack).ToInt32();
            int x1 = args[2].GetSv(paramStack).ToInt32();
            int y1 = args[3].GetSv(paramStack).ToInt32();

            //try find 'Point' class
            USpkClass classInfo = stack.Spk.FindClass("point", stack);
            if (classInfo == null)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(
                                 UError.ClassNotDefined,
                                 "%s() requires 'Point' class to exist",
                                 FunctionName);
                return;
            }

            //get the line
            List<Point> points = UMathUtils.BresenhamLine(x0, y0, x1, y1);
            UAv array = new LEngine.UAv();
            foreach (var p in points)
            {
                // Each coordinate goes to the Point constructor as two arguments, X first and then
                // Y.
                IUClass point = stack.Spk.NewClass(classInfo, stack, new object[] { p.X, p.Y });
                // Only values that IsClass accepts are pushed, so the returned array can be
                // shorter than the list of coordinates.
                if (USpkClassUtils.IsClass(point))
                    array.Push(USpkClassUtils.ToSv(point));
            }

            stack.SetRetVar(array);
        }
        #endregion
    }
}
