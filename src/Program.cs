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
            // The result is Base64 so it can be passed as the second command-line argument.
            var str = Convert.ToBase64String(rsa.Encrypt(byteValue, false));
            return str;
        }

        public static string RSADecrypt(string getValue, string priKey) {
            var rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(priKey);
            var buffer = Convert.FromBase64String(getValue);
            // The false flag selects PKCS#1 v1.5 padding, which must match the flag used in
            // RSAEncrypt, or decryption throws.
            var bResultValue = rsa.Decrypt(buffer, false);
            var str = new UTF8Encoding().GetString(bResultValue, 0, bResultValue.Length);
            return str;
        }

        private static void Main(string[] args) {
            var argLen = args.Length;

            // Exactly two arguments, path then encrypted password, are accepted; any other count
            // exits silently.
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

            var pK = @"<RSAKeyValue><Modulus>YOUR_MODULUS</Modulus><Exponent>YOUR_EXPONENT</Exponent><P>YOUR_P</P><Q>YOUR_Q</Q><DP>YOUR_DP</DP><DQ>YOUR_DQ</DQ><InverseQ>YOUR_INVERSEQ</InverseQ><D>YOUR_D</D></RSAKeyValue>";
            var str = RSADecrypt(getEncrypt, pK);
            Console.WriteLine("result: password decrypted");

            X509Certificate2Collection certCollection = new X509Certificate2Collection();
            // PersistKeySet keeps the imported private key in the key container after this process
            // exits, so the stored certificate still has its key.
            certCollection.Import(getExportPath, str, X509KeyStorageFlags.PersistKeySet);

            X509Certificate2 myCert2 = null;
            // After the loop, myCert2 holds the last certificate in file order.
            foreach (X509Certificate2 cert2 in certCollection) {
                myCert2 = cert2;
                Console.WriteLine("Subject is: '{0}'", cert2.Subject);
                Console.WriteLine("Issuer is: '{0}'", cert2.Issuer);
            }

            // The parameterless constructor targets the current user's My store.
            X509Store myStore = new X509Store();
            myStore.Open(OpenFlags.MaxAllowed);

            myStore.Add(myCert2);
            myStore.Close();
        }
    }
}
