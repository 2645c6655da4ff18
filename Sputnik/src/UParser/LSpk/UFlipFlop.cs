using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    /// <summary>
    /// State of a flip-flop operator `a ff b`. It is false until `a` turns true; from that
    /// evaluation on it is true, up to and including the evaluation on which `b` turns true, and
    /// then it is false again until `a` is true once more. `b` is also tested on the evaluation
    /// that switched it on, so a line matching both ends gives one true. While off, only `a` is
    /// evaluated; while on, only `b`.
    /// </summary>
    public class UFlipFlop
    {
        public USpkComputable Left;
        public USpkComputable Right;

        /// <summary>
        /// True while between the two ends.
        /// </summary>
        public bool IsOn;

        private readonly object _lock = new object();

        public UFlipFlop(USpkComputable left, USpkComputable right)
        {
            Left = left;
            Right = right;
            IsOn = false;
        }

        public bool Evaluate(UStack stack)
        {
            lock (_lock)
            {
                if (!IsOn)
                {
                    if (!Left.GetSv(stack).IsTrue())
                    {
                        return false;
                    }
                    IsOn = true;
                }

                if (Right.GetSv(stack).IsTrue())
                {
                    // The closing evaluation still counts as inside the range.
                    IsOn = false;
                }
                return true;
            }
        }

        public USv GetSv(UStack stack)
        {
            return new USv(Evaluate(stack));
        }
    }
}
