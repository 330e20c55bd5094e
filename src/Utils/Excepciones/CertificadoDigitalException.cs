/*
 * Exception that CertificadoUtils.obtenerCertificado throws when the certificate cannot be
 * fetched, with the three usual constructors so a message and an inner cause can be passed.
 */
using System;

namespace JalnoLia.Utils.Excepciones
{
    public class CertificadoDigitalException : Exception
    {
        public CertificadoDigitalException()
        {
        }

        public CertificadoDigitalException(string message)
            : base(message)
        {
        }

        public CertificadoDigitalException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
