/*
 * Exception type that ActiveXRuntImpl catches from the JalnoLiaUtils reply builders and turns into
 * the returned message. It only forwards to the base constructors.
 */
using System;

namespace JalnoLia.Utils.Excepciones
{
    public class JalnoLiaException : Exception
    {
        public JalnoLiaException()
        {
        }

        public JalnoLiaException(string message)
            : base(message)
        {
        }

        public JalnoLiaException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
