/*
 * The array script function builds a new array from its arguments. It makes a fresh USv, turns it
 * into an empty array, and fills that array with PopulateArray. The filled USv is then returned
 * through the stack.
 */
#region

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

#endregion


namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
    public class USpkFuncArray : IUFunction
    {
        public USpkFuncArray()
        {
        }

        #region Public methods and operators

        public string FunctionName
        {
            get { return "array"; }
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
            {
                return;
            }

            IsFunctionDisposed = true;
        }


        /// <summary>
        /// Returns the default argument for the function at the specified index,
        /// or an empty USv if no default argument exists.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // The result is a new USv rather than any argument, and SetValueArray gives it an
            // empty array before filling.
            var firstParam = new USv();
            firstParam.SetValueArray();

            var svArr = firstParam.GetArray();
            // There is no arity check; every argument is handed to PopulateArray with
            // UOperationType.Eq, false and 0.
            svArr.PopulateArray(args, UOperationType.Eq, paramStack, false, 0);

            stack.SetRetVar(firstParam);
        }

        #endregion
    }
}
