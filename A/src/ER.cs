/*
 * Adds a Task extension that hands the task to a handler, plus a nested singleton holding two
 * cached Action<Task> fields and two task-forwarding methods.
 */
using System;
using System.Threading.Tasks;
using Sputnik;

namespace A;

public static class ER
{
	[Serializable]
	internal sealed class an
	{
		public static readonly an fbw = NSR.Y();

		public static Action<Task> fbx;

		public static Action<Task> fby;

		internal void Y(Task task)
		{
			VHQ.Y.Invoke(this, task);
		}

		internal void K(Task task)
		{
			OHQ.Y.Invoke(this, task);
		}
	}

	public static void Y(this Task value)
	{
		TGB.Y.Invoke(value);
	}
}
