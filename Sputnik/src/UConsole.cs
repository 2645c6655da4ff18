using Sputnik.LInterfaces;
using System.IO;
using Sputnik.LUtils;


namespace Sputnik
{
	public class UConsole : IUConsole
	{
		public UConsole()
		{


		}

        /// <summary>
        /// Checks if this is an actual console
        /// </summary>
        public bool IsConsole()
        {
            // OpenStandardInput returns Stream.Null when the process has no standard input handle.
            return System.Console.OpenStandardInput(1) != Stream.Null;
        }


        /// <summary>
        /// Clears the console
        /// </summary>
        public void Clear()
        {
            System.Console.Clear();
		}


        /// <summary>
        /// Pauses the console
        /// </summary>
        public void Pause()
        {
            System.Console.ReadKey();
        }


        /// <summary>
        /// Reads a key from the console
        /// </summary>
        public System.ConsoleKeyInfo ReadKey()
        {
            return System.Console.ReadKey();
        }


        /// <summary>
        /// Reads a character from the console
        /// </summary>
        public int Read()
        {
            // Returns -1 at end of input.
            return System.Console.Read();
        }


        public string ReadLine()
        {
            // Returns null once standard input is exhausted.
            return System.Console.ReadLine();
        }


        /// <summary>
        /// Write the specified format and args.
        /// </summary>
        public void Write(string format, params object[] args)
        {
            // With no args the text is written as is, so a literal "%" in plain output is not
            // treated as a format specifier.
            var formatted = (args == null || args.Length == 0) ? format : UStringUtils.Sprintf(format, args);
            System.Console.Write(formatted);
		}


        /// <summary>
        /// Writes a new line
        /// </summary>
        public void WriteLine()
        {
            System.Console.WriteLine();
        }


        /// <summary>
        /// Write the specified format and args plus a new line.
        /// </summary>
        public void WriteLine(string format, params object[] args)
        {
            // Same rule as Write: Sprintf runs only when arguments are given.
            var formatted = (args == null || args.Length == 0) ? format : UStringUtils.Sprintf(format, args);
            System.Console.WriteLine(formatted);
		}
	}
}
