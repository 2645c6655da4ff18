using System;
using System.Security.Cryptography;
using Sputnik.LNbt;
using Sputnik.LUtils;

namespace Sputnik.LEncryption
{
    /// <summary>
    /// Encryption with RSA keys (UCryptoKey) and AES passes (UCryptoPass).
    /// AES runs in CBC mode with PKCS7 padding. RSA encryption uses OAEP padding, signatures are
    /// RSA PKCS#1 v1.5 over SHA-256. A chunk is a pass encrypted with the RSA key followed by the
    /// data encrypted with that pass, so data of any size can be sent to the key's owner.
    /// The byte[] functions give null when the key or pass is missing, disposed or wrong, or the
    /// data cannot be processed, instead of throwing.
    /// </summary>
    public static class UCrypto
    {
        #region AES

        /// <summary>
        /// AES-CBC encryption with PKCS7 padding. Throws when the key or IV has a bad size.
        /// </summary>
        public static byte[] AesEncrypt(byte[] input, byte[] key, byte[] iv)
        {
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = key;
                aes.IV = iv;

                using (var encryptor = aes.CreateEncryptor())
                {
                    return encryptor.TransformFinalBlock(input, 0, input.Length);
                }
            }
        }

        /// <summary>
        /// AES-CBC decryption with PKCS7 padding. Throws when the key is wrong or the data is not
        /// a whole number of blocks.
        /// </summary>
        public static byte[] AesDecrypt(byte[] input, byte[] key, byte[] iv)
        {
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = key;
                aes.IV = iv;

                using (var decryptor = aes.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(input, 0, input.Length);
                }
            }
        }

        /// <summary>
        /// Encrypts data with the key and IV of a pass; null when the pass is not usable.
        /// </summary>
        public static byte[] AesEncrypt(byte[] data, UCryptoPass pass)
        {
            if (data == null || !IsUsable(pass))
            {
                return null;
            }

            try
            {
                return AesEncrypt(data, pass.Key, pass.Iv);
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// Decrypts data with the key and IV of a pass; null when the pass is not usable or does
        /// not fit the data.
        /// </summary>
        public static byte[] AesDecrypt(byte[] data, UCryptoPass pass)
        {
            if (data == null || !IsUsable(pass))
            {
                return null;
            }

            try
            {
                return AesDecrypt(data, pass.Key, pass.Iv);
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        private static bool IsUsable(UCryptoPass pass)
        {
            return pass != null && !pass.IsDisposed && pass.Key != null && pass.Iv != null && pass.IsValid();
        }

        #endregion

        #region RSA

        /// <summary>
        /// Encrypts data directly with the RSA key (OAEP). Only small data fits: the key size in
        /// bytes minus 42 (86 bytes for a 1024-bit key); larger data gives null.
        /// </summary>
        public static byte[] Encrypt(byte[] data, UCryptoKey key)
        {
            if (data == null || !IsUsable(key))
            {
                return null;
            }

            try
            {
                return key.Rsa.Encrypt(data, true);
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// Decrypts data made by Encrypt; the key must hold its private part.
        /// </summary>
        public static byte[] Decrypt(byte[] data, UCryptoKey key)
        {
            if (data == null || !IsUsable(key) || !key.ContainsPrivateKey())
            {
                return null;
            }

            try
            {
                return key.Rsa.Decrypt(data, true);
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// Encrypts the key and IV of a pass with the RSA key.
        /// </summary>
        public static byte[] EncryptPass(UCryptoKey key, UCryptoPass pass)
        {
            if (!IsUsable(pass))
            {
                return null;
            }

            return Encrypt(pass.ToBinary(), key);
        }

        /// <summary>
        /// Recovers a pass made by EncryptPass; null when it cannot be decrypted.
        /// </summary>
        public static UCryptoPass DecryptPass(UCryptoKey key, byte[] data)
        {
            var raw = Decrypt(data, key);
            if (raw == null)
            {
                return null;
            }

            var pass = new UCryptoPass(raw);
            if (pass.IsDisposed)
            {
                return null;
            }

            pass.GenerateHash();
            return pass;
        }

        /// <summary>
        /// Encrypts data of any size for the owner of key: the result holds the length of the
        /// RSA-encrypted pass (4 bytes, little-endian), that encrypted pass, then the data
        /// encrypted with the pass.
        /// </summary>
        public static byte[] EncryptChunk(UCryptoKey key, UCryptoPass pass, byte[] data)
        {
            var encPass = EncryptPass(key, pass);
            if (encPass == null)
            {
                return null;
            }

            var encData = AesEncrypt(data, pass);
            if (encData == null)
            {
                return null;
            }

            var result = new byte[4 + encPass.Length + encData.Length];
            WriteInt32(result, 0, encPass.Length);
            Buffer.BlockCopy(encPass, 0, result, 4, encPass.Length);
            Buffer.BlockCopy(encData, 0, result, 4 + encPass.Length, encData.Length);
            return result;
        }

        /// <summary>
        /// Decrypts a chunk made by EncryptChunk with the private key; null when it does not
        /// decrypt.
        /// </summary>
        public static byte[] DecryptChunk(UCryptoKey key, byte[] data)
        {
            if (data == null || data.Length < 4)
            {
                return null;
            }

            var passLength = ReadInt32(data, 0);
            if (passLength <= 0 || passLength > data.Length - 4)
            {
                return null;
            }

            var encPass = new byte[passLength];
            Buffer.BlockCopy(data, 4, encPass, 0, passLength);

            var pass = DecryptPass(key, encPass);
            if (pass == null)
            {
                return null;
            }

            var encData = new byte[data.Length - 4 - passLength];
            Buffer.BlockCopy(data, 4 + passLength, encData, 0, encData.Length);
            return AesDecrypt(encData, pass);
        }

        /// <summary>
        /// Signs data with the private key (SHA-256, PKCS#1 v1.5).
        /// </summary>
        public static byte[] Sign(byte[] data, UCryptoKey key)
        {
            if (data == null || !IsUsable(key) || !key.ContainsPrivateKey())
            {
                return null;
            }

            try
            {
                return key.Rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// True if signature is the key's signature of message.
        /// </summary>
        public static bool Verify(byte[] message, byte[] signature, UCryptoKey key)
        {
            if (message == null || signature == null || !IsUsable(key))
            {
                return false;
            }

            try
            {
                return key.Rsa.VerifyData(message, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
            catch (CryptographicException)
            {
                return false;
            }
        }

        /// <summary>
        /// The key's RSA parameters as NBT data: Modulus and Exponent, and with includePrivate
        /// (when the key has it) D, P, Q, DP, DQ and InverseQ. The same key always gives the same
        /// bytes, which is what the key hashes are computed from.
        /// </summary>
        public static byte[] KeyToNbtData(UCryptoKey key, bool includePrivate)
        {
            if (!IsUsable(key))
            {
                return new byte[0];
            }

            var withPrivate = includePrivate && key.ContainsPrivateKey();
            var parameters = key.Rsa.ExportParameters(withPrivate);

            var nbt = new NbtTagCompound();
            nbt.SetByteArray("Modulus", parameters.Modulus);
            nbt.SetByteArray("Exponent", parameters.Exponent);
            if (withPrivate)
            {
                nbt.SetByteArray("D", parameters.D);
                nbt.SetByteArray("P", parameters.P);
                nbt.SetByteArray("Q", parameters.Q);
                nbt.SetByteArray("DP", parameters.DP);
                nbt.SetByteArray("DQ", parameters.DQ);
                nbt.SetByteArray("InverseQ", parameters.InverseQ);
            }

            return UNbtUtils.Write(nbt);
        }

        private static bool IsUsable(UCryptoKey key)
        {
            return key != null && !key.IsDisposed && key.Rsa != null;
        }

        #endregion

        private static void WriteInt32(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)value;
            buffer[offset + 1] = (byte)(value >> 8);
            buffer[offset + 2] = (byte)(value >> 16);
            buffer[offset + 3] = (byte)(value >> 24);
        }

        private static int ReadInt32(byte[] buffer, int offset)
        {
            return buffer[offset] | buffer[offset + 1] << 8 | buffer[offset + 2] << 16 | buffer[offset + 3] << 24;
        }
    }
}
