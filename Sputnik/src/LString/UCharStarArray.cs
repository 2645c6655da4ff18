/*
 * Wraps an array of UCharStar values and renders them as text, joined by newlines by default or by
 * a separator the caller chooses.
 */
using System;
using System.Linq;
using Sputnik.LGenerics;

namespace Sputnik.LString
{
    public class UCharStarArray : UArrayManager<UCharStar>
    {
        public UCharStarArray() : base(Array.Empty<UCharStar>())
        {
        }

        public UCharStarArray(params UCharStar[] values) : base(values)
        {
        }

        /// <summary>
        /// Yields UCharStar.Null for every index.
        /// </summary>
        public override UCharStar NextElement(int index)
        {
            return UCharStar.Null;
        }
        
        public override string ToString()
        {
            return string.Join("\n", Content.Select(c => c.ToString()));
        }
        
        public string ToString(string separator)
        {
            return string.Join(separator, Content.Select(c => c.ToString()));
        }
    }
}
