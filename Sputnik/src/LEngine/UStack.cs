/*
 * Holds the execution state of one script call: a table of local variables, a return-value slot,
 * and a UStackHandler that carries exception and break/continue state. A child stack built from a
 * parent shares its script context (Spk) and, when stack variables are on, gets a clone of the
 * parent's "@this" local. Results travel back to the caller through TakeRetVar, TakeException and
 * TakeFlowState. The SetRetVar overloads cast byte, sbyte, short, int, ushort and uint to long
 * before wrapping them, while ulong, floats, pointers and strings are stored as they come. Dispose
 * releases the locals, the handler and the return value once, and a second call returns at once.
 */
#region

using System;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.UParser.LSpk;

#endregion

namespace Sputnik.LEngine
{
    public class UStack : IUDisposable
    {
        /// <summary>
        /// Name-keyed table of locals; SetLocals and the UAv constructor can make it a table
        /// another owner also holds.
        /// </summary>
        private UAv _localVariables;
        /// <summary>
        /// Most setters replace this reference rather than change the value in it; the
        /// compound-operation overload of SetRetVar changes it in place.
        /// </summary>
        private USv _retVar;

        public UStack()
        {
            Spk = null;
            UseStackVariables = true;
            _retVar = new USv();
            _localVariables = new UAv();
            IsDisposed = false;
            Handler = new UStackHandler(this);
        }

        public UStack(UStack stack)
        {
            Spk = stack.Spk;
            UseStackVariables = stack.UseStackVariables;
            _retVar = new USv();
            _localVariables = new UAv();
            IsDisposed = false;
            Handler = new UStackHandler(this);
            if (UseStackVariables)
            {
                TakeThis(stack);
            }
        }

        public UStack(UAv av)
        {
            Spk = null;
            UseStackVariables = true;
            _retVar = new USv();
            // The given table is stored by reference, so writes through this stack show in the
            // caller's UAv and Dispose disposes it.
            _localVariables = av;
            IsDisposed = false;
            Handler = new UStackHandler(this);
        }

        public bool IsDisposed { get; set; }

        public USpk Spk { get; private set; }
        public bool UseStackVariables { get; set; }
        public UStackHandler Handler { get; set; }

        /// <summary>
        /// Disposes whatever table is current, including one passed in through the constructor or
        /// SetLocals.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            IsDisposed = true;
            _localVariables.Dispose();
            Handler.Dispose();
            _retVar.Dispose();
            Spk = null;
        }

        public void SetSpk(USpk spk)
        {
            Spk = spk;
        }

        /// <summary>
        /// Copies the pending error so one raised in a callee's stack is seen by the caller;
        /// ExceptionObject is the same USv reference, not a clone.
        /// </summary>
        public void TakeException(UStack stack)
        {
            Handler.ExceptionMsg = stack.Handler.ExceptionMsg;
            Handler.ExceptionCode = stack.Handler.ExceptionCode;
            Handler.ExceptionTriggered = stack.Handler.ExceptionTriggered;
            Handler.ExceptionObject = stack.Handler.ExceptionObject;
        }

        /// <summary>
        /// Copies break/continue targets, count and flag so a break or continue reached inside a
        /// callee carries out to the calling stack.
        /// </summary>
        public void TakeFlowState(UStack stack)
        {
            Handler.BreakTo = stack.Handler.BreakTo;
            Handler.ContinueTo = stack.Handler.ContinueTo;
            Handler.Breaks = stack.Handler.Breaks;
            Handler.Flag = stack.Handler.Flag;
        }

        public void TakeThis(UStack stack)
        {
            if (UseStackVariables)
            {
                _localVariables.Set("@this", stack._localVariables.Get("@this").Clone());
            }
        }

        /// <summary>
        /// The old value is dropped without being disposed.
        /// </summary>
        public void ResetRetVar()
        {
            _retVar = new USv();
        }

        public USv GetRetVar()
        {
            return _retVar;
        }

        public void SetRetVar(object o)
        {
            _retVar = new USv(o);
        }

        public void SetRetVar(object o, bool wrapOv)
        {
            // With wrapOv true the object is wrapped as a UOv first, so the script sees it as an
            // object value.
            _retVar = wrapOv ? new USv(new UOv(o)) : new USv(o);
        }

        public void SetRetVar(char o)
        {
            _retVar = new USv(o);
        }

