using System;
using Sputnik.LBinary;
using Sputnik.LGenerics;
using Sputnik.LNbt;
using Sputnik.LSystem;
using Data;
using Sputnik.Logging;
using Aga.Validity;

namespace A
{
    public sealed class CardLibrary
    {
        // Карты в общем доступе 
        private readonly UArrayManager<ML> collections;
        private readonly object sync;
        public CardLibrary() 
        { 
            collections = new UArrayManager<ML>(Array.Empty<ML>());
            sync = new object();
        }

        /* Методы */

        public void Clear()
        {
            lock (this.sync)
            {
                collections.Manage(Array.Empty<ML>());
            }
        }
        public ML[] ToArray()
        {
            lock (this.sync)
            {
                return collections.ToArray();
            }
        }

        public ML Find(string a)
        {
            lock (this.sync)
            {
                return collections.Find(delegate (ML b)
                {
                    return b.Name == a;
                });
            }
        }
    }
}
