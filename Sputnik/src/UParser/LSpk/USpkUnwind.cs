using System;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    /// <summary>
    /// Thrown when a script exception is raised while a value is being computed, so the rest of
    /// the expression (the operator, the remaining arguments, the function waiting for them) does
    /// not run. The statement loop (USpk.Execute) and USpk.CallFunction catch it and carry on as
    /// they do for an exception raised by a whole statement. Stack holds the pending exception.
    /// </summary>
    public sealed class USpkUnwind : Exception
    {
        public readonly UStack Stack;

        public USpkUnwind(UStack stack)
        {
            Stack = stack;
        }

        /// <summary>
        /// Moves the pending exception to the catching frame's stack (unless that frame already
        /// has one), e.g. from a class instance's own stack after an operator overload threw.
        /// </summary>
        public void MoveTo(UStack stack)
        {
            if (Stack == stack || Stack.IsDisposed)
            {
                return;
            }

            if (!stack.Handler.ExceptionTriggered)
            {
                stack.TakeException(Stack);
            }

            Stack.Handler.ResetException();
        }
    }
}
