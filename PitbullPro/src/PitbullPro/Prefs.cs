namespace PitbullPro {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Sputnik;
	using SpkEncryptString = Sputnik.cfEncryptString;
	using SpkJson = Sputnik.SputnikJson;
	using System.Threading;
	using SpkIo = Sputnik.SpkIo;

	/// <summary>
	/// Settings are held as one keyed array and guarded by a single lock, so callers on different
	/// threads see each change either whole or not at all.
	/// </summary>
	public class Prefs : ISputnikDisposable {
		private AV _prefs;

		public bool IsDisposed { get; set; }
		public int Count {
			get { return _prefs.Count; }
		}


		/// <summary>
		/// whether the saved text is pretty printed
		/// </summary>
		public bool Pretty { get; set; }

		readonly object _myLock = new object();


		/// <summary>
		/// constructor
		/// </summary>
		public Prefs() {
			_prefs = new AV();
			Pretty = true; // true.
			IsDisposed = false;
		}

		/// <summary>
		/// The pretty flag only affects how ToString writes the text; loading reads either layout.
		/// </summary>
		public Prefs(bool pretty) {
			_prefs = new AV();
			Pretty = pretty;
			IsDisposed = false;
		}

		/// <summary>
		/// Only the flag is set here; the stored settings stay usable after disposal.
		/// </summary>
		public void Dispose() {
			if (IsDisposed)
				return;
			IsDisposed = true;
		}

		/// <summary>
		/// converts text representing preferences to a list
		/// </summary>
		public void FromString(string str) {
			// The decoder is asked for an array with a nesting limit of 512. Text that does not
			// decode to an array leaves the settings empty instead of keeping the old ones.
			var j = new SpkJson();
			j.SetDecodeOptions(SpkJson.JsonDecodeOptions.Array, false, 512);
			var sv = j.Deserialize(str);
			j.Dispose();
			if (sv.DataType() == SvType.Array)
				_prefs = sv.GetArray();
			else
				_prefs.Clear(false);
		}

		/// <summary>
		/// converts list of preferences to text
		/// </summary>
		public override string ToString() {
			// The settings are wrapped in a single value so the serializer writes them as one JSON
			// object.
			var arr = new SV(); // get as hash:
			arr.SetValueArray(_prefs, false);
			var j = new SpkJson();
			if (Pretty)
				j.SetEncodeOptions(SpkJson.JsonEncodeOptions.Pretty);
			j.Serialize(arr);
			var tmp = j.ToString();
			j.Dispose();
			return tmp;
		}

		/// <summary>
		/// saves to file
		/// </summary>
		public void Save(string fileName) {
			// Serialising inside the lock means the saved text is a snapshot that no concurrent
			// setter can tear.
			lock (_myLock) {

				// are we serialising?
				var x = ToString();
				var ind = 0;
				// A failed save is retried up to 101 times, sleeping about 1 ms between tries.
				// After that it gives up without telling the caller, so a locked file can leave
				// the old contents on disk.
				while (Utils.SafeSave(fileName, x) == false) {
					ind++;
					Thread.Sleep(1);
					if (ind > 100)
						break;
				}
			}
		}

		/// <summary>
		/// loads from file
		/// </summary>
		public void Load(string fileName) {
			lock (_myLock) {
				// A missing file clears the settings rather than keeping whatever was loaded
				// before.
				if (SpkIo.File.Exists(fileName))
					FromString(SpkIo.File.ReadAllText(fileName));
				else
					_prefs.Clear(false);
			}
		}

		/// <summary>
		/// clears everything
		/// </summary>
		public void Clear() {
			lock (_myLock) {
				_prefs.Clear(false);
			}
		}

		/// <summary>
		/// checks if a key exists
		/// </summary>
		public bool KeyExists(string name) {
			bool retVal;
			lock (_myLock) {
				retVal = _prefs.KeyExists(name);
			}
			return retVal;
		}

		/// <summary>
		/// gets the prefs in the form of a hash table
		/// </summary>
		public IOrderedEnumerable<KeyValuePair<string, SV>> GetHash() {
			IOrderedEnumerable<KeyValuePair<string, SV>> retVal;
			lock (_myLock) {
				// The ordered sequence is handed out after the lock is released, so enumerating it
				// later is not covered by the lock.
				retVal = _prefs.GetHash();
			}
			return retVal;
		}

		/// <summary>
		/// deletes a preference
		/// </summary>
		public void Delete(string name) {
			lock (_myLock) {
				if (_prefs.KeyExists(name) == false)
					return;
				_prefs.Delete(name, true);
			}
		}

		/// <summary>
		/// gets a preference as an sv
		/// </summary>
		public SV GetSv(string name) {
			SV retVal;
			lock (_myLock) {
				var val = _prefs.Get(name);
				// An absent key yields an empty value rather than null, so callers never need a
				// null check.
				retVal = val ?? new SV();
			}
			return retVal;
		}

		/// <summary>
		/// this returns the array asocciated with the name:
		/// </summary>
		public AV GetAv(string name) {
			AV retVal;
			lock (_myLock) {
				var tmp = _prefs.Get(name);
				if (tmp == null) {
					retVal = new AV();
				} else if (tmp.DataType() != SvType.Array) {
					retVal = new AV();
				} else {
					var tr = tmp.GetArray();
					retVal = tr ?? new AV();
				}
			}
			return retVal;
		}

		/// <summary>
		/// gets a string preference
		/// </summary>
		public string GetString(string name) {
			string retVal;
			lock (_myLock) {
				var val = _prefs.Get(name);
				retVal = val ?? "";
			}
			return retVal;
		}

		/// <summary>
		/// gets a string preference that is decrypted based on a password
		/// </summary>
		public string GetStringEnc(string name, string password) {
			string retVal;
			lock (_myLock) {
				var val = _prefs.Get(name);
				// A missing key gives an empty string without trying to decrypt.
				retVal = val == null ? "" : SpkEncryptString.DecryptString(val, password);
			}
			return retVal;
		}

		/// <summary>
		/// Each numeric and boolean getter returns zero or false for a missing key, so a stored
		/// zero cannot be told apart from an absent one without KeyExists.
		/// </summary>
		public int GetInteger(string name) {
			int retVal;
			lock (_myLock) {
				var val = _prefs.Get(name);
				retVal = val ?? 0;
			}
			return retVal;
		}

		public long GetIntegerLong(string name) {
			long retVal;
			lock (_myLock) {
				var val = _prefs.Get(name);
				retVal = val ?? 0L;
			}
			return retVal;
		}

		public uint GetUInteger(string name) {
			uint retVal;
			lock (_myLock) {
				var val = _prefs.Get(name);
				retVal = val ?? 0;
			}
			return retVal;
		}

		public ulong GetUIntegerLong(string name) {
			ulong retVal;
			lock (_myLock) {
				var val = _prefs.Get(name);
				retVal = val ?? 0L;
			}
			return retVal;
		}

		public float GetFloat(string name) {
			float retVal;
			lock (_myLock) {
				var val = _prefs.Get(name);
				retVal = val ?? 0.0f;
			}
			return retVal;
		}

		public double GetDouble(string name) {
			double retVal;
			lock (_myLock) {
				var val = _prefs.Get(name);
				retVal = val ?? 0.0;
			}
			return retVal;
		}

		public bool GetBoolean(string name) {
			bool retVal;
			lock (_myLock) {
				var val = _prefs.Get(name);
				retVal = val ?? false;
			}
			return retVal;
		}

		/// <summary>
		/// acts as an encoded data string instead of raw binary
		/// </summary>
		public void SetBinary(string name, byte[] value) {
			lock (_myLock) {
				// Bytes are stored as a hex string with no separator, so [0x1A, 0xFF] is saved as
				// "1AFF" and JSON never holds raw binary.
				var x = new ByteString(value, true);
				_prefs.SetKey(name, new SV(x.ToHexString("")));
			}
		}

		/// <summary>
		/// acts as an encoded data string instead of raw binary
		/// </summary>
		public byte[] GetBinary(string name) {
			byte[] retVal;
			lock (_myLock) {
				var val = _prefs.Get(name);
				// Anything other than a string, including a missing key, comes back as an empty
				// array.
				if (val == null || val.DataType() != SvType.String) {
					retVal = new byte[0];
				} else {
					var str = val.ToString(false);
					retVal = ByteString.FromHexString(str).Data;
				}
			}
			return retVal;
		}

		/// <summary>
		/// save/retrieve different types of variables:
		/// </summary>
		public void SetSv(string name, SV value) {
			lock (_myLock) {
				_prefs.SetKey(name, value);
			}
		}

		/// <summary>
		/// sets an array preference
		/// </summary>
		public void SetAv(string name, AV value) {
			lock (_myLock) {
				var x = new SV();
				x.SetValueArray(value, false);
				_prefs.SetKey(name, x);
			}
		}

		/// <summary>
		/// save/retrieve different types of variables:
		/// </summary>
		public void SetString(string name, string value) {
			lock (_myLock) {
				_prefs.SetKey(name, new SV(value));
			}
		}

		/// <summary>
		/// sets a string preference encrypted with a password
		/// </summary>
		public void SetStringEnc(string name, string value, string pass) {
			lock (_myLock) {
				var val = SpkEncryptString.EncryptString(value, pass);
				_prefs.SetKey(name, new SV(val));
			}
		}


		/// <summary>
		/// sets an integer preference
		/// </summary>
		public void SetInteger(string name, int value) {
			lock (_myLock) {
				_prefs.SetKey(name, new SV(value));
			}
		}

		public void SetIntegerLong(string name, long value) {
			lock (_myLock) {
				_prefs.SetKey(name, new SV(value));
			}
		}

		public void SetUInteger(string name, uint value) {
			lock (_myLock) {
				_prefs.SetKey(name, new SV(value));
			}
		}

		public void SetUIntegerLong(string name, ulong value) {
			lock (_myLock) {
				_prefs.SetKey(name, new SV(value));
			}
		}

		public void SetFloat(string name, float value) {
			lock (_myLock) {
				_prefs.SetKey(name, new SV(value));
			}
		}

		public void SetDouble(string name, double value) {
			lock (_myLock) {
				_prefs.SetKey(name, new SV(value));
			}
		}

		public void SetBoolean(string name, bool value) {
			lock (_myLock) {
				_prefs.SetKey(name, new SV(value));
			}
		}
	}
}
