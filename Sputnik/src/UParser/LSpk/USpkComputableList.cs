/*
 * Holds an ordered sequence of syntax nodes as a plain array, and replaces the whole array on
 * every Add, Insert or Remove, so Count is always the array length. Constructors wrap host values
 * in USpkSvLink nodes or copy node references out of another list. Parse flattens the grammar's
 * container nodes into their elements. Execution goes through the stack's executor. Serialization
 * writes a count, then each node's ToBinary blob.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Sputnik.UParser.LSpk
{
	public class USpkComputableList : IUDisposable
	{
		/// <summary>
		/// Replaced wholesale by every mutating method, so a reference taken to this array can go
		/// stale after any Add, Insert, Remove or Clear.
		/// </summary>
		public USpkComputable[] Computables;

		public USpkComputableList()
		{
			Computables = new USpkComputable[0];
			IsDisposed = false;
		}
		/// <summary>
		/// Each element of the UAv is fetched with Get and wrapped in a USpkSvLink, so executing
		/// the node yields that value.
		/// </summary>
		public USpkComputableList(UAv args)
		{
			Computables = new USpkComputable[args.Count];

			for(int n = 0; n < args.Count; n++)
			{
				Computables[n] = new USpkSvLink( args.Get(n));
			}

			IsDisposed = false;
		}
		public USpkComputableList(params object[] args) : this(args as IList<object>)
		{

		}

		/// <summary>
		/// The type checks run in order and the first match wins. A string or a byte[] is wrapped
		/// with the true flag, and a byte[] is first turned into a UByteString. Any other object
		/// goes to the general USv constructor.
		/// </summary>
		public USpkComputableList(IList<object> args)
		{
			Computables = new USpkComputable[args.Count];

			for (int n = 0; n < args.Count; n++)
			{
				object arg = args[n];

				if(arg is USv)
				{
					Computables[n] = new USpkSvLink(arg as USv);
					continue;
				}
				else if (arg is UAv)
				{
					Computables[n] = new USpkSvLink(new USv( arg as UAv));
					continue;
				}
				else if (arg is UOv)
				{
					Computables[n] = new USpkSvLink(new USv( arg as UOv));
					continue;
				}
				else if (arg is string)
				{
					Computables[n] = new USpkSvLink(new USv(arg as string, true));
					continue;
				}
				else if (arg is UByteString)
				{
					Computables[n] = new USpkSvLink(new USv( arg as UByteString));
					continue;
				}
				else if (arg is byte[])
				{
					Computables[n] = new USpkSvLink(new USv( new UByteString(arg as byte[], true)));
					continue;
				}

				Computables[n] = new USpkSvLink(new USv( arg));
			}

			IsDisposed = false;
		}

		/// <summary>
		/// Shallow copy: the new array holds the same node objects, so changing a node is seen
		/// through both lists, while adding or removing in one list is not.
		/// </summary>
		public USpkComputableList(USpkComputableList lst)
		{
			Computables = new USpkComputable[lst.Count];

			for (int i = 0; i < lst.Count; i++)
			{
				Computables[i] = lst.Computables[i];
			}

			IsDisposed = false;
		}
		public USpkComputableList(USpkComputableList lst, int start)
		{
			// OffsetCalc turns the start into a valid start and length against lst.Count. When it
			// reports invalid, the result is an empty list rather than an exception.
			UMathUtils.UOffsetElem calc = UMathUtils.OffsetCalc(lst.Count, start);

			if (!calc.IsValid)
			{
				Computables = new USpkComputable[0];
				IsDisposed = false;

				return;
			}

			Computables = new USpkComputable[calc.Length];

			int j = 0;
			for (int i = calc.Start; i < calc.Start + calc.Length; i++)
			{
				Computables[j] = lst.Computables[i];

				j++;
			}

			IsDisposed = false;
		}
		public USpkComputableList(USpkComputableList lst, int start, int length)
		{
			UMathUtils.UOffsetElem calc = UMathUtils.OffsetCalc(lst.Count, start, length);

			if (!calc.IsValid)
			{
				Computables = new USpkComputable[0];
				IsDisposed = false;

				return;
			}

			Computables = new USpkComputable[calc.Length];

			int j = 0;
			for (int i = calc.Start; i < calc.Start + calc.Length; i++)
			{
				Computables[j] = lst.Computables[i];

				j++;
			}

			IsDisposed = false;
		}
		public USpkComputableList(params USpkComputable[] args)
		{
			// A null array gives an empty list. IsDisposed is skipped on this path but keeps the
			// auto-property default of false.
			if (args == null)
			{
				Computables = new USpkComputable[0];

				return;
			}

			List<USpkComputable> lst = args.ToList();

			Computables = lst.ToArray();

			lst.Clear();

			IsDisposed = false;
		}

		public int Count
		{
			get
			{
				return Computables.Length;
			}
		}

		public bool IsDisposed
		{
			get;
			set;
		}

		/// <summary>
		/// Reads never throw: an out-of-range index yields a new USpkBlankComputable, and an
		/// out-of-range write is dropped without effect.
		/// </summary>
		public  USpkComputable this[int i]
		{
			get
			{
				if (!Exists(i))
				{
					return new USpkBlankComputable();
				}

				return Computables[i];
			}
			set
			{
				if (!Exists(i))
				{
					return;
				}

				Computables[i] = value;
			}
		}
		/// <summary>
		/// Flattens the six known container nodes into their elements, which are copied into a new
		/// list so the container's own list is not shared. Any other node becomes a one-element
		/// list and null gives an empty list. For example, an expressions node over [a, b] gives
		/// [a, b], and a lone x gives [x].
		/// </summary>
		public static USpkComputableList Parse(USpkComputable token)
		{
			USpkComputableList lst = new USpkComputableList();

			if (token == null)
			{
				return lst;
			}

			if (token is USpkCaseList)
			{
				USpkCaseList cases = token as USpkCaseList;

				lst.Add(cases.ComputableList);

				return lst;
			}

			if (token is USpkClassDecls)
			{
				USpkClassDecls decls = token as USpkClassDecls;

				lst.Add(decls.ComputableList);

				return lst;
			}

			if (token is USpkParams)
			{
				USpkParams parms = token as USpkParams;

				lst.Add(parms.ComputableList);

				return lst;
			}

			if (token is USpkDecls)
			{
				USpkDecls decls = token as USpkDecls;

				lst.Add(decls.ComputableList);

				return lst;
			}

			if (token is USpkExpressions)
			{
				USpkExpressions exprs = token as USpkExpressions;

				lst.Add(exprs.ComputableList);

				return lst;
			}


			if (token is USpkCallBlock)
			{
				USpkCallBlock block = token as USpkCallBlock;

				lst.Add(block.ComputableList);

				return lst;
			}

			lst.Add(token);
			return lst;
		}
		public USpkComputableList GetSubList(int start)
		{
			return new USpkComputableList(this, start);
		}
		public USpkComputableList GetSubList(int start, int length)
		{
			return new USpkComputableList(this, start, length);
		}

		/// <summary>
		/// Returns the index of the first named block whose Label equals name exactly, or -1 if
		/// there is none. Type is checked before the cast, so other nodes are skipped without a
		/// cast.
		/// </summary>
		public int IndexOfNamedBlock(string name)
		{
			for (int i = 0; i < Computables.Length; i++)
			{
				USpkComputable computable = Computables[i];

				if (computable.Type == USpkComputableType.NamedBlock)
				{
					USpkNamedBlock nblock = computable as USpkNamedBlock;

					if (nblock != null)
					{
						string label = nblock.Label;

						if (label == name)
						{
							return i;
						}
					}
				}
			}

			return -1;
		}
		/// <summary>
		/// The IsDisposed flag makes repeat calls do nothing. Only the array is emptied; the nodes
		/// it held are not disposed.
		/// </summary>
		public void Dispose()
		{
			if (IsDisposed)
			{
				return;
			}

			IsDisposed = true;

			Clear();
		}
		public void Execute(UStack stack)
		{
			stack.Spk.Execute(stack, this);
		}
		public void Clear()
		{
			Computables = new USpkComputable[0];
		}
		public bool Exists(int index)
		{
			return index >= 0 && index < Count;
		}
		public  void Add(USpkComputable decl)
		{
			List<USpkComputable> lst = Computables.ToList();

			lst.Add(decl);

			Computables = lst.ToArray();

			lst.Clear();
		}
		public void Add(USpkComputableList list)
		{
			foreach (USpkComputable item in list.Computables)
			{
				Add(item);
			}
		}
		public void AddRange(IEnumerable<USpkComputable> cast)
		{
			List<USpkComputable> lst = Computables.ToList();

			lst.AddRange(cast);

			Computables = lst.ToArray();

			lst.Clear();
		}
		/// <summary>
		/// Incrementing index keeps the inserted items in their own order: inserting [x, y] at 1
		/// into [a, b] gives [a, x, y, b].
		/// </summary>
		public  void Insert(int index, USpkComputableList decl)
		{
			foreach (USpkComputable item in decl.Computables)
			{
				Insert(index++, item);
			}
		}
		public  void Insert(int index, USpkComputable decl)
		{
			List<USpkComputable> lst = Computables.ToList();

			lst.Insert(index, decl);

			Computables = lst.ToArray();

			lst.Clear();
		}
		public  void RemoveAt(int index)
		{
			List<USpkComputable> lst = Computables.ToList();

			lst.RemoveAt(index);

			Computables = lst.ToArray();

			lst.Clear();
		}
		public void Remove<T>()
		{
			List<USpkComputable> lst = Computables.ToList();

			// After a removal, i is decremented so that the element which moved down into slot i
			// is tested too; without this, two adjacent matches would leave the second one behind.
			for(int i = 0; i < lst.Count; i++)
			{
				if(UTypeUtils.IsType<T>(lst[i]))
				{
					lst.RemoveAt(i);
					i--;
				}
			}

			Computables = lst.ToArray();

			lst.Clear();
		}
		public void Remove(Type type)
		{
			List<USpkComputable> lst = Computables.ToList();

			for (int i = 0; i < lst.Count; i++)
			{
				if (UTypeUtils.IsType(type, lst[i]))
				{
					lst.RemoveAt(i);
					i--;
				}
			}

			Computables = lst.ToArray();

			lst.Clear();
		}
		/// <summary>
		/// Like the copy constructor, this copies only node references.
		/// </summary>
		public USpkComputableList Clone()
		{
			USpkComputable[] comClone = new USpkComputable[Count];

			for (int i = 0; i < Computables.Length; i++)
			{
				comClone[i] = Computables[i];
			}

			USpkComputableList clone = new USpkComputableList()
			{
				Computables = comClone
			};

			return clone;
		}

		/// <summary>
		/// Evaluates each node in order through GetSv. If a script exception makes GetSv throw
		/// USpkUnwind, the nodes after it are not evaluated and no array is returned.
		/// </summary>
		public USv[] ToSvArray(UStack stack)
		{
			USv[] values = new USv[Count];

			for (int i = 0; i < Computables.Length; i++)
			{
				USpkComputable computable = Computables[i];

				values[i] = computable.GetSv(stack);
			}

			return values;
		}

		/// <summary>
		/// The "SpkB" tag goes before the count so that FromBinary and FromBinaryEnc can reject
		/// foreign bytes.
		/// </summary>
		public byte[] ToBinary()
		{
			using(UByteBuffer buf = new UByteBuffer())
			{
				buf.AppendTb("SpkB");
				Serialize(buf);

				return buf.ReadAll();
			}
		}
		/// <summary>
		/// Bytes without the tag give an empty list instead of an exception.
		/// </summary>
		public static USpkComputableList FromBinary(byte[] bin)
		{
			USpkComputableList computables = new USpkComputableList();
			using (UByteBuffer buf = new UByteBuffer(bin))
			{
				string identification = buf.ReadBt();
				if (identification != "SpkB")
				{
					return computables;
				}

				computables.Unserialize(buf);

				return computables;
			}
		}

		/// <summary>
		/// Reverses ToBinaryEnc. Each byte from index 4 on is mapped to 255 minus itself, which is
		/// its own inverse: 0x10 becomes 0xEF and then 0x10 again. The first four bytes are copied
		/// as they are.
		/// </summary>
		public static USpkComputableList FromBinaryEnc(byte[] bin)
		{
			USpkComputableList computables = new USpkComputableList();
			using (UByteBuffer buf = new UByteBuffer(bin.Length))
			{
				for(int n = 0; n < bin.Length; n++)
				{
					// header exception
					if (n >= 4)
					{
						buf[n] = (byte)(255 - bin[n]);
					}
					else
					{
						buf[n] = bin[n];
					}
				}
				// Reset buffer index
				buf.Rewind();

				string identification = buf.ReadBt();
				if (identification != "SpkB")
				{
					return computables;
				}

				computables.Unserialize(buf);

				return computables;
			}
		}

		/// <summary>
		/// Changes the array returned by ToBinary in place, leaving its first four bytes as they
		/// are so the tag check in FromBinaryEnc still works.
		/// </summary>
		public byte[] ToBinaryEnc()
		{
			byte[] bin = this.ToBinary();

			for (int n = 4; n < bin.Length; n++)
			{
				bin[n] = (byte)(255 - bin[n]);
			}

			return bin;
		}

		public void Serialize(UByteBuffer stream)
		{
			stream.AppendPack('N', Count);
			foreach (USpkComputable computable in Computables)
			{
				stream.AppendPBinaryN(computable.ToBinary());
			}
		}
		/// <summary>
		/// Clear comes first so a reused list does not keep its old nodes. A blob whose type
		/// FromBinary cannot resolve is added as a null entry, which keeps the count matching the
		/// stream.
		/// </summary>
		public void Unserialize(UByteBuffer stream)
		{
			Clear();

			USv count = stream.ReadUnpack('N');
			for(int i = 0; i < (int)count; i++)
			{
				byte[] bin = stream.ReadPBinaryN();
				USpkComputable computable = USpkComputable.FromBinary(bin);
				Add(computable);
			}
		}
		/// <summary>
		/// Short-circuit AND. An empty list is false, and a single ArgEmpty node is true without
		/// being executed. Otherwise nodes run in order until one leaves a false value: for [1, 0,
		/// f()] the call f() never runs. Execute is used rather than GetSv, so the return slot
		/// keeps the last value and no USpkUnwind is raised.
		/// </summary>
		public bool IsTrue(UStack stack)
		{
			if (Computables.Length == 0)
			{
				return false;
			}

			if(Computables.Length == 1 && Computables[0].Type == USpkComputableType.ArgEmpty)
			{
				return true;
			}

			foreach (USpkComputable exp in Computables)
			{
				exp.Execute(stack);
				if (!stack.GetRetVar().IsTrue())
				{
					return false;
				}
			}

			return true;
		}
		/// <summary>
		/// Returns true as soon as one expression is true, and false when none is; empty is false
		/// and a single empty argument is true.
		/// </summary>
		public bool IsAnyTrue(UStack stack)
		{
			if (Computables.Length == 0)
			{
				return false;
			}

			if (Computables.Length == 1 && Computables[0].Type == USpkComputableType.ArgEmpty)
			{
				return true;
			}

			// As in IsTrue, nodes run through Execute, so the return slot is not cleared
			// afterwards and a script exception does not unwind from here.
			foreach (USpkComputable exp in Computables)
			{
				exp.Execute(stack);
				if (stack.GetRetVar().IsTrue())
				{
					return true;
				}
			}

			return false;
		}
	}
}
