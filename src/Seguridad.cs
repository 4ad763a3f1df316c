/*
 * Encrypts text to Base64 and back with TripleDES, keyed by the 16-byte MD5 hash of the key
 * field's UTF-8 bytes. Both methods return an empty string on any exception. For Desencriptar, a
 * failure and a decrypted empty string therefore look the same.
 */
using System.Security.Cryptography;
using System.Text;

namespace GalroTo
{
    public static class Seguridad
    {
        static string key = "CHANGE_ME_ENCRYPTION_KEY";

        public static string Encriptar(string texto)
        {
            try
            {
                byte[] keyArray;
                byte[] Arreglo_a_Cifrar = Encoding.UTF8.GetBytes(texto);

                var hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(key));
                hashmd5.Clear();

                // ECB takes no IV, so the same text always gives the same output and Desencriptar
                // needs only the key. PKCS7 pads to 8-byte blocks: 5 bytes become 8 bytes and 12
                // Base64 characters, while 8 bytes become 16.
                var tdes = new TripleDESCryptoServiceProvider() { Key = keyArray, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
                var cTransform = tdes.CreateEncryptor();
                var ArrayResultado = cTransform.TransformFinalBlock(Arreglo_a_Cifrar, 0, Arreglo_a_Cifrar.Length);
                tdes.Clear();
                texto = Convert.ToBase64String(ArrayResultado, 0, ArrayResultado.Length);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }

            return texto;
        }

        public static string Desencriptar(string textoEncriptado)
        {
            try
            {
                byte[] keyArray;
                // Text that is not valid Base64, or whose padding does not check out under this
                // key, throws and yields string.Empty.
                byte[] Array_a_Descifrar = Convert.FromBase64String(textoEncriptado);

                var hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(key));
                hashmd5.Clear();

                var tdes = new TripleDESCryptoServiceProvider() { Key = keyArray, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
                var cTransform = tdes.CreateDecryptor();
                var resultArray = cTransform.TransformFinalBlock(Array_a_Descifrar, 0, Array_a_Descifrar.Length);
                tdes.Clear();
                textoEncriptado = Encoding.UTF8.GetString(resultArray);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }

            return textoEncriptado;
        }
    }
}
