/*
 * Exception type for failures while building a reply trama. It carries a message and an optional
 * inner cause, and only forwards to the base Exception constructors.
 */
using System;

namespace JalnoLia.Utils.Excepciones
{
    public class ConstruccionTramaRespuestaException : Exception
    {
        public ConstruccionTramaRespuestaException()
        {
        }

        public ConstruccionTramaRespuestaException(string message)
            : base(message)
        {
        }

        public ConstruccionTramaRespuestaException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
