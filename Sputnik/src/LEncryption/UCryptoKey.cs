/*
 * Wraps RSA keys and symmetric key/IV pairs as script-visible values that can be printed, cast to
 * string or binary, and serialized. UCryptoKey holds an RSACryptoServiceProvider that is generated
 * at a given size or loaded from XML or a CSP blob. A load that fails leaves Rsa null and
 * IsDisposed true instead of throwing. Its hashes are CRC32 over UCrypto.KeyToNbtData output.
 * UCryptoPass holds a 32-byte key and a 16-byte IV, made from random bytes or derived from a
 * password with PBKDF2. It caches a CRC32 of Key followed by Iv in Hash, and that value is only
 * refreshed when GenerateHash runs.
 */
using System;
using System.Security.Cryptography;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LHashers;
using Sputnik.LInterfaces;

namespace Sputnik.LEncryption
{
    public class UCryptoKey : IUDisposable, IUCastable, IUHandlesSvPrint, IUHandlesSvPrintDump, IUObjSerializable
    {
        /// <summary>
        /// Null after Dispose or after a failed load. ContainsPrivateKey and the hash helpers read
        /// it directly, so callers check IsDisposed before using them.
        /// </summary>
        public RSACryptoServiceProvider Rsa;

        public UCryptoKey()
        {
            Rsa = null;
            IsDisposed = false;
        }

        /// <summary>
        /// Builds an empty holder with no provider; passing true marks it inactive from the start.
        /// </summary>
        public UCryptoKey(bool disposed)
        {
            Rsa = null;
            IsDisposed = disposed;
        }

        public UCryptoKey(byte[] data)
        {
            LoadBinary(data);
        }

        public UCryptoKey(string xml)
        {
            LoadXml(xml);
        }

        /// <summary>
        /// iSize is the RSA modulus size in bits and a fresh key pair is generated. PersistKeyInCsp
        /// false keeps the key out of the machine's key container store, so it lives only as long
        /// as this provider.
        /// </summary>
        public UCryptoKey(int iSize)
        {
            Rsa = new RSACryptoServiceProvider(iSize);
            Rsa.PersistKeyInCsp = false;
            IsDisposed = false;
        }

        #region INTERFACE_IUDisposable

        public bool IsDisposed { get; set; }

        /// <summary>
        /// Idempotent: a second call returns early, and Rsa is nulled so later reads of the
        /// provider see null.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
                return;

            IsDisposed = true;
            Rsa?.Dispose();
            Rsa = null;
        }

        #endregion

        /// <summary>
        /// PublicOnly is true when only the modulus and exponent were loaded, as from a public-only
        /// XML or blob.
        /// </summary>
        public bool ContainsPrivateKey()
        {
            return !Rsa.PublicOnly;
        }

        /// <summary>
        /// The result is the first four bytes of the CRC32 output, read by UBitConverter. ToString
        /// and the print dump label it as the public key hash.
        /// </summary>
        public static uint GetHashInt(UCryptoKey key)
        {
            var nbtData = UCrypto.KeyToNbtData(key, false);
            byte[] hashBytes = new UCrc32().ComputeHash(nbtData);

            return UBitConverter.ToUInt32(hashBytes, 0);
        }

        /// <summary>
        /// The file must hold the XML form of a key; a binary CSP blob is not accepted here.
        /// </summary>
        public static uint GetHashInt(string file)
        {
            var rsaKey = FromXml(UIo.File.ReadAllText(file));
            return GetHashInt(rsaKey);
        }

        /// <summary>
        /// Public-only keys fall back to GetHashInt, so for them both hash methods return the same
        /// number. Keys with a private part hash the data built with the flag set to true.
        /// </summary>
        public static uint GetFullHashInt(UCryptoKey key)
        {
            if (!key.ContainsPrivateKey())
                return GetHashInt(key);

            var nbtData = UCrypto.KeyToNbtData(key, true);
            byte[] hashBytes = new UCrc32().ComputeHash(nbtData);

            return UBitConverter.ToUInt32(hashBytes, 0);
        }

        public static string GetHash(UCryptoKey key)
        {
            return GetHash(GetHashInt(key));
        }

        public static string GetHash(string file)
        {
            return GetHash(GetHashInt(file));
        }

