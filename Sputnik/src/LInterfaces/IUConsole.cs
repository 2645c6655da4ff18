using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	/// <summary>
	/// The text console an interpreter writes to and reads from. Write and WriteLine take a
	/// Sputnik format string; with no arguments the text is written as it is.
	/// </summary>
	[ComVisible(true)]
	public interface IUConsole {
		Boolean IsConsole();

		void Clear();

		void Pause();

		ConsoleKeyInfo ReadKey();

		String ReadLine();

		void Write(String format, params Object[] args);

		void WriteLine();

		void WriteLine(String format, params Object[] args);
	}
}
