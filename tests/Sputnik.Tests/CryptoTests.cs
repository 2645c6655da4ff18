using Xunit;

namespace Sputnik.Tests
{
    /// <summary>Encryption functions: RSA keys, signatures, AES passwords and chunks.</summary>
    public class CryptoTests
    {
        [Fact]
        public void EncryptsSignsAndWrapsPasswords()
        {
            var output = SpkRun.Script(
                "$k = enccreatekey(1024); $pub = enckeyfromxml(enckeytoxml($k));\n" +
                "println(decrypt($k, encrypt($pub, 'secret')));\n" +
                "$s = sign($k, 'msg'); println(verify($pub, $s, 'msg') . verify($pub, $s, 'msG'));\n" +
                "$p = enccreatepass('pw', 300, binnew(16, 1)); $a = encryptaes($p, 'aes text');\n" +
                "println(decryptaes(enccreatepass('pw', 300, binnew(16, 1)), $a));\n" +
                "println(decryptaes(decryptpass($k, encryptpass($pub, $p)), $a));\n" +
                "println(binarylen(decryptchunk($k, encryptchunk($pub, 'z' x 300))));\n");
            Assert.Equal("secret\ntruefalse\naes text\naes text\n300\n", output);
            // strencrypt(key, text) and strdecrypt(text, key) give the text back.
            Assert.Equal("secret\n", SpkRun.Script("println(strdecrypt(strencrypt('pw', 'secret'), 'pw'));"));
        }

        [Fact]
        public void WrongKeysAndBadSizesGiveNothing()
        {
            var output = SpkRun.Script(
                "$k = enccreatekey(1024); $pub = enckeyfromxml(enckeytoxml($k));\n" +
                "$a = encryptaes(enccreatepass('pw', 300, binnew(16, 1)), 'x');\n" +
                "println(isvarnull(decrypt($pub, encrypt($pub, 's'))) . isvarnull(decryptaes(enccreatepass('px', 300, binnew(16, 1)), $a)) . isvarnull(enckeytoxml($pub, true)));\n" +
                "try { enccreatekey(512); } catch (Exception $e) { println($e->getMessage()); }\n" +
                "try { enccreatekey(3000); } catch (Exception $e) { println($e->getMessage()); }\n");
            Assert.Equal("truetruetrue\nenccreatekey() size must be 1024 or higher\nenccreatekey() size must be a power of 2\n", output);
        }
    }
}
