/*
 * Implements enckeyinfo, which describes a live UCryptoKey as a script array. An optional second
 * argument, read with ToBool, asks for private parts and clears the return value when the key has
 * none. The RSA parameters are exported before the array is built, so an export failure aborts
 * with nothing built. The array then gets the disposal flag, the XML form, private-key presence,
 * one or two hashes, and a nested KeyParameters array of the eight RSA fields as binary.
 */
using System;
using System.Security.Cryptography;
using Sputnik.LBinary;
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LEncryption
{
    public class USpkFuncEncKeyInfo : IUFunction
    {
        public string FunctionName => "enckeyinfo";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 1 && args.Count != 2)
            {
                stack.ResetRetVar(); stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 1 or 2 params", FunctionName); return;
            }

            var key = args[0].GetSv(paramStack).GetObject<UCryptoKey>();
            var incPriv = args.Count >= 2 && args[1].GetSv(paramStack).ToBool();
            if (key == null || key.IsDisposed) { stack.ResetRetVar(); return; }
            if (incPriv && !key.ContainsPrivateKey()) { stack.ResetRetVar(); return; }

            RSAParameters info;
            // ExportParameters can throw, for example when private parameters are requested but
            // cannot be exported. Any exception clears the return value.
            try { info = key.Rsa.ExportParameters(incPriv); }
            catch { stack.ResetRetVar(); return; }

            var av = new UAv();
            var xml = key.ToXml(incPriv);
            av.Set("IsDisposed", new USv(key.IsDisposed));
            // A null or empty XML string is stored as a null value rather than an empty string.
            av.Set("Xml", string.IsNullOrEmpty(xml) ? new USv() : new USv(xml, true));
            av.Set("HasPrivateKey", new USv(key.ContainsPrivateKey()));
            // The full hash is added only for keys with a private key; HashJustPublicKey is always
            // present.
            if (key.ContainsPrivateKey())
                av.Set("HashIncludesPrivateKey", new USv((long)UCryptoKey.GetFullHashInt(key)));
            av.Set("HashJustPublicKey", new USv((long)UCryptoKey.GetHashInt(key)));

            var kp = new USv(USvType.Array, null);
            var kpa = kp.GetArray();
            kpa.Clear(false);
            // Without private parameters the export leaves D, DP, DQ, InverseQ, P and Q null. Each
            // missing field becomes an empty binary, so all eight entries always exist.
            kpa.Set("D", new USv(info.D ?? UByteString.Empty.Data));
            kpa.Set("DP", new USv(info.DP ?? UByteString.Empty.Data));
            kpa.Set("DQ", new USv(info.DQ ?? UByteString.Empty.Data));
            kpa.Set("Exponent", new USv(info.Exponent ?? UByteString.Empty.Data));
            kpa.Set("InverseQ", new USv(info.InverseQ ?? UByteString.Empty.Data));
            kpa.Set("Modulus", new USv(info.Modulus ?? UByteString.Empty.Data));
            kpa.Set("P", new USv(info.P ?? UByteString.Empty.Data));
            kpa.Set("Q", new USv(info.Q ?? UByteString.Empty.Data));
            av.Set("KeyParameters", kp);
            stack.SetRetVar(av);
        }
    }
}