        public void SetRetVar(byte o)
        {
            // Widened to long, e.g. byte 200 becomes 200L.
            _retVar = new USv((long) o);
        }

        public void SetRetVar(sbyte o)
        {
            _retVar = new USv((long) o);
        }

        public void SetRetVar(bool o)
        {
            _retVar = new USv(o);
        }

        public void SetRetVar(short o)
        {
            _retVar = new USv((long) o);
        }

        public void SetRetVar(int o)
        {
            _retVar = new USv((long) o);
        }

        public void SetRetVar(long o)
        {
            _retVar = new USv(o);
        }

        public void SetRetVar(ushort o)
        {
            _retVar = new USv((long) o);
        }

        public void SetRetVar(uint o)
        {
            _retVar = new USv((long) o);
        }

        public void SetRetVar(ulong o)
        {
            // Kept as ulong, since values above long.MaxValue would not fit in a long.
            _retVar = new USv(o);
        }

        public void SetRetVar(float o)
        {
            _retVar = new USv(o);
        }

        public void SetRetVar(double o)
        {
            _retVar = new USv(o);
        }

        public void SetRetVar(IntPtr o)
        {
            _retVar = new USv(o);
        }

        public void SetRetVar(UIntPtr o)
        {
            _retVar = new USv(o);
        }

        public void SetRetVar(string o)
        {
            _retVar = new USv(o);
        }

        public void SetRetVar(string o, bool cloned)
        {
            // A string the caller has already cloned is its own copy and is stored as it is.
            _retVar = new USv(o, cloned);
        }

        public void SetRetVar(byte[] bin)
        {
            _retVar = new USv(bin);
        }

        public void SetRetVar(UByteString bin)
        {
            _retVar = new USv(bin);
        }

        public void SetRetVar(USv sv)
        {
            // Stores the caller's USv itself, so later changes to sv show in the return value.
            _retVar = sv;
        }

        public void SetRetVar(UAv av)
        {
            _retVar = new USv(av);
        }

        public void SetRetVar(UOv ov)
        {
            _retVar = new USv(ov);
        }

        /// <summary>
        /// Eq replaces the return value with sv itself; any other operation combines sv into the
        /// current return value in place through DoOperation.
        /// </summary>
        public void SetRetVar(USv sv, UOperationType operation)
        {
            if (operation == UOperationType.Eq)
            {
                _retVar = sv;
            }
            else
            {
                USv.DoOperation(_retVar, sv, operation);
            }
        }

        /// <summary>
        /// Moves the value: this stack takes the callee's USv and the callee gets a fresh empty
        /// one, so disposing the callee later does not dispose the value now held here.
        /// </summary>
        public void TakeRetVar(UStack stack)
        {
            _retVar = stack._retVar;
            stack._retVar = new USv();
        }

        /// <summary>
        /// Drops the reference to the current table without disposing it and starts an empty one.
        /// </summary>
        public void UnlinkLocalVars()
        {
            _localVariables = null;
            _localVariables = new UAv();
        }

        public void ClearLocalVars()
        {
            // Empties the table through ClearNoDispose, keeping the table object itself.
            _localVariables.ClearNoDispose();
        }

        public bool HasLocalVar(string name)
        {
            return _localVariables.KeyExists(name);
        }

        public USv GetLocalVar(string name)
        {
            return _localVariables.Get(name);
        }

        public void SetLocalVar(string name, USv sv)
        {
            _localVariables.Set(name, sv);
        }

        /// <summary>
        /// Eq deletes the old entry (second argument true) before storing sv; other operations
        /// first create an empty USv for an unknown name, then combine sv into the stored value in
        /// place.
        /// </summary>
        public void SetLocalVar(string name, USv sv, UOperationType operation)
        {
            if (operation == UOperationType.Eq)
            {
                _localVariables.Delete(name, true);
                SetLocalVar(name, sv);
            }
            else
            {
                if (!_localVariables.KeyExists(name))
                {
                    _localVariables.Set(name, new USv());
                }

                USv local = _localVariables.Get(name);
                USv.DoOperation(local, sv, operation);
            }
        }

        public UAv GetLocals()
        {
            return _localVariables;
        }

        public void SetLocals(UAv locals)
        {
            // The previous table is not disposed, and the new one will be disposed with this
            // stack.
            _localVariables = locals;
        }
    }
}
