/*
 * Tests the importCert program by running its entry point with argument arrays, then checking what
 * it printed and what landed in the current user's certificate store. One test expects no output
 * for argument counts other than two. The other builds a self-signed PFX, passes its path with an
 * RSA-encrypted password, and then finds and removes the imported certificate by thumbprint.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace importCert {
    public class ProgramTests {
        /// <summary>
        /// RSA public key in XML form; the PFX password is encrypted with it through
        /// Program.RSAEncrypt, and the program must report that password as decrypted.
        /// </summary>
        private const string PublicKey = @"<RSAKeyValue><Modulus>xB7vKRuFbsEQzF54y37EAisWV+dQyindVf39tqosxnsA2SQzqWOFBnwo92ZNgA7uGDVBuFznl/a698I/gPgTix5G1e7J9VcugfrlVPCngvDTXqYoiIsD8jN9+/F3LbmPhuTr5TorP1mx31RTnIsY44QduVnxfDl6K/ZKrh9JBL8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        // Starts the program as the runtime does, through its entry point, and returns what it printed.
        private static string Run(params string[] args) {
            var output = new StringWriter();
            // The redirect is never restored, so later console writes in this process also go to
            // this writer.
            Console.SetOut(output);
            typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { args });
            return output.ToString();
        }

        [Fact]
        public void OtherArgumentCountsExitSilently() {
            Assert.Equal("", Run("cert.pfx"));
            Assert.Equal("", Run("cert.pfx", "password", "extra"));
        }

        [Fact]
        public void ImportsPfxIntoCurrentUserStore() {
            using var rsa = RSA.Create();
            var request = new CertificateRequest("CN=importCert test", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            using var cert = request.CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddDays(1));
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, cert.Export(X509ContentType.Pfx, "s3cret"));

            var output = Run(path, Program.RSAEncrypt("s3cret", PublicKey));

            File.Delete(path);
            // The parameterless X509Store opens the current user's personal store.
            using var store = new X509Store();
            store.Open(OpenFlags.ReadWrite);
            var found = store.Certificates.Find(X509FindType.FindByThumbprint, cert.Thumbprint, false);
            // Removal comes before the asserts so a failed assertion does not leave the test
            // certificate behind.
            store.RemoveRange(found);
            Assert.Contains("result: password decrypted", output);
            Assert.Contains("Subject is: 'CN=importCert test'", output);
            // Assert.Single requires exactly one match, and the imported copy must hold its
            // private key.
            Assert.True(Assert.Single(found).HasPrivateKey);
        }
    }
}
