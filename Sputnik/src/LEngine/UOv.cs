using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Sputnik.LInterfaces;

namespace Sputnik.LEngine
{
	/// <summary>
	/// Holds a host object inside a script value. Copies of the holder (Clone, the UOv copy
	/// constructor) point at the same object, so a script value copied from another one shares its
	/// object rather than duplicating it; a real copy of the object is made only by the clone()
	/// script function. Disposing the holder lets go of the object but leaves the object itself
	/// alone, because other holders may still use it.
	/// </summary>
	public class UOv : IUDisposable
	{
		/// <summary>
		/// Identity numbers per held object. The table keeps no object alive, and an object gets
		/// the same number however many holders point at it.
		/// </summary>
		private static readonly ConditionalWeakTable<object, object> _ids = new ConditionalWeakTable<object, object>();
		private static long _lastId;

		private object _object;

		public UOv(object obj)
		{
			_object = obj;
			IsDisposed = false;
		}

		/// <summary>
		/// Points at the same object as another holder; a null holder gives a holder of nothing.
		/// </summary>
		public UOv(UOv other)
		{
			_object = other == null ? null : other._object;
			IsDisposed = false;
		}

		public bool IsDisposed { get; set; }

		/// <summary>
		/// Identity of the held object: equal for every holder of the same object, different for
		/// different objects, and 0 when nothing is held.
		/// </summary>
		public ulong Id
		{
			get
			{
				var obj = _object;
				if (obj == null)
				{
					return 0;
				}
				var box = _ids.GetValue(obj, o => (object)(ulong)Interlocked.Increment(ref _lastId));
				return (ulong)box;
			}
		}

		/// <summary>
		/// The held object, or null once the holder is disposed.
		/// </summary>
		public object Object()
		{
			return IsDisposed ? null : _object;
		}

		/// <summary>
		/// A new holder of the same object. A disposed holder clones into a disposed one.
		/// </summary>
		public UOv Clone()
		{
			var copy = new UOv(this);
			copy.IsDisposed = IsDisposed;
			return copy;
		}

		public void Dispose()
		{
			if (IsDisposed)
			{
				return;
			}
			IsDisposed = true;
			_object = null;
		}

		public override string ToString()
		{
			var obj = Object();
			return obj == null ? "" : obj.ToString();
		}
	}
}
