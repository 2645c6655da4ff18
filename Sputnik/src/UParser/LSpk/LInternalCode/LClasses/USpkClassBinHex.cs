/*
 * Exposes BinHex encoding to scripts as a class whose instances keep file name, type, creator,
 * data fork, resource fork and two flag bytes in named local variables. Encode copies those
 * variables into a UBinHex worker and returns its character output. Decode runs the worker the
 * other way and copies its fields back. Clear resets all seven variables and runs on construction
 * and destruction.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LExtensions;
using System;
using System.Linq;
using static Sputnik.LEngine.USpkClassUtils;

namespace Sputnik.UParser.LSpk.LInternalCode.LClasses
{
	public class USpkClassBinHex : USpkClass
	{
		public USpkClassBinHex() : base(new USpkIdentifier("BinHex"))
		{
			USpkClassUtils.AddFuncs(this);
		}

		/// <summary>
		/// Each getter and setter pair reads or writes one named local variable, so the name
		/// strings must match across the pair and Clear.
		/// </summary>
		public string GetFileName(USpkClassInstance cls)
		{
			return cls.GetLocalVar("filename").ToString();
		}

		public void SetFileName(USpkClassInstance cls, string x)
		{
			cls.SetLocalVar("filename", new USv(x));
		}

		public string GetFileType(USpkClassInstance cls)
		{
			return cls.GetLocalVar("filetype").ToString();
		}

		public void SetFileType(USpkClassInstance cls, string x)
		{
			cls.SetLocalVar("filetype", new USv(x));
		}

		public string GetFileCreator(USpkClassInstance cls)
		{
			return cls.GetLocalVar("filecreator").ToString();
		}

		public void SetFileCreator(USpkClassInstance cls, string x)
		{
			cls.SetLocalVar("filecreator", new USv(x));
		}

		public UByteString GetDataFork(USpkClassInstance cls)
		{
			return cls.GetLocalVar("datafork").ToBinary();
		}

		public void SetDataFork(USpkClassInstance cls, UByteString x)
		{
			cls.SetLocalVar("datafork", new USv(x));
		}

		public UByteString GetResourceFork(USpkClassInstance cls)
		{
			return cls.GetLocalVar("resourcefork").ToBinary();
		}

		public void SetResourceFork(USpkClassInstance cls, UByteString x)
		{
			cls.SetLocalVar("resourcefork", new USv(x));
		}

		public byte GetFlagA(USpkClassInstance cls)
		{
			return cls.GetLocalVar("flaga").ToByte();
		}

		public void SetFlagA(USpkClassInstance cls, byte x)
		{
			cls.SetLocalVar("flaga", new USv(x));
		}

		public byte GetFlagB(USpkClassInstance cls)
		{
			return cls.GetLocalVar("flagb").ToByte();
		}

		public void SetFlagB(USpkClassInstance cls, byte x)
		{
			cls.SetLocalVar("flagb", new USv(x));
		}

		public USv __Construct(USpkClassInstance cls, params USv[] args)
		{
			Clear(cls);
			return new USv();
		}

		public USv __Destruct(USpkClassInstance cls, params USv[] args)
		{
			Clear(cls);
			return new USv();
		}

		/// <summary>
		/// Sets the text fields to empty strings, both forks to empty byte strings and both flags
		/// to zero, then reports true; any arguments are ignored.
		/// </summary>
		public USv Clear(USpkClassInstance cls, params USv[] args)
		{

			SetFileName(cls, "");
			SetFileType(cls, "");
			SetFileCreator(cls, "");
			SetDataFork(cls, new UByteString());
			SetResourceFork(cls, new UByteString());
			SetFlagA(cls, 0);
			SetFlagB(cls, 0);

			return new USv(true);
		}

		public USv Encode(USpkClassInstance cls, params USv[] args)
		{
			using (var binhex = new UBinHex())
			{
				// The file name is kept as text but handed to the worker as a byte string.
				binhex.FileName  = new UByteString(GetFileName(cls));
				binhex.FileType = GetFileType(cls);
				binhex.FileCreator = GetFileCreator(cls);
				binhex.DataFork = GetDataFork(cls);
				binhex.ResourceFork = GetResourceFork(cls);
				binhex.Flag1 = GetFlagA(cls);
				binhex.Flag2 = GetFlagB(cls);

				// A result of 0 means success; any other code yields an empty value instead of the
				// characters.
				var r = binhex.Encode();
				return r == 0 ? new USv(binhex.BinHexChars) : new USv();
			}
		}

		public USv Decode(USpkClassInstance cls, params USv[] args)
		{
			using (var binhex = new UBinHex())
			{
				// Clearing first means a failed decode leaves the instance reset rather than
				// holding the previous fields.
				Clear(cls);
				// The first argument is read as binary. Fields are copied back only when the
				// worker reports 0, and the same code decides the true or false returned.
				binhex.BinHexChars = args.Index(0).ToBinary();

				var r = binhex.Decode();
				if (r == 0)
				{
					SetFileName(cls, binhex.FileName.ToString());
					SetFileType(cls, binhex.FileType);
					SetFileCreator(cls, binhex.FileCreator);
					SetDataFork(cls, binhex.DataFork);
					SetResourceFork(cls, binhex.ResourceFork);
					SetFlagA(cls, binhex.Flag1);
					SetFlagB(cls, binhex.Flag2);
				}

				return new USv(r == 0);
			}
		}
	}
}
