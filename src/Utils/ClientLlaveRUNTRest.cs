/*
 * Requests an AES key over REST. obtenerLlaveAES posts a JSON body holding the given token to the
 * URL that CertificadoUtils.obtenerUrl returns for "llaveRunt", then reads the reply into
 * LlaveRUNTResponse with DataContractJsonSerializer. Main sends one request with a sample token
 * and prints the four reply fields. A failed call comes back as null rather than an exception, so
 * callers must check for null.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;

namespace JalnoLia.Utils
{
    //Cliente de Rest para solicitar la llave AES de Runt
    public class ClientLlaveRUNTRest
    {

        static void Main()
        {
            ClientLlaveRUNTRest runt = new ClientLlaveRUNTRest();
            LlaveRUNTResponse response = runt.obtenerLlaveAES("aes");
            // Null means the request failed or the status description was not "OK".
            if (response != null)
            {
                Console.WriteLine(response.codigoResultado);
                Console.WriteLine(response.id);
                Console.WriteLine(response.llaveAes);
                Console.WriteLine(response.severidad);
            }

        }

        public LlaveRUNTResponse obtenerLlaveAES(String token)
        {
            try
            {
                WebRequest request =
                WebRequest.Create(CertificadoUtils.obtenerUrl("llaveRunt"));
                request.Method = "POST";
                request.ContentType = "application/json";
                String data = "{\"idActivex\":\"" + token + "\",\"sha256\":\"asdasdasdadasd\"}";
                byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(data);
                Stream dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();
                WebResponse response = request.GetResponse();
                // Success is judged by the status description text; an error HTTP status makes
                // GetResponse throw a WebException, which ends in the catch below.
                if ("OK".Equals(((HttpWebResponse)response).StatusDescription))
                {
                    dataStream = response.GetResponseStream();
                    StreamReader reader = new StreamReader(dataStream);
                    DataContractJsonSerializer obj = new DataContractJsonSerializer(typeof(LlaveRUNTResponse));
                    // The serializer fills the LlaveRUNTResponse fields by matching JSON member
                    // names.
                    LlaveRUNTResponse result = obj.ReadObject(dataStream) as LlaveRUNTResponse;
                    reader.Close();
                    dataStream.Close();
                    response.Close();
                    return result;
                } 
                response.Close();
                return null;
            }
            catch (Exception)
            {
                // Network, HTTP or parsing failures all return null instead of throwing.
                return null;
            }           
        }


    }
}
