using System.Threading;
using Sputnik.LEnums;

namespace Sputnik.LDateTime
{
    /// <summary>
    /// Tracks one start tick against a fixed interval. A start value of zero means the timer is not
    /// running.
    /// </summary>
    public class UTicky
    {
        private long _tickCount;

        public UTicky(long interval)
        {
            _tickCount = 0;
            Interval = interval;
        }

        public long Interval { get; }

        /// <summary>
        /// Elapsed Time in Mili
        /// </summary>
        public long Elapsed => !Started ? 0 : UDateTime.TickCount(_tickCount);

        public bool Started => _tickCount != 0;

        /// <summary>
        /// Check if Computed Timer is done in mili
        /// </summary>
        public bool Done
        {
            get
            {
                if (!Started) Start();
                // Done starts the timer on its first read, so the first call almost always returns
                // false. The test is strictly greater than Interval.
                return UDateTime.TickCount(_tickCount) > Interval;
            }
        }

        /// <summary>
        /// Start Tick
        /// </summary>
        public void Start()
        {
            _tickCount = UDateTime.TickCount();
        }

        /// <summary>
        /// Stop Tick
        /// </summary>
        public void Stop()
        {
            // Zero is the "not started" marker, so Elapsed reports 0 again after Stop.
            _tickCount = 0;

        }
    }
}
