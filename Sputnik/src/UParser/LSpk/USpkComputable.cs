/*
 * Base of every script syntax node: subclasses supply execution against a UStack and their own
 * payload serialization. GetSv wraps Execute to read a value through the stack's return slot.
 * ToBinary and FromBinary add a type-name header so that any node can be rebuilt from bytes by
 * reflection, and the Safe variants add a wrapper that can also carry null.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;

using Sputnik.LInterfaces;
using Sputnik.LUtils;
using System;
using System.Linq;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
	public abstract class USpkComputable : SemanticToken
	{
		public abstract BSNParser.Parser.IToken Token { get; } 
		public abstract USpkComputableType Type { get; }
		public abstract void Execute(UStack stack);
		public abstract void Serialize(UByteBuffer stream);
		public abstract void Unserialize(UByteBuffer stream);
		/// <summary>
		/// Resets the return slot before and after execution so a stale value from an earlier node
		/// is never returned, and the caller gets the value while the stack is left cleared. A
		/// script exception raised while computing the value throws USpkUnwind, so the expression
		/// that asked for it stops (one already pending before, e.g. while the exception object is
		/// built, does not).
		/// </summary>
		public virtual USv GetSv(UStack stack)
		{
			bool pending = stack.Handler.ExceptionTriggered;
			stack.ResetRetVar();
			Execute(stack);

			USv ret = stack.GetRetVar();
			stack.ResetRetVar();

			if (!pending && stack.Handler.ExceptionTriggered)
			{
				throw new USpkUnwind(stack);
			}

			return ret;
		}
		/// <summary>
		/// Matches only when T is the exact runtime type, its direct base type, or an interface it
		/// implements. For a class C deriving from B, which derives from USpkComputable,
		/// As&lt;USpkComputable&gt;() therefore returns null.
		/// </summary>
		public T As<T>() where T : USpkComputable
		{
			USpkComputable computable = this;
			Type t = GetType();

			if (t.BaseType == typeof(T))
			{
				return (computable) as T;
			}
			else if (t == typeof(T) || t.GetInterfaces().Contains(typeof(T)))
			{
				return computable as T;
			}

			return null;
		}
		/// <summary>
		/// Layout: an inner buffer holds a bool presence flag, then the ToBinary blob only if the
		/// flag is true. That inner buffer is then wrapped once more with AppendPBinaryN, so null
		/// input still yields readable bytes.
		/// </summary>
		public static byte[] ToBinarySafe(USpkComputable expr)
		{
			using(UByteBuffer buf = new UByteBuffer())
			{
				buf.AppendBool(expr != null);

				if (expr != null)
				{
					buf.AppendPBinaryN(expr.ToBinary());
				}

				byte[] result = buf.ReadAll();
				buf.Clear();

				buf.AppendPBinaryN(result);

				return buf.ReadAll();
			}
		}
		public static T FromBinarySafe<T>(byte[] bin) where T : USpkComputable
		{
			USpkComputable computable = FromBinarySafe(bin);
			if(computable == null)
			{
				return null;
			}
			Type t = computable.GetType();

			if (t.BaseType == typeof(T))
			{
				return (computable) as T;
			}
			else if(t == typeof(T) || t.GetInterfaces().Contains(typeof(T)))
            {
				return computable as T;
            }

			return null;
		}
		/// <summary>
		/// Undoes ToBinarySafe: it unwraps the outer blob, reloads the buffer with its contents
		/// from position 0, and reads the flag. A false flag gives null without reading further.
		/// </summary>
		public static USpkComputable FromBinarySafe(byte[] bin)
		{
			using (UByteBuffer buf = new UByteBuffer(bin))
			{
				byte[] result = buf.ReadPBinaryN();
				buf.Clear();

				buf.SetData(result);
				buf.SetPos(0);

				if (!buf.ReadBool())
				{
					return null;
				}

				return FromBinary(buf.ReadPBinaryN());
			}
		}
		/// <summary>
		/// The header is the short class name, not the namespace-qualified name, so FromBinary can
		/// only find classes that live in this same namespace.
		/// </summary>
		public byte[] ToBinary()
		{
			using(UByteBuffer buf = new UByteBuffer())
			{
				buf.AppendPStringN(GetType().Name);
				Serialize(buf);

				return buf.ReadAll();
			}
		}
		public static T FromBinary<T>(byte[] bin) where T : USpkComputable
		{

			USpkComputable computable = FromBinary(bin);
			if (computable == null)
			{
				return null;
			}

			Type t = computable.GetType();

			if (t.BaseType == typeof(T))
			{
				return (computable) as T;
			}
			else if (t == typeof(T) || t.GetInterfaces().Contains(typeof(T)))
			{
				return computable as T;
			}

			return null;
		}
		/// <summary>
		/// The name read from the header is prefixed with this class's namespace and resolved by
		/// Type.GetType. An unknown name or a non-node type gives null. The type must have a public
		/// parameterless constructor, which Activator.CreateInstance needs; Unserialize then reads
		/// the rest of the buffer into it.
		/// </summary>
		public static USpkComputable FromBinary(byte[] bin)
		{
			using (UByteBuffer buf = new UByteBuffer(bin))
			{
				string type = buf.ReadPStringN();

				string spkNamespace = typeof(USpkComputable).Namespace;
				Type t = System.Type.GetType(spkNamespace + "." + type);

				if(t == null)
				{
					return null;
				}

				object obj = Activator.CreateInstance(t);

				USpkComputable computable = obj as USpkComputable;

				if (computable == null)
				{
					return null;
				}

				computable.Unserialize(buf);

				return computable;
			}
		}
	}
}
