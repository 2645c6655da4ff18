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
            ReadKey();
        }


        /// <summary>
        /// Reads a key from the console
        /// </summary>
        public System.ConsoleKeyInfo ReadKey()
        {
            if (!System.Console.IsInputRedirected)
            {
                return System.Console.ReadKey();
            }

            // Piped or file input has no keys: the next character stands for the key that typed
            // it ("\n" is Enter); at end of input the result is empty (key 0).
            int c = System.Console.Read();
            if (c == '\r' && System.Console.In.Peek() == '\n')
            {
                c = System.Console.Read();
            }
            if (c < 0)
            {
                return new System.ConsoleKeyInfo();
            }

            char ch = (char)c;
            System.ConsoleKey key = 0;
            if (ch >= 'a' && ch <= 'z')
            {
                key = System.ConsoleKey.A + (ch - 'a');
            }
            else if (ch >= 'A' && ch <= 'Z')
            {
                key = System.ConsoleKey.A + (ch - 'A');
            }
            else if (ch >= '0' && ch <= '9')
            {
                key = System.ConsoleKey.D0 + (ch - '0');
            }
            else if (ch == '\n' || ch == '\r')
            {
                key = System.ConsoleKey.Enter;
                ch = '\r';
            }
            else if (ch == ' ')
            {
                key = System.ConsoleKey.Spacebar;
            }
            else if (ch == '\t')
            {
                key = System.ConsoleKey.Tab;
            }
            else if (ch == (char)27)
            {
                key = System.ConsoleKey.Escape;
            }
            return new System.ConsoleKeyInfo(ch, key, ch >= 'A' && ch <= 'Z', false, false);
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
