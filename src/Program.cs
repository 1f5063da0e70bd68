/*
 * Decrypts a password with an embedded RSA private key and uses it to open a certificate file,
 * printing each certificate's subject and issuer. Main takes the file path and a Base64
 * ciphertext, passes the ciphertext through RSADecrypt, imports the file with the result, and then
 * adds the last certificate to the default store.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace importCert {
    internal class Program {

        public static string RSAEncrypt(string getValue, string pubKey) {
            var rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(pubKey);
            var byteValue = new UTF8Encoding().GetBytes(getValue);
            return Convert.ToBase64String(rsa.Encrypt(byteValue, false));
        }

        /// <summary>
        /// Reverses the encoding of its input: Base64-decodes it, RSA-decrypts it with PKCS#1 v1.5
        /// padding (false turns off OAEP), and reads the bytes as UTF-8. Bad Base64 or a
        /// non-matching key makes it throw.
        /// </summary>
        public static string RSADecrypt(string getValue, string priKey) {
            var rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(priKey);
            var buffer = Convert.FromBase64String(getValue);
            var bResultValue = rsa.Decrypt(buffer, false);
            return new UTF8Encoding().GetString(bResultValue, 0, bResultValue.Length);
        }

        private static void Main(string[] args) {
            var argLen = args.Length;

            // Together these checks let only exactly two arguments through; any other count
            // returns without a message.
            if (argLen == 0) {
                return;
            }

            if (argLen < 2) {
                return;
            }

            if (argLen > 2) {
                return;
            }

            var getExportPath = args[0];
            var getEncrypt = args[1];

            // The XML holds the private parameters (P, Q, D and the rest) as well as the modulus,
            // which RSA decryption needs.
            var privateKey = @"<RSAKeyValue><Modulus>xB7vKRuFbsEQzF54y37EAisWV+dQyindVf39tqosxnsA2SQzqWOFBnwo92ZNgA7uGDVBuFznl/a698I/gPgTix5G1e7J9VcugfrlVPCngvDTXqYoiIsD8jN9+/F3LbmPhuTr5TorP1mx31RTnIsY44QduVnxfDl6K/ZKrh9JBL8=</Modulus><Exponent>AQAB</Exponent><P>5vmrUETUVMJXiEGscCKRIJiV+3xtCe5Em2teruKsRMK2rXZOwDqfOA+ZqmXtgpWmb1atin1NpZBr0bunC48pMQ==</P><Q>2V6K16gazcHjwY04H73QC1N6l7Sv+zrVF+gmXjEHbpVCeT+tX8DcBhEtkBAa8KzBH8VGQH6qENpyVRCzp1aQ7w==</Q><DP>jdyyt65Oq3BhyrJrcsQIVvjgxYF6hyrswHiFwuw92k2tXYTYgYB/4jLSsrG/2wCHJMMb+39SfWnijwKuao8XQQ==</DP><DQ>1lCIxChShRvt2x/JfkI/pWshLAJSoHlZMMELU0Mz+KvhZnqKDiawyKqXKbs3VKR/pTt0EJLSStuWbpiRCSQosQ==</DQ><InverseQ>iqVN/LwmZOQ9N7k092sCI48cWGEH3waf9X9N3ttc5FA6bUezJkJohN1AjAsMmiCHgPzrNWS1WMLutkdB2yKmJg==</InverseQ><D>grv4Q1fUN8M9Vm63aTeEo8ljKI/K/CiyIcuhYC3KkTiXlSgbxBPSLkN/74NjsDTDpKGDwMk1nMhdVCFJwcgdBdn24s1msudShrMvuRPaSnl+kz3zbtqYyu+M3xpZ8ZLJX5RnTY8mPjz+GKnNWhYV5SWq263znjTbc8wYcrXy7mE=</D></RSAKeyValue>";
            var password = RSADecrypt(getEncrypt, privateKey);
            Console.WriteLine("result: password decrypted");

            X509Certificate2Collection certCollection = new X509Certificate2Collection();
            // PersistKeySet keeps imported private keys in a key container after the process ends.
            certCollection.Import(getExportPath, password, X509KeyStorageFlags.PersistKeySet);

            // Each pass overwrites this, so only the last certificate is kept; it stays null if
            // the file held none.
            X509Certificate2 myCert2 = null;
            foreach (X509Certificate2 cert2 in certCollection) {
                myCert2 = cert2;
                Console.WriteLine("Subject is: '{0}'", cert2.Subject);
                Console.WriteLine("Issuer is: '{0}'", cert2.Issuer);
            }

            // The parameterless constructor selects the current user's personal (My) store.
            X509Store myStore = new X509Store();
            myStore.Open(OpenFlags.MaxAllowed);

            myStore.Add(myCert2);
            myStore.Close();
        }
    }
}
