/*
 * Converts text to and from SecureString and produces an uppercase hex SHA-1 digest of the
 * assembly that contains a given type.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Policy;
using System.Text;

namespace JalnoLia.Utils
{
    public class SecureUtils
    {
        public static SecureString ToSecure(String mensaje)
        {
            SecureString mensajeSeguro = new SecureString();
            // A null mensaje throws NullReferenceException at ToCharArray.
            foreach (char c in mensaje.ToCharArray())
                mensajeSeguro.AppendChar(c);
            return mensajeSeguro;
        }

        public static String FromSecure(SecureString mensajeSeguro)
        {
            IntPtr mensajePuntero = IntPtr.Zero;
            try
            {
                mensajePuntero = Marshal.SecureStringToBSTR(mensajeSeguro);
                return Marshal.PtrToStringBSTR(mensajePuntero);
            }
            catch
            {
                // Any marshalling failure returns the literal text FAIL instead of throwing.
                return "FAIL";
            }
            finally
            {
                // The guard skips the free when conversion failed before a pointer was assigned;
                // ZeroFreeBSTR wipes the copied text before releasing it.
                if (mensajePuntero != IntPtr.Zero)
                    Marshal.ZeroFreeBSTR(mensajePuntero);
            }
        }

        public static string getHashSHA1Assembly(Type type)
        {
            Assembly asm = Assembly.GetAssembly(type);
            Hash hash = new Hash(asm);
            byte[] shaHash = hash.SHA1;
            StringBuilder sb = new StringBuilder();

            foreach (byte b in shaHash)
            {
                // X1 can give one digit, so a zero is prepended: byte 0x0A formats as "A" and
                // becomes "0A", and 20 SHA-1 bytes give 40 characters.
                sb.Append(string.Format("{0:X1}", b).Length < 2 ? "0" + string.Format("{0:X1}", b) : string.Format("{0:X1}", b));
            }
            return sb.ToString();
        }

    }
}
