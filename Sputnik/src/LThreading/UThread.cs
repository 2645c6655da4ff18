/*
 * Runs a script computable list, or a function over it, on a dedicated STA thread with its own
 * stack obtained from the USpk engine. Start creates the stack, aborts any earlier thread and
 * launches ThreadFunc. ThreadFunc binds a clone of the parameter as the local "arg" and then
 * either calls the function or executes the list. Suspend and Resume only flip the flag that
 * IsRunning reports. Dispose aborts the thread, swallowing any error, and disposes the stack,
 * doing this work at most once.
 */
using System;
using System.Threading;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.UParser.LSpk;

namespace Sputnik.LThreading
{
    public class UThread : IUDisposable
    {
        private readonly USpk _spk;
        private readonly USpkComputableList _computableList;
        private readonly IUFunction _function;
        private Thread _th;
        private readonly USv _paramSv;
        /// <summary>
        /// A new stack is created on each Start and is disposed in Dispose. ThreadFunc reads it, so
        /// it must be assigned before the thread starts.
        /// </summary>
        private UStack _stack;
        private bool _running;

        public string Name;

        public UThread(USpk spk, string name, USpkComputableList computableList, USv paramSv)
        {
            _spk = spk;
            Name = name;
            _computableList = computableList;
            _function = null;
            _paramSv = paramSv;
            _running = false;
            _th = null;
            IsDisposed = false;
        }

        /// <summary>
        /// Chains to the other constructor and then sets the function, so ThreadFunc takes the
        /// CallFunction path instead of Execute.
        /// </summary>
        public UThread(USpk spk, string name, USpkComputableList computableList, IUFunction func, USv paramSv) : this(spk, name, computableList, paramSv)
        {
            _function = func;
        }

        public bool IsDisposed { get; set; }

        public void Dispose()
        {
            // After the first call, later calls to Dispose return immediately.
            if (IsDisposed)
            {
                return;
            }

            IsDisposed = true;
            try
            {
                // _th is null if Start never ran. The empty catch absorbs the resulting exception
                // as well as any exception that Abort raises.
                _th.Abort();
            }
            catch
            {
            }

            _stack?.Dispose();
        }

        /// <summary>
        /// Matching ignores case, so "AboveNormal" and "abovenormal" both give AboveNormal. Any
        /// name outside the five listed falls back to Lowest.
        /// </summary>
        public ThreadPriority StringToPriority(string value)
        {
            var lowerValue = value.ToLower();
            if (lowerValue != null)
            {
                switch (lowerValue)
                {
                    case "lowest":
                        return ThreadPriority.Lowest;
                    case "belownormal":
                        return ThreadPriority.BelowNormal;
                    case "normal":
                        return ThreadPriority.Normal;
                    case "abovenormal":
                        return ThreadPriority.AboveNormal;
                    case "highest":
                        return ThreadPriority.Highest;
                }
            }

            return ThreadPriority.Lowest;
        }

        /// <summary>
        /// Inverse of StringToPriority, returning the enum's own casing. Any value outside the five
        /// names gives "N/A".
        /// </summary>
        public string PriorityToString(ThreadPriority value)
        {
            switch (value)
            {
                case ThreadPriority.Lowest:
                    return "Lowest";
                case ThreadPriority.BelowNormal:
                    return "BelowNormal";
                case ThreadPriority.Normal:
                    return "Normal";
                case ThreadPriority.AboveNormal:
                    return "AboveNormal";
                case ThreadPriority.Highest:
                    return "Highest";
            }

            return "N/A";
        }

        public string GetPriority()
        {
            if (IsDisposed || _th == null)
            {
                return "N/A";
            }

            return PriorityToString(_th.Priority);
        }

        public bool SetPriority(string value)
        {
            try
            {
                // Returns false without a live thread. Success is confirmed by reading Priority
                // back, and any exception counts as failure.
                if (IsDisposed || _th == null || !_th.IsAlive)
                {
                    return false;
                }

                var priority = StringToPriority(value);

                _th.Priority = priority;
                return _th.Priority == priority;
            }
            catch
            {
                return false;
            }
        }

        public bool IsCurrentThread()
        {
            try
            {
                // True only when called from the thread this object started and before it is
                // disposed.
                return !IsDisposed && Thread.CurrentThread == _th;
            }
            catch
            {
                return false;
            }
        }

        public bool IsRunning()
        {
            return _running;
        }

        /// <summary>
        /// Only clears the flag that IsRunning reports; the underlying thread keeps running.
        /// </summary>
        public bool Suspend()
        {
            _running = false;
            return true;
        }

        public bool Resume()
        {
            _running = true;
            return true;
        }

        public void Start()
        {
            if (IsDisposed)
            {
                return;
            }

            // The new stack is assigned before the thread is created, so ThreadFunc sees the stack
            // belonging to this start.
            _stack = _spk.NewStack();
            _running = true;
            // On a restart the previous thread is aborted first, and any failure from Abort is
            // ignored.
            if (_th != null)
            {
                try
                {
                    _th.Abort();
                }
                catch
                {
                }
            }

            _th = new Thread(ThreadFunc);
            // The apartment state must be set before Start; SetApartmentState on an already
            // started thread throws.
            _th.SetApartmentState(ApartmentState.STA);
            _th.Start();
        }

        /// <summary>
        /// Thread entry point. It returns at once if the object was disposed before the thread ran.
        /// Otherwise it stores a clone of _paramSv in this thread's stack as the local "arg" with
        /// UOperationType.Eq, then runs the script.
        /// </summary>
        private void ThreadFunc()
        {
            if (IsDisposed)
            {
                return;
            }

            //
            // set arguments
            //
            UVariableTable.SetSvLocal("arg", _paramSv.Clone(), UOperationType.Eq, _stack);

            //
            // run
            //
            if (_function != null)
            {
                _stack.Spk.CallFunction(_function, _computableList, _stack, _stack);
            }
            else
            {
                _stack.Spk.Execute(_stack, _computableList);
            }
        }
    }
}
