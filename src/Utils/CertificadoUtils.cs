/*
 * Reads https-config.xml next to the assembly: obtenerIdProveedor returns the provider id and
 * obtenerUrl returns the url for a named section. obtenerCertificado opens the https url only so
 * the validation callback stores the server's certificate in the static field certificado.
 * cifrarMensaje, descifrarMensaje and verificarFirma all read that shared field, so
 * obtenerCertificado must run first. Long messages are RSA-processed in fixed-size blocks whose
 * outputs are joined together.
 */
using JalnoLia.Utils.Excepciones;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace JalnoLia.Utils
{
    public class CertificadoUtils
    {
        /// <summary>
        /// Starts as an empty certificate with no key. RemoteCertificateValidationCB replaces it,
        /// and it is shared across the whole process.
        /// </summary>
        public static X509Certificate2 certificado = new X509Certificate2();
        public static string HTTPS_CONFIG = "https-config.xml";
        public static string NOT_FOUND = "NOT_FOUND";

        public static void obtenerCertificado()
        {
            String httpsUrl = obtenerUrl("https");
            // The process-wide callback is swapped only for this download and restored in finally,
            // so other HTTP calls keep their previous validation.
            RemoteCertificateValidationCallback validacionAnterior = ServicePointManager.ServerCertificateValidationCallback;
            try
            {
                if (!httpsUrl.Equals(NOT_FOUND))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RemoteCertificateValidationCB);
                    WebClient client = new WebClient();
                    // The response body is discarded; the request exists only so the TLS handshake
                    // runs the callback.
                    client.DownloadString(httpsUrl);
                }
            }
            catch (Exception e)
            {
                throw new CertificadoDigitalException(MensajesError.ERROR_OBTENCION_CERTIFICADO, e);
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = validacionAnterior;
            }
            // Checked after the try so that a missing https section gives its own message instead
            // of being wrapped as a certificate error.
            if(httpsUrl.Equals(NOT_FOUND))
            {
                throw new CertificadoDigitalException(MensajesError.ERROR_OBTENCION_HTTPS_CONFIG);
            }
        }

        /// <summary>
        /// Turns the text into ISO-8859-1 bytes, one byte per character. It encrypts them in blocks
        /// with the certificate's public RSA key and returns Base64.
        /// </summary>
        public static String cifrarMensaje(String mensaje)
        {
            try
            {
                byte[] byteMensaje = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(mensaje);
                // The cast and every later step are wrapped in CertificadoDigitalException with
                // ERROR_CIFRANDO_MENSAJE on failure.
                RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)certificado.PublicKey.Key;
                byte[] byteEncriptado = obtenerBytesEncriptados(byteMensaje, rsa);
                return Convert.ToBase64String(byteEncriptado);            
            }
            catch (Exception exe)
            {
                throw new CertificadoDigitalException(MensajesError.ERROR_CIFRANDO_MENSAJE, exe);
            }
        }

        public static String descifrarMensaje(String mensajeCifrado)
        {
            try
            {
                byte[] bytesMensajeCifrado = Convert.FromBase64String(mensajeCifrado);
                // Needs certificado to carry a private key. Failures are wrapped with the same
                // ERROR_CIFRANDO_MENSAJE text that encryption uses.
                RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)certificado.PrivateKey;
                byte[] bytesDesencriptados = obtenerBytesDesencriptados(bytesMensajeCifrado, rsa);
                return System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(bytesDesencriptados);
            }
            catch (Exception exe)
            {
                throw new CertificadoDigitalException(MensajesError.ERROR_CIFRANDO_MENSAJE, exe);
            }
        }

        public static Boolean verificarFirma(String mensajePlano, String mensajeEncriptado)
        {
            try
            {
                RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)certificado.PublicKey.Key;
                byte[] signature = Convert.FromBase64String(mensajeEncriptado);
                byte[] bytesMensaje = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(mensajePlano);
                // Checks an RSA signature with SHA-1 over the ISO-8859-1 bytes. A mismatch returns
                // false; only errors such as bad Base64 throw.
                return rsa.VerifyData(bytesMensaje, CryptoConfig.MapNameToOID("SHA1"), signature);
            }
            catch (Exception exe)
            {
                throw new CertificadoDigitalException(MensajesError.ERROR_VALIDACION_FIRMA, exe);
            }
        }

        private static byte[] obtenerBytesEncriptados(byte[] bytesMensaje, RSACryptoServiceProvider rsa ){
            int tamanoMensaje = bytesMensaje.Length;
            //PKCS#1 v1.5 cifra hasta 11 bytes menos que el tamano de la llave por bloque
            int tamanoBloque = rsa.KeySize / 8 - 11;
            // With a 2048-bit key each block holds 256 - 11 = 245 bytes. A 500-byte message gives
            // 2 full blocks (bytes 0–245 and 245–490) and a 10-byte remainder. Each block encrypts
            // to 256 bytes, for 768 in total.
            int numSubPartes = tamanoMensaje / tamanoBloque;
            int byteRestantes = tamanoMensaje % tamanoBloque;
            int inicio = 0;
            int fin = tamanoBloque;
            List<byte[]> listaEncriptados = new List<byte[]>();
            byte[] aux = null;
            int i;
            for (i = 0; i < numSubPartes; i++)
            {
                aux = rsa.Encrypt(extraerArreglo(bytesMensaje, inicio, fin), false);
                listaEncriptados.Add(aux);
                // inicio and fin advance one block per pass, so after the loop inicio points at
                // the first byte not yet encrypted.
                inicio = fin;
                fin = inicio + tamanoBloque;
            }
            byte[] resto = null;
            // An empty message produces no blocks and an empty result.
            if (byteRestantes > 0)
            {
                fin = inicio + byteRestantes;
                resto = rsa.Encrypt(extraerArreglo(bytesMensaje, inicio, fin), false);
                listaEncriptados.Add(resto);
            }
            return listToArreglo(listaEncriptados);
        }

        private static byte[] obtenerBytesDesencriptados(byte[] bytesMensaje, RSACryptoServiceProvider rsa)
        {
            int tamanoMensaje = bytesMensaje.Length;
            // Ciphertext blocks are the full key size, because each encrypted block came out as
            // KeySize/8 bytes. For example, 768 bytes under a 2048-bit key split into three
            // 256-byte blocks.
            int tamanoBloque = rsa.KeySize / 8;
            int numSubPartes = tamanoMensaje / tamanoBloque;
            int byteRestantes = tamanoMensaje % tamanoBloque;
            int inicio = 0;
            int fin = tamanoBloque;
            List<byte[]> listaDesencriptados = new List<byte[]>();
            byte[] aux = null;
            int i;
            for (i = 0; i < numSubPartes; i++)
            {
                aux = rsa.Decrypt(extraerArreglo(bytesMensaje, inicio, fin), false);
                listaDesencriptados.Add(aux);
                inicio = fin;
                fin = inicio + tamanoBloque;
            }
            // A trailing piece shorter than a block is still passed to Decrypt on its own.
            if (byteRestantes > 0)
            {
                fin = inicio + byteRestantes;
                aux = rsa.Decrypt(extraerArreglo(bytesMensaje, inicio, fin), false);
                listaDesencriptados.Add(aux);
            }
            return listToArreglo(listaDesencriptados);
        }

        /// <summary>
        /// Rejects any certificate that has policy errors. Otherwise it copies the certificate into
        /// certificado and accepts, so the last accepted server certificate is the one kept.
        /// </summary>
        public static bool RemoteCertificateValidationCB(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors != SslPolicyErrors.None)
            {
                return false;
            }
            certificado = new X509Certificate2(certificate);
            return (true);
        }

        /// <summary>
        /// Joins the blocks in list order into one array sized from the sum of their lengths.
        /// </summary>
        private static byte[] listToArreglo(List<byte[]> lista)
        {
            int totalLength = 0;
            foreach (byte[] bytes in lista)
                totalLength += bytes.Length;
            byte[] res = new byte[totalLength];
            int offset = 0;
            foreach (byte[] bytes in lista)
            {
                int i;
                for (i = 0; i < bytes.Length; i++)
                    res[offset++] = bytes[i];
            }
            return res;
        }

        private static byte[] extraerArreglo(byte[] arreglo, int inicio, int fin)
        {
            // Copies the half-open range from inicio up to but not including fin; fin must not
            // exceed the array length.
            byte[] nuevoArreglo = new byte[fin - inicio];
            int posicion = 0;
            int i;
            for (i = inicio; i < fin; i++)
            {
                nuevoArreglo[posicion] = arreglo[i];
                posicion++;
            }
            return nuevoArreglo;
        }

        /// <summary>
        /// Looks inside the first config element for elements named seccion and returns the text of
        /// the first url in the first match. It returns NOT_FOUND when there is no such section. A
        /// missing file, a missing config element or a section without url throws and is wrapped.
        /// </summary>
        public static String obtenerUrl(String seccion)
        {
            try
            {
                String dll = System.Reflection.Assembly.GetAssembly(typeof(CertificadoUtils)).CodeBase;
                XmlDocument doc = new XmlDocument();
                // With a null XmlResolver, the loader does not fetch external resources that the
                // file refers to.
                doc.XmlResolver = null;
                // Resolves the file name against the assembly's CodeBase URI, which places it in
                // the assembly's own directory.
                doc.Load(new Uri(new Uri(dll), HTTPS_CONFIG).LocalPath);
                XmlNodeList configs = doc.GetElementsByTagName("config");
                XmlNodeList seccionPaths = ((XmlElement)configs[0]).GetElementsByTagName(seccion);
                foreach (XmlElement seccionPath in seccionPaths)
                {
                    XmlNodeList url = seccionPath.GetElementsByTagName("url");
                    return url[0].InnerText;
                }
            }
            catch (Exception e)
            {
                throw new CertificadoDigitalException(MensajesError.ERROR_OBTENCION_HTTPS_CONFIG + " : " + e.Message, e);
            }
            return NOT_FOUND;
        }

        /// <summary>
        /// Same lookup as obtenerUrl, but fixed to the idProveedor section and its id element. The
        /// text is returned unparsed, and the caller converts it.
        /// </summary>
        public static String obtenerIdProveedor()
        {
            try
            {
                String dll = System.Reflection.Assembly.GetAssembly(typeof(CertificadoUtils)).CodeBase;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(new Uri(new Uri(dll), HTTPS_CONFIG).LocalPath);
                XmlNodeList configs = doc.GetElementsByTagName("config");
                XmlNodeList idProveedorPaths = ((XmlElement)configs[0]).GetElementsByTagName("idProveedor");
                foreach (XmlElement idProveedorPath in idProveedorPaths)
                {
                    XmlNodeList id = idProveedorPath.GetElementsByTagName("id");
                    return id[0].InnerText;
                }
            }
            catch (Exception e)
            {
                throw new CertificadoDigitalException(MensajesError.ERROR_OBTENCION_IDPROVEEDOR_CONFIG + " : " + e.Message, e);
            }
            return NOT_FOUND;
        }

    }
}
