/*
 * Runs a script function as a generator on its own worker thread, stepping it one value at a time
 * through shared instance variables. GeneratorRewind starts the worker, which idles while state is
 * 0. GeneratorNext sets state to 1 and blocks in NextWait until the worker sets it back to 0 or
 * the timeout passes. Inside the function, yield hands over a value and parks in Wait until the
 * next request, and __GeneratorFuncEnd stores the function's return value in final. The isfinished
 * flag and IsDisposed stop both sides, and AbortThread ends the worker on rewind, on finishing and
 * on destruction.
 */
using System;
using System.Threading;
using Sputnik.LInterfaces;
using Sputnik.LDateTime;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk.LInternalCode.LClasses
{
    public class USpkClassGenerator : USpkClass
    {
        public USpkClassGenerator() : base(new USpkIdentifier("Generator"))
        {
            USpkClassUtils.AddFuncs(this, null);
        }

        /// <summary>
        /// Aborts the thread stored in thread, if there is one. Any exception from Abort is
        /// swallowed, so where aborting fails the worker can only stop through its own isfinished
        /// and disposal checks. The stored thread variable is left in place.
        /// </summary>
        public void AbortThread(USpkClassInstance cls)
        {
            Thread t = cls.GetLocalVar("thread").GetObject<Thread>();
            try
            {
                t?.Abort();
            }
            catch
            {
                t = null;
            }
            finally
            {
                t = null;
            }
        }

        /// <summary>
        /// Worker loop. With state 0 it polls every millisecond. With any other state it calls the
        /// stored function once with funcargs, or with a fresh empty list that is disposed
        /// afterwards, and a single call runs while each yield blocks in Wait.
        /// </summary>
        public void GeneratorThread(USpkClassInstance cls)
        {
            while (true)
            {
                USpk spk = cls.Stack.Spk;
                USv state = cls.GetLocalVar("state");
                USv isfinished = cls.GetLocalVar("isfinished");

                if (cls.IsDisposed || isfinished.ToBool())
                    break;

                if (state.ToInt32() == 0)
                {
                    UDateTime.Sleep(1);
                }
                else
                {
                    IUFunction func = cls.GetLocalVar("func").GetObject<IUFunction>();
                    USpkComputableList args = cls.GetLocalVar("funcargs").GetObject<USpkComputableList>();

                    if (func != null && func.IsFunction && !func.IsFunctionDisposed)
                    {
                        if (args != null)
                        {
                            spk.CallFunction(func, args, cls.Stack, cls.Stack);
                        }
                        else
                        {
                            using (args = new USpkComputableList())
                            {
                                spk.CallFunction(func, args, cls.Stack, cls.Stack);
                            }
                        }
                    }

                    // Resetting to 0 after the call returns releases a consumer blocked in
                    // NextWait. The check below then ends the loop if __GeneratorFuncEnd marked
                    // the generator finished.
                    state.SetValueInt64(0);
                    
                    if (cls.IsDisposed || isfinished.ToBool()) break;
                }
            }
        }

        /// <summary>
        /// Called by yield and yieldfrom on the generator's own thread after handing over a value.
        /// When the generator was finished meanwhile (a loop over it stopped early), that thread
        /// is ended here; otherwise the function would run on in the background with nobody
        /// waiting for its values.
        /// </summary>
        public void Wait(USpkClassInstance cls)
        {
            USv state = cls.GetLocalVar("state");
            USv isfinished = cls.GetLocalVar("isfinished");
                
            // State 0 means the consumer has not asked for another value yet. GeneratorNext sets
            // it to 1.
            while (state.ToInt32() == 0 && (!isfinished.ToBool() && !cls.IsDisposed))
            {
                Thread.Sleep(1);
            }

            // The thread comparison ensures that only the generator's own worker aborts itself
            // here, never a caller on another thread.
            if (!cls.IsDisposed && isfinished.ToBool()
                && cls.GetLocalVar("thread").GetObject<Thread>() == Thread.CurrentThread)
            {
                Thread.CurrentThread.Abort();
            }
        }

        public bool NextWait(USpkClassInstance cls)
        {
            UInt64 ep = UDateTime.Epoch();
                
            USv state = cls.GetLocalVar("state");
            USv isfinished = cls.GetLocalVar("isfinished");
            USv timeout = cls.GetLocalVar("timeout");
                
            // This waits while the worker is still running the step. It stops as soon as the step
            // ends or the instance is disposed; once the generator is finished, as soon as the
            // worker has ended too, so its last step (the return value, a script exception it
            // leaves on the instance's stack for the consumer) is complete before it is read.
            Thread worker = cls.GetLocalVar("thread").GetObject<Thread>();
            // Example: if GeneratorNext runs before GeneratorRewind, state becomes 1, there is no
            // worker and isfinished is false. This loops until the elapsed time exceeds timeout,
            // then finishes the generator and returns false.
            while (state.ToInt32() != 0 && !cls.IsDisposed
                   && (!isfinished.ToBool() || (worker != null && worker.IsAlive)))
            {
                UInt64 elp = UDateTime.Epoch(ep);
                if (elp > timeout.ToUInt64())
                {
                    GeneratorFinish(cls);
                    return false;
                }
                Thread.Sleep(1);
            }
                
            return true;
        }

        public USv __Construct(USpkClassInstance cls, params USv[] args)
        {
            // State -1 marks a generator that has not been started. The timeout is compared
            // against UDateTime.Epoch(ep) in NextWait.
            cls.SetLocalVar("timeout", new USv((Int64)30));
            cls.SetLocalVar("final", new USv());
            cls.SetLocalVar("ret", new USv());
            cls.SetLocalVar("isfinished", new USv(false));
            cls.SetLocalVar("state", new USv((Int64)(-1)));
            cls.SetLocalVar("thread", new USv());
            cls.SetLocalVar("func", new USv());
            cls.SetLocalVar("funcargs", new USv());
            return new USv();
        }

        public USv __Destruct(USpkClassInstance cls, params USv[] args)
        {
            GeneratorFinish(cls);
            AbortThread(cls);
            return new USv();
        }

        /// <summary>
        /// args[1] is the function that ended and args[2] is its return value. If a function other
        /// than the stored one ends, nothing changes.
        /// </summary>
        public USv __GeneratorFuncEnd(USpkClassInstance cls, params USv[] args)
        {
            IUFunction fnc = args[1].GetObject<IUFunction>();
            IUFunction cfunc = cls.GetLocalVar("func").GetObject<IUFunction>();

            if ((object)cfunc != (object)fnc)
            {
                return new USv();
            }

            GeneratorFinish(cls);
            // Set after GeneratorFinish, which clears only ret, so final keeps the return value
            // for GeneratorGetReturn.
            cls.SetLocalVar("final", args[2].Clone());

            return new USv();
        }

        public USv GeneratorIsValid(USpkClassInstance cls, params USv[] args)
        {
            lock (cls)
            {
                bool ans = !cls.IsDisposed && !cls.GetLocalVar("isfinished").ToBool();
                return new USv(ans);
            }
        }

        /// <summary>
        /// Returns false on a disposed instance. Otherwise it aborts any old worker, resets the
        /// flags and starts a new STA worker, which idles until GeneratorNext sets state to 1.
        /// </summary>
        public USv GeneratorRewind(USpkClassInstance cls, params USv[] args)
        {
            lock (cls)
            {
                if (cls.IsDisposed)
                {
                    return new USv(false);
                }

                AbortThread(cls);

                cls.GetLocalVar("isfinished").SetValueBool(false);
                cls.GetLocalVar("state").SetValueInt64(0);

                Thread t = new Thread(() => GeneratorThread(cls));
                t.SetApartmentState(ApartmentState.STA);
                t.Start();

                cls.SetLocalVar("thread", new USv(new UOv(t)));
                return new USv(true);
            }
        }

        /// <summary>
        /// The lock is held through the whole wait, so other locked calls on this instance block
        /// until the step ends. Returns null when disposed or timed out; otherwise it returns ret,
        /// which stays empty if the step finished without yielding.
        /// </summary>
        public USv GeneratorNext(USpkClassInstance cls, params USv[] args)
        {
            lock (cls)
            {
                if (cls.IsDisposed)
                {
                    return null;
                }

                cls.SetLocalVar("ret", new USv());

                cls.GetLocalVar("state").SetValueInt64(1);

                bool ans = NextWait(cls);

                // A finished generator no longer needs its worker, so it is aborted here instead
                // of being left polling.
                if (cls.GetLocalVar("isfinished").ToBool())
                {
                    AbortThread(cls);
                }

                return !ans ? null : cls.GetLocalVar("ret");
            }
        }

        /// <summary>
        /// Takes no lock, so NextWait can call it while GeneratorNext already holds the instance
        /// lock.
        /// </summary>
        public USv GeneratorFinish(USpkClassInstance cls, params USv[] args)
        {
            cls.SetLocalVar("ret", new USv());
            cls.GetLocalVar("isfinished").SetValueBool(true);
            return new USv();
        }

        public USv GeneratorCurrentValue(USpkClassInstance cls, params USv[] args)
        {
            lock (cls)
            {
                return cls.GetLocalVar("ret");
            }
        }

        public USv GeneratorGetReturn(USpkClassInstance cls, params USv[] args)
        {
            lock (cls)
            {
                return cls.GetLocalVar("final");
            }
        }
        
        public USv GeneratorSetTimeout(USpkClassInstance cls, params USv[] args)
        {
            // Uses args[0], or 30 without arguments. The new value is read by the next NextWait.
            UInt64 tout = (UInt64)(args.Length >= 1 ? args[0].ToUInt64() : 30);
            cls.GetLocalVar("timeout").SetValueUInt64(tout);
            return new USv();
        }
    }
}
