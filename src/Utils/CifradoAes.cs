/*
 * Encrypts and decrypts Base64 strings with AES-256 in CBC mode with PKCS7 padding. cifrar and
 * descifrar each build the cipher from a Base64 key. verificarCifradoAES decrypts and compares the
 * result with the expected plaintext.
 */
using System;
using System.Security.Cryptography;

namespace JalnoLia.Utils
{
    class CifradoAes
    {
        private RijndaelManaged GetAesManaged(byte[] secretKey)
        {
            // Create a RijndaelManaged object
            // with the specified key and IV.
            byte[] iv = new byte[16];
            byte[] key = new byte[32];

            // The key bytes go into a 32-byte buffer. A shorter key is zero-padded at the end and
            // a longer one is truncated; for example, a 16-byte key fills bytes 0–15 and leaves
            // bytes 16–31 zero.
            Array.Copy(secretKey, key, Math.Min(key.Length, secretKey.Length));

            RijndaelManaged aesManaged = new RijndaelManaged();
            aesManaged.Mode = CipherMode.CBC;
            aesManaged.Padding = PaddingMode.PKCS7;
            // Setting KeySize to 256 matches the 32-byte key assigned below.
            aesManaged.KeySize = 256;
            aesManaged.BlockSize = 128;
            aesManaged.Key = key;
            aesManaged.IV = iv;

            return aesManaged;
        }

        private byte[] encrypt(byte[] plainBytes, RijndaelManaged aesManaged)
        {
            return aesManaged.CreateEncryptor()
                .TransformFinalBlock(plainBytes, 0, plainBytes.Length);
        }

        private byte[] decrypt(byte[] encryptedData, RijndaelManaged aesManaged)
        {
            return aesManaged.CreateDecryptor()
                .TransformFinalBlock(encryptedData, 0, encryptedData.Length);
        }

        public string cifrar(String plainText, String b64key)
        {
            var data = ConvertUtils.stringToByte(plainText);
            // Here the key passes through ConvertUtils.decodeBase64 and stringToByte, whereas
            // descifrar decodes it directly with Convert.FromBase64String.
            var key = ConvertUtils.stringToByte(ConvertUtils.decodeBase64(b64key));
            var aesManaged = GetAesManaged(key);
            return Convert.ToBase64String(encrypt(data, aesManaged));
        }

        public string descifrar(String encryptedText, String b64key)
        {
            var data = Convert.FromBase64String(encryptedText);
            var key = Convert.FromBase64String(b64key);
            var aesManaged = GetAesManaged(key);
            // The plaintext bytes are read back as ISO-8859-1, one character per byte.
            return System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(decrypt(data, aesManaged));
        }

        public Boolean verificarCifradoAES(String mensajePlano, String mensajeCifrado, String llaveAes)
        {
            try
            {
                String mensajeDescifradoAES = this.descifrar(mensajeCifrado, llaveAes);
                // Returns true only on an exact, case-sensitive match. A decryption failure, such
                // as a wrong key breaking the padding, is rethrown as a plain Exception with the
                // cause inside.
                return mensajeDescifradoAES.Equals(mensajePlano);
            }
            catch (Exception e)
            {
                throw new Exception("Fallo al verificar la firma", e);
            }
        }
    }
}
