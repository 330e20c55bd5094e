using System;

namespace JalnoLia.Utils
{
    public class Constantes
    {
        public const char Sep1 = '<'; //se utiliza para separar las secciones
        public const char Sep2 = '>'; //se utiliza para separar los campos
        public const char Sep3 = ','; //se utiliza para separar los valores dentro del campo en caso de ser multivalor
        /// <summary>
        /// Both section delimiters, for splitting a frame.
        /// </summary>
        public static char[] Sep = { Sep1, Sep2 };
        /// <summary>
        /// Seven-digit zero padding, for example 42 becomes "0000042".
        /// </summary>
        public const String FORMATO_NUMEROS = "0000000";
        public const string PIPE = "|";
    }
}