        /// <summary>
        /// Hex with no padding, upper-cased after formatting: 255 gives "0xFF" and 3735928559 gives
        /// "0xDEADBEEF".
        /// </summary>
        public static string GetHash(uint hash)
        {
            return "0x" + hash.ToString("x").ToUpper();
        }

        /// <summary>
        /// The previous provider is disposed before it is replaced. PersistKeyInCsp is set after
        /// the import. Any exception, such as malformed XML, leaves the object marked disposed with
        /// Rsa null.
        /// </summary>
        public void LoadXml(string xml)
        {
            try
            {
                Rsa?.Dispose();
                Rsa = new RSACryptoServiceProvider();
                Rsa.FromXmlString(xml);
                Rsa.PersistKeyInCsp = false;
                IsDisposed = false;
            }
            catch
            {
                Rsa = null;
                IsDisposed = true;
            }
        }

        /// <summary>
        /// Returns an empty string when the private part is requested but the key is public-only,
        /// and also on any exception, including a null Rsa.
        /// </summary>
        public string ToXml(bool includePrivate)
        {
            try
            {
                if (includePrivate && !ContainsPrivateKey())
                    return "";

                return Rsa.ToXmlString(includePrivate);
            }
            catch
            {
                return "";
            }
        }

        public static UCryptoKey FromXml(string xml)
        {
            return new UCryptoKey(xml);
        }

        /// <summary>
        /// Takes a blob in the format ExportCspBlob produces, for example from ToBinary. Failure
        /// handling matches LoadXml.
        /// </summary>
        public void LoadBinary(byte[] data)
        {
            try
            {
                Rsa?.Dispose();
                Rsa = new RSACryptoServiceProvider();
                Rsa.ImportCspBlob(data);
                Rsa.PersistKeyInCsp = false;
                IsDisposed = false;
            }
            catch
            {
                Rsa = null;
                IsDisposed = true;
            }
        }

        /// <summary>
        /// An empty array signals failure or a private export requested from a public-only key.
        /// </summary>
        public byte[] ToBinary(bool includePrivate)
        {
            try
            {
                if (includePrivate && !ContainsPrivateKey())
                    return UByteString.EmptyByteArray;

                return Rsa.ExportCspBlob(includePrivate);
            }
            catch
            {
                return UByteString.EmptyByteArray;
            }
        }

        public static UCryptoKey FromBinary(byte[] data)
        {
            return new UCryptoKey(data);
        }

        #region OVERRIDES

        /// <summary>
        /// The uint hash is cast to int, so values above int.MaxValue wrap to negatives: 0xFFFFFFFF
        /// becomes -1.
        /// </summary>
        public override int GetHashCode()
        {
            return (int) GetHashInt(this);
        }

        /// <summary>
        /// The hash is printed as a signed decimal, so it can be negative and does not match the
        /// hex text from GetHash.
        /// </summary>
        public override string ToString()
        {
            var hash = (int) GetHashInt(this);

            return "{CryptoKey" +
                   ";Active=" + (!IsDisposed ? "true" : "false") +
                   ";PublicKeyHash=" + hash +
                   "}";
        }

        #endregion

        #region INTERFACE_IUHandlesSvPrint

        public bool HandlesSvPrint()
        {
            return true;
        }

        public void HandleSvPrint(USvPrinter printer)
        {
            printer.Output.Write("{0}", ToString());
            printer.Output.Write(printer.NewLine);
        }

        #endregion

        #region INTERFACE_IUHandlesPrintDump

        public bool HandlesSvPrintDump()
        {
            return true;
        }

        public void HandleSvPrintDump(USvPrinter printer)
        {
            var hash = (int) GetHashInt(this);

            printer.Output.Write("CryptoPass({0})", (object) ("Active=" + (!IsDisposed ? "true" : "false") + ";" +
                                                              "PublicKeyHash=" + hash));
        }

        #endregion

        #region INTERFACE_IUCastable

        public bool IsCastable(UCastType castType)
        {
            return castType == UCastType.String || castType == UCastType.Binary;
        }

        /// <summary>
        /// The binary cast exports the private part whenever one is present, so FromBinary on the
        /// result restores the full key. Unsupported cast types return an empty USv.
        /// </summary>
        public USv CastTo(UCastType castType)
        {
            switch (castType)
            {
                case UCastType.String:
                    return new USv(ToString(), true);
                case UCastType.Binary:
                    return new USv(new UByteString(ToBinary(ContainsPrivateKey()), true));
                default:
                    break;
            }

            return new USv();
        }

