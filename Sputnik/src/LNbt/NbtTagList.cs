/*
 * Holds an ordered sequence of tags, guarded by a lock, and writes it as a list of one type. Write
 * takes the type from the first element and drops any element of another type. It then emits one
 * type byte, an int count and each payload without its own type byte. Load reads that same layout
 * back and rebuilds every element through NbtBase.NewTag. Every public member takes _lock, so
 * reads, edits and serialisation on one instance do not interleave. Nested calls, such as Count
 * calling TagCount, re-enter the same lock, which a C# lock allows on the same thread.
 */
using System.Linq;
using Sputnik.LBinary;
using Sputnik.LGenerics;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.LNbt
{
    public class NbtTagList : NbtBase, IUEnumerable, IUCountable, IUBounds
    {
        /// <summary>
        /// Load assigns a new instance to this field, replacing the old contents, so the field
        /// cannot be readonly.
        /// </summary>
        private UArrayManager<NbtBase> _tagList;

        /// <summary>
        /// The single monitor for both _tagList and _tagType. It is readonly, so every method locks
        /// the same object for the life of the instance.
        /// </summary>
        private readonly object _lock;

        /// <summary>
        /// The element type that TagType and ToString report. Load sets it, each append or insert
        /// overwrites it with the last tag's id, and Write recomputes it from the first element.
        /// </summary>
        private byte _tagType;

        public NbtTagList() : base()
        {
            this._tagList = new UArrayManager<NbtBase>(new NbtBase[0]);
            this._lock = new object();
        }

        public NbtTagList(string name) : base(name)
        {
            this._tagList = new UArrayManager<NbtBase>(new NbtBase[0]);
            this._lock = new object();
        }

        // Deserialize data from stream
        public override void Load(UByteBuffer stream)
        {
            lock (this._lock)
            {
                // Earlier contents are discarded before reading, so loading into a list that is
                // already in use replaces it rather than merging.
                this._tagList = new UArrayManager<NbtBase>(new NbtBase[0]);
                this._tagType = stream.ReadUnpack('C').ToByte();

                // If NbtBase.IsTypeValid rejects the id, reading stops right after the type byte.
                // The list stays empty, the count is not read and the stored type becomes 0x01.
                if (!NbtBase.IsTypeValid(this._tagType))
                {
                    this._tagType = 0x01;
                    return;
                }

                // The count is read once in the loop initializer. Each element is created from the
                // shared type byte, and only the non-null results from NewTag are loaded and
                // added.
                for (int i = 0, count = stream.ReadUnpack('i').ToInt32(); i < count; i++)
                {
                    NbtBase tag = NbtBase.NewTag(this._tagType, null);
                    if (tag != null)
                    {
                        tag.Load(stream);
                        this._tagList.Add(tag);
                    }
                }
            }
        }

        // Serialize data to stream
        public override void Write(UByteBuffer stream)
        {
            lock (this._lock)
            {
                // Worked case: elements [Long, Long, Short] give type 6 from the first Long, the
                // filter keeps two tags and the header records count 2. An empty list writes type
                // 0x01 and count 0.
                this._tagType = this._tagList.Length > 0 ? this._tagList[0].GetId() : (byte)0x01;
                // The written count comes from this filtered array, not from _tagList, so the
                // header always matches the number of payloads that follow.
                NbtBase[] tags = this._tagList.Where(t => t.GetId() == this._tagType).ToArray();
                stream.AppendPack('C', this._tagType);
                stream.AppendPack('i', tags.Length);
                foreach (var tag in tags)
                {
                    tag.Write(stream);
                }
            }
        }

        public override byte GetId()
        {
            lock (this._lock)
            {
                return 23;
            }
        }

        public override string ToString()
        {
            lock (this._lock)
            {
                // Counts every stored tag, including any that Write would filter out, and names
                // the stored _tagType.
                return this._tagList.Length + " entries of type " + NbtBase.TypeToString(this._tagType);
            }
        }

        public override NbtBase Copy()
        {
            lock (this._lock)
            {
                // The copy keeps the name and the stored type and gets its own lock and backing
                // store. Each element is duplicated through its own Copy.
                NbtTagList o = new NbtTagList(this.GetName())
                {
                    _tagType = this._tagType
                };

                foreach (var element in this._tagList.Select(i => i.Copy()))
                {
                    o._tagList.Add(element);
                }

                return o;
            }
        }

        public byte TagType()
        {
            lock (this._lock)
            {
                return this._tagType;
            }
        }

        public int TagCount()
        {
            lock (this._lock)
            {
                return this._tagList.Length;
            }
        }

        public bool IsValidId(int index)
        {
            lock (this._lock)
            {
                // Valid indexes run from 0 to TagCount() - 1, so an empty list accepts none.
                return index >= 0 && index < this._tagList.Length;
            }
        }

        public NbtBase[] Tags()
        {
            lock (this._lock)
            {
                return this._tagList.ToArray();
            }
        }

        public T[] Tags<T>()
        {
            lock (this._lock)
            {
                // Collects, in list order, each tag for which UTypeUtils.IsType<T> holds and casts
                // it to T. Tags that fail the check are skipped, so the result can be shorter than
                // TagCount().
                UArrayManager<T> x = new UArrayManager<T>(new T[0]);
                foreach (var i in this._tagList)
                {
                    object tag = i;
                    if (UTypeUtils.IsType<T>(tag))
                    {
                        x.Add((T)tag);
                    }
                }

                T[] result = x.ToArray();
                x.Clear();
                return result;
            }
        }

        public NbtBase TagAt(int index)
        {
            lock (this._lock)
            {
                // An out-of-range index gives a new NbtTagEnd instead of null or an exception, so
                // callers can test the id of the result.
                return this.IsValidId(index) ? this._tagList[index] : new NbtTagEnd();
            }
        }

        public T TagAt<T>(int index)
        {
            lock (this._lock)
            {
                if (!this.IsValidId(index))
                {
                    // An out-of-range index and a tag that fails the type check both return
                    // default(T), which is null for reference types, so the caller cannot tell the
                    // two apart.
                    return default(T);
                }

                object tag = this._tagList[index];
                return UTypeUtils.IsType<T>(tag) ? (T)tag : default(T);
            }
        }

        public NbtBase RemoveTag(int index)
        {
            lock (this._lock)
            {
                if (!this.IsValidId(index))
                {
                    // As in TagAt, a bad index returns a new NbtTagEnd and leaves the list
                    // unchanged.
                    return new NbtTagEnd();
                }

                NbtBase o = this._tagList[index];
                this._tagList.RemoveAt(index);
                return o;
            }
        }

        public void AppendTag(NbtBase tag)
        {
            lock (this._lock)
            {
                // The new tag's id replaces _tagType even when earlier tags have a different id.
                this._tagType = tag.GetId();
                this._tagList.Add(tag);
            }
        }

        public void AppendTags(NbtBase[] tags)
        {
            lock (this._lock)
            {
                foreach (var tag in tags)
                {
                    this._tagType = tag.GetId();
                    this._tagList.Add(tag);
                }
            }
        }

        public bool InsertTag(int index, NbtBase tag)
        {
            lock (this._lock)
            {
                // An index equal to the length appends. Any index outside 0..Length returns false
                // and leaves both the list and _tagType untouched.
                if (index < 0 || index > this._tagList.Length)
                {
                    return false;
                }

                this._tagType = tag.GetId();
                this._tagList.Insert(index, tag);
                return true;
            }
        }

        public bool InsertTags(int index, NbtBase[] tags)
        {
            lock (this._lock)
            {
                bool inserted = false;
                foreach (var tag in tags)
                {
                    // index advances after each insert, so the batch keeps its order: inserting
                    // [a, b] at 1 into [x, y] gives [x, a, b, y]. Index and length grow together,
                    // so the check gives the same answer for every tag: either all are inserted or
                    // none are. An empty array returns false.
                    if (index >= 0 && index <= this._tagList.Length)
                    {
                        this._tagType = tag.GetId();
                        this._tagList.Insert(index++, tag);
                        inserted = true;
                    }
                }
                
                return inserted;
            }
        }

        public bool IsIEnumerable()
        {
            lock (this._lock)
            {
                // Reports a fixed, non-dynamic enumerable to IUEnumerable. GetIEnumerable hands
                // out the array from _tagList.ToArray().
                return true;
            }
        }

        public bool IsIEnumerableDynamic()
        {
            lock (this._lock)
            {
                return false;
            }
        }

        public System.Collections.IEnumerable GetIEnumerable()
        {
            lock (this._lock)
            {
                return this._tagList.ToArray();
            }
        }

        public bool IsCountable()
        {
            lock (this._lock)
            {
                return true;
            }
        }

        public long Count()
        {
            lock (this._lock)
            {
                return this.TagCount();
            }
        }

        public bool HasLBound()
        {
            lock (this._lock)
            {
                return true;
            }
        }

        public bool HasUBound()
        {
            lock (this._lock)
            {
                return true;
            }
        }

        public long LBound()
        {
            lock (this._lock)
            {
                return 0;
            }
        }

        public long UBound()
        {
            lock (this._lock)
            {
                // Returns the element count, so a list of 3 tags reports LBound 0 and UBound 3.
                return this.TagCount();
            }
        }
    }
}
