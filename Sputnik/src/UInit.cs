/*
 * Registers the engine's serializable object types under fixed tag names, once with USerializer
 * and once with USerializerOctets. The same ten name and type pairs go into both registries, and a
 * static flag makes repeated calls do nothing.
 */
using Sputnik.LBinary;
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LFileSystem;
using Sputnik.LMath;
using Sputnik.UParser.LSpk;

namespace Sputnik
{
    public static class UInit
    {
        private static bool _init;

        public static void Init()
        {
            if (_init)
            {
                return;
            }

            // The flag is set before registering, so a call that re-enters Init during
            // registration returns immediately instead of registering twice.
            _init = true;

            //
            // register basic classes
            //
            USerializer.RegisterObjSerializable("Guid", typeof(UGuid));
            USerializer.RegisterObjSerializable("UKey", typeof(UKey));
            USerializer.RegisterObjSerializable("Vec3", typeof(UVec3));
            USerializer.RegisterObjSerializable("Vec", typeof(UVec));
            USerializer.RegisterObjSerializable("Class", typeof(USpkClassInstance));
            USerializer.RegisterObjSerializable("BigInt", typeof(UBigInt));
            USerializer.RegisterObjSerializable("ByteBuffer", typeof(UByteBuffer));
            USerializer.RegisterObjSerializable("CryptoKey", typeof(UCryptoKey));
            USerializer.RegisterObjSerializable("CryptoPass", typeof(UCryptoPass));
            USerializer.RegisterObjSerializable("IORef", typeof(UFileRef));

            //
            // register basic serializable octets classes
            //
            USerializerOctets.RegisterObjSerializable("Guid", typeof(UGuid));
            // Keep these names and types aligned with the USerializer list above. The two
            // registries are filled separately, so a type added to only one of them is unknown to
            // the other.
            USerializerOctets.RegisterObjSerializable("UKey", typeof(UKey));
            USerializerOctets.RegisterObjSerializable("Vec3", typeof(UVec3));
            USerializerOctets.RegisterObjSerializable("Vec", typeof(UVec));
            USerializerOctets.RegisterObjSerializable("Class", typeof(USpkClassInstance));
            USerializerOctets.RegisterObjSerializable("BigInt", typeof(UBigInt));
            USerializerOctets.RegisterObjSerializable("ByteBuffer", typeof(UByteBuffer));
            USerializerOctets.RegisterObjSerializable("CryptoKey", typeof(UCryptoKey));
            USerializerOctets.RegisterObjSerializable("CryptoPass", typeof(UCryptoPass));
            USerializerOctets.RegisterObjSerializable("IORef", typeof(UFileRef));
        }
    }
}
