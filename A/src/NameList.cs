using System;
using System.Collections;
using Sputnik.LBinary;
using LObjectArray;
using Sputnik.LGenerics;

namespace A
{
    public sealed class NameList : IEnumerable
    {
        #region Internal constructions and properties

        // @ Никнейм пулен
        private readonly UArrayManager<string> items;
        private readonly object sync;

        #endregion

        #region Public constructions and properties

        // @ Constructor
        public NameList()
        {
            this.items = new UArrayManager<string>(Array.Empty<string>());
            this.sync = new Object();
        }

        public NameList(params string[] names)
            : this()
        {
            if (names == null) return;

            foreach (string name in names)
            {
                this.Add(name);
            }
        }

        // @ Properties
        public int Count { get => this.items.Count; }
        public bool IsEmpty { get => this.items.Count <= 0; }
        public string[] Items { get => this.items.Data; }
        public static NameList Blank { get => new NameList(""); }

        // @ Methods

        /* Управление */
        public void Clear()
        {
            if (IsEmpty)
                return;

            lock (this.sync)
            {
                this.items.Manage(Array.Empty<string>());
            }
        }
        public void SetSingle(string a)
        {
            if (IsEmpty)
            {
                this.Add(a);
            }
            else
            {
                lock (this.sync)
                {
                    this.items.Manage(new string[] { a });
                }
            }
        }
        public void AddRange(NameList a)
        {
            if (a == null || IsEmpty)
                return;

            foreach (string name in a.Items)
            {
                this.Add(name);
            }
        }
        public void Add(string a)
        {
            if (a == null || a.Length <= 0)
                return;

            lock (this.sync)
            {
                for (int i = 0; i < Count; i++)
                {
                    string text = AUM.Y(this.items, i);
                    if (text == a)
                        return;
                }
                this.items.Append(a);
            }
        }

        public string Head()
        {
            return IsEmpty ? string.Empty : AUM.Y(this.items, 0);
        }
        public string Tail()
        {
            return IsEmpty ? string.Empty : AUM.Y(this.items, Count - 1);
        }
        public NameList WithoutLast()
        {
            NameList list = new NameList();
            for (int i = 0; i < Count - 1; i++)
            {
                string s = AUM.Y(this.items, i);
                list.Add(s);
            }
            return list;
        }
        public string First()
        {
            return At(0);
        }
        public string Last()
        {
            return At(Count - 1);
        }
        public string At(int idx)
        {
            return (0 > idx || idx >= Count)
                ? string.Empty
                : AUM.Y(this.items, idx);
        }

        // Совпадения / Разница
        public bool Differs(NameList a)
        {
            if (this.Equals(a))
                return false;

            bool result = false;
            if (!IsEmpty && !a.IsEmpty && Count >= 0)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (At(i) != a.At(i))
                    {
                        result = true;
                        return result;
                    }
                }
            }
            return result;
        }
        public bool Overlaps(NameList a)
        {
            if (this.Equals(a))
                return false;

            for (int i = 0; i < Count; i++)
            {
                for (int j = (i == 0) ? 1 : 0; j < Count; j++)
                {
                    if (At(i) == a.At(j))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public void AlignWith(NameList a)
        {
            if (a == null || a.Count <= 0 || this.Equals(a))
                return;
            for (int i = 0; i < Count; i++)
            {
                string s = a.At(i);
                if (s != null && s.Length > 0)
                {
                    string s2 = At(i);
                    if (s == s2)
                        Pad(i);
                }
            }
        }

        // Врап
        public void Pad(int minNum)
        {
            if (Count >= minNum)
                return;

            int length = Count;
            NameList copy = new NameList(Items);
            this.Clear();
            for (int i = 0; i < minNum; i++)
            {
                foreach (string a in copy.Items)
                {
                    this.Add(a);
                }
            }
            for (int j = 0; j < minNum - length; j++)
            {
                this.Pad(j);
            }
        }

        // Перебор
        public IEnumerator Enumerate()
        {
            lock (this.sync)
            {
                for (int i = 0; i < RUM.Y(this.items); i++)
                {
                    yield return AUM.Y(this.items, i);
                }
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Enumerate();
        }
        #endregion
    }

}
