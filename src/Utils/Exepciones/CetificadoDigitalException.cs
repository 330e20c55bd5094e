using System;

namespace JalnoLia.Utils.Exepciones
{
    /// <summary>
    /// Thrown by CertificadoUtils for configuration, certificate and RSA failures. The inner
    /// exception keeps the cause.
    /// </summary>
    public class CetificadoDigitalException : Exception
    {
        public CetificadoDigitalException()
        {
        }

        public CetificadoDigitalException(string message)
            : base(message)
        {
        }

        public CetificadoDigitalException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
