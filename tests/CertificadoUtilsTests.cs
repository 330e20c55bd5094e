/*
 * Tests CertificadoUtils, which keeps the server certificate in a static field shared by every
 * test. Each test therefore sets that field itself, either through the validation callback or by
 * assigning it directly, before it encrypts, decrypts or checks signatures. It also covers the
 * failure path when the certificate server cannot be reached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using JalnoLia.Utils;
using JalnoLia.Utils.Excepciones;
using Xunit;

namespace JalnoLia.Tests
{
    public class CertificadoUtilsTests
    {
        /// <summary>
        /// Loaded once for the class with its password. Its private key decrypts and signs what the
        /// code under test produces.
        /// </summary>
        private static readonly X509Certificate2 certificadoPrueba = new X509Certificate2(Path.Combine(Configuracion.Carpeta, "datos", "prueba.p12"), "prueba");
        /// <summary>
        /// Each character in this encoding maps to one byte, so ñ is a single byte. Decoding with
        /// it shows the bytes CertificadoUtils encrypts.
        /// </summary>
        private static readonly Encoding iso = Encoding.GetEncoding("ISO-8859-1");

        [Fact]
        public void RemoteCertificateValidationCB_guardaElCertificadoSoloSinErrores()
        {
            var anterior = CertificadoUtils.certificado;
            // When there are chain errors, the callback must refuse and leave the stored
            // certificate untouched.
            Assert.False(CertificadoUtils.RemoteCertificateValidationCB(null, certificadoPrueba, null, SslPolicyErrors.RemoteCertificateChainErrors));
            Assert.Same(anterior, CertificadoUtils.certificado);
            Assert.True(CertificadoUtils.RemoteCertificateValidationCB(null, certificadoPrueba, null, SslPolicyErrors.None));
            Assert.Equal(certificadoPrueba.Thumbprint, CertificadoUtils.certificado.Thumbprint);
        }

        [Fact]
        public void cifrarMensaje_seDescifraConLaLlavePrivada()
        {
            CertificadoUtils.RemoteCertificateValidationCB(null, certificadoPrueba, null, SslPolicyErrors.None);
            // 200 ASCII letters plus one non-ASCII character give 201 bytes in ISO-8859-1. This
            // checks length and encoding together.
            string mensaje = new string('a', 200) + "ñ";
            byte[] cifrado = Convert.FromBase64String(CertificadoUtils.cifrarMensaje(mensaje));
            var rsa = (RSACryptoServiceProvider)certificadoPrueba.PrivateKey;
            var descifrado = new List<byte>();
            // The ciphertext is cut into 256-byte blocks, the block size of a 2048-bit key. Each
            // block is decrypted with PKCS#1 v1.5 padding (OAEP false) and the plaintext bytes are
            // concatenated in order.
            for (int i = 0; i < cifrado.Length; i += 256)
                descifrado.AddRange(rsa.Decrypt(cifrado.Skip(i).Take(256).ToArray(), false));
            Assert.Equal(mensaje, iso.GetString(descifrado.ToArray()));
        }

        [Theory]
        [InlineData("prueba.p12")]
        [InlineData("prueba1024.p12")]
        public void descifrarMensaje_devuelveElMensajeDeCifrarMensaje(string archivo)
        {
            // Here the certificate is assigned directly, bypassing the callback, once for each
            // certificate file in the theory.
            CertificadoUtils.certificado = new X509Certificate2(Path.Combine(Configuracion.Carpeta, "datos", archivo), "prueba");
            string mensaje = new string('a', 200) + "ñ";
            Assert.Equal(mensaje, CertificadoUtils.descifrarMensaje(CertificadoUtils.cifrarMensaje(mensaje)));
        }

        [Fact]
        public void verificarFirma_aceptaSoloElMensajeFirmado()
        {
            CertificadoUtils.RemoteCertificateValidationCB(null, certificadoPrueba, null, SslPolicyErrors.None);
            var rsa = (RSACryptoServiceProvider)certificadoPrueba.PrivateKey;
            // Signed with SHA-1 and PKCS#1 v1.5. A one-character change to the message must make
            // verificarFirma fail.
            string firma = Convert.ToBase64String(rsa.SignData(iso.GetBytes("mensaje"), "SHA1"));
            Assert.True(CertificadoUtils.verificarFirma("mensaje", firma));
            Assert.False(CertificadoUtils.verificarFirma("mensajes", firma));
        }

        [Fact]
        public void obtenerCertificado_servidorCerrado_lanzaCertificadoDigitalException()
        {
            // Nothing listens on port 1 of the loopback address, so the HTTPS request always
            // fails.
            Configuracion.escribir("<https><url>https://127.0.0.1:1/</url></https>");
            // Captured so the test can confirm that obtenerCertificado restores the process-wide
            // callback even when it throws.
            var validacionAnterior = ServicePointManager.ServerCertificateValidationCallback;
            var error = Assert.Throws<CertificadoDigitalException>(() => CertificadoUtils.obtenerCertificado());
            Assert.Equal(MensajesError.ERROR_OBTENCION_CERTIFICADO, error.Message);
            //La validacion global del proceso queda como estaba
            Assert.Same(validacionAnterior, ServicePointManager.ServerCertificateValidationCallback);
        }
    }
}