        #endregion

        #region INTERFACE_IUObjSerializable

        public string SerializableNameObj()
        {
            return "CryptoKey";
        }

        /// <summary>
        /// Produces XML that includes private parameters when the key has them. UnserializeObj
        /// reverses this through LoadXml, and a bad string leaves the object disposed.
        /// </summary>
        public string SerializeObj(UStack stack)
        {
            return ToXml(ContainsPrivateKey());
        }

        public void UnserializeObj(string data, UStack stack)
        {
            LoadXml(data);
        }

        #endregion
    }

    public class UCryptoPass : IUDisposable, IUCastable, IUHandlesSvPrint, IUHandlesSvPrintDump, IUObjSerializable
    {
        /// <summary>
        /// Expected to hold KeyLen and IvLen bytes. Only IsValid checks those lengths; assigning
        /// the fields directly bypasses the check.
        /// </summary>
        public byte[] Key;
        public byte[] Iv;

        /// <summary>
        /// Cached CRC32 of Key followed by Iv. Changing Key or Iv leaves it stale until
        /// GenerateHash runs.
        /// </summary>
        public uint Hash;

        public UCryptoPass()
        {
            Key = null;
            Iv = null;
            Hash = 0;

            IsDisposed = false;
        }

        /// <summary>
        /// data is read as 32 key bytes followed by 16 IV bytes, the layout ToBinary writes.
        /// </summary>
        public UCryptoPass(byte[] data)
        {
            Key = null;
            Iv = null;
            Hash = 0;

            IsDisposed = false;

            LoadBinary(data);
        }

        #region INTERFACE_IDisposable

        public bool IsDisposed { get; set; }

        #endregion

        /// <summary>
        /// Static lock shared by every caller of New, so only one random generator is active at a
        /// time.
        /// </summary>
        public static readonly object RngCspLock = new object();

        public static int KeyLen => 32;
        public static int IvLen => 16;

        /// <summary>
        /// Each read of this property returns a different random pass.
        /// </summary>
        public static UCryptoPass New
        {
            get
            {
                lock (RngCspLock)
                using (var rngCsp = new RNGCryptoServiceProvider())
                {
                    var cp = new UCryptoPass
                             {
                                 Key = new byte[KeyLen],
                                 Iv = new byte[IvLen],

                                 IsDisposed = false
                             };
                    
                    rngCsp.GetBytes(cp.Key);
                    rngCsp.GetBytes(cp.Iv);

                    cp.GenerateHash();
                    
                    return cp;
                }
            }
        }

        /// <summary>
        /// Only sets the flag; the Key and Iv arrays stay allocated and filled.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
                return;

            IsDisposed = true;
        }
        
        /// <summary>
        /// A disposed pass gets Hash 0. Rewind moves the read position back to the start so ReadAll
        /// returns all 48 appended bytes.
        /// </summary>
        public void GenerateHash()
        {
            if (IsDisposed)
            {
                Hash = default;
                return;
            }

            using (var ms = new UByteBuffer())
            {
                ms.Append(Key);
                ms.Append(Iv);
                ms.Rewind();

                var data = ms.ReadAll();

                byte[] hashBytes = new UCrc32().ComputeHash(data);
            
                Hash = UBitConverter.ToUInt32(hashBytes, 0);
            }
        }

        /// <summary>
        /// Relies on the short-circuit: failed loads null both arrays but also set IsDisposed, so
        /// the Length reads are skipped.
        /// </summary>
        public bool IsValid()
        {
            return !IsDisposed &&
                   Key.Length == KeyLen &&
                   Iv.Length == IvLen;
        }

        public override int GetHashCode()
        {
            return (int) Hash;
        }

        /// <summary>
        /// With no salt, 16 random bytes are used and not returned, so the same password then gives
        /// a different key each call. Reproducing a key requires passing the salt. Key takes the
        /// first 32 derived bytes and Iv the next 16. Any exception, such as iterations of zero or
        /// a salt shorter than 8 bytes rejected by Rfc2898DeriveBytes, returns null.
        /// </summary>
        public static UCryptoPass Generate(string password, int iterations = 300, byte[] salt = null)
        {
            try
            {
                if (salt == null || salt.Length == 0)
                {
                    salt = LUtils.UMathUtils.RandomSeedBytes(16);
                }

                var rfcPass = new Rfc2898DeriveBytes(password, salt, iterations);

                var cp = new UCryptoPass
                         {
                             Key = rfcPass.GetBytes(KeyLen),
                             Iv = rfcPass.GetBytes(IvLen),

                             IsDisposed = false
                         };
                cp.GenerateHash();

                return cp;
            }
            catch
            {
                return null;
            }
        }

        public override string ToString()
        {
            return "{CryptoPass" +
                   ";Active=" + (!IsDisposed ? "true" : "false") +
                   ";Hash=" + Hash +
                   "}";
        }

        /// <summary>
        /// Needs at least 48 bytes; any extra bytes are ignored. With 40 bytes the key read
        /// succeeds, but only 8 bytes remain for the IV, so both fields are nulled and the pass is
        /// disposed. Hash is not recomputed here.
        /// </summary>
        public void LoadBinary(byte[] data)
        {
            try
            {
                using (var ms = new UByteBuffer(data))
                {
                    if (!ms.CanRead(KeyLen))
                    {
                        Key = null;
                        Iv = null;

                        IsDisposed = true;
                        return;
                    }

                    Key = ms.Read(KeyLen);

                    if (!ms.CanRead(IvLen))
                    {
                        Key = null;
                        Iv = null;

                        IsDisposed = true;
                        return;
                    }

                    Iv = ms.Read(IvLen);
                }

                IsDisposed = false;
            }
            catch
            {
                Key = null;
                Iv = null;

                IsDisposed = true;
            }
        }

        /// <summary>
        /// Does not use the instance it is called on; it just builds a new pass from data.
        /// </summary>
        public UCryptoPass FromBinary(byte[] data)
        {
            return new UCryptoPass(data);
        }

        /// <summary>
        /// Inverse of LoadBinary: the 32 key bytes followed by the 16 IV bytes.
        /// </summary>
        public byte[] ToBinary()
        {
            using (var ms = new UByteBuffer())
            {
                ms.Append(Key);
                ms.Append(Iv);
                ms.Rewind();

                return ms.ReadAll();
            }
        }

        #region INTERFACE_IUHandlesSvPrint

        public bool HandlesSvPrint()
        {
            return true;
        }

        public void HandleSvPrint(USvPrinter printer)
        {
            printer.Output.Write("{0}", ToString());
            printer.Output.Write(printer.NewLine);
        }

        #endregion

        #region INTERFACE_IUHandlesPrintDump

        public bool HandlesSvPrintDump()
        {
            return true;
        }

        public void HandleSvPrintDump(USvPrinter printer)
        {
            printer.Output.Write("CryptoPass({0})", (object) ("Active=" + (!IsDisposed ? "true" : "false") + ";" +
                                                              "Hash=" + Hash));
        }

        #endregion

        #region INTERFACE_IUCastable

        public bool IsCastable(UCastType castType)
        {
            return castType == UCastType.String || castType == UCastType.Binary;
        }

        public USv CastTo(UCastType castType)
        {
            switch (castType)
            {
                case UCastType.String:
                    return new USv(ToString(), true);
                case UCastType.Binary:
                    return new USv(new UByteString(ToBinary(), true));
                default:
                    break;
            }

            return new USv();
        }

        #endregion

        #region INTERFACE_IUObjSerializable

        public string SerializableNameObj()
        {
            return "CryptoPass";
        }

        public string SerializeObj(UStack stack)
        {
            using (var arr = new UAv())
            {
                arr.Set("D", new USv(IsDisposed));
                arr.Set("K", new USv(Key));
                arr.Set("I", new USv(Iv));

                arr.Set("H", new USv((long) Hash));

                return arr.Serialize(stack);
            }
        }

        public void UnserializeObj(string data, UStack stack)
        {
            using (var arr = UAv.Unserialize(data, stack))
            {
                IsDisposed = arr.Get("D").ToBool();

                Key = arr.Get("K").ToBinary().Data;
                Iv = arr.Get("I").ToBinary().Data;

                Hash = arr.Get("H").ToUInt32();
            }
        }

        #endregion
    }
}
