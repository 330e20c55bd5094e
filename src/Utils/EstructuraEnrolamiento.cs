/*
 * Holds the biographic, signature, photo and fingerprint sections of an enrolment request and
 * wraps each in '<' and '>' to build one frame. generarTramaEnrolamiento and TramaFuncion build
 * the same string. MAC, IP, nombreHost, tokenRunt and tramaValida are not part of it.
 */
using System;

namespace JalnoLia.Utils
{
    public struct EstructuraEnrolamiento
    {
        public String biograficos; //GENERICOS O BIOGRAFICOS
        public String foto; //FOTO
        public String firma; //FIRMA
        public String huellas; //HUELLAS
        public bool tramaValida; // TRAMA VALIDA
        public String MAC; // MAC ADDRESS
        public String IP; // IP MAQUINA
        public String nombreHost; // NOMBRE DEL EQUIPO
        public String tokenRunt;

        internal string generarTramaEnrolamiento()
        {
            // Sections are ordered biograficos, firma, foto, huellas, not in declaration order.
            // For example "A", "F", "P", "H" give "<A><F><P><H>", and a null section gives "<>".
            string tramaEnrolamiento = Constantes.Sep1 + biograficos + Constantes.Sep2 + Constantes.Sep1 + firma + Constantes.Sep2 + Constantes.Sep1
                + foto + Constantes.Sep2 + Constantes.Sep1 + huellas + Constantes.Sep2;
            return tramaEnrolamiento;
        }

        public String TramaFuncion
        {
            get {
                String tramaEnrolamiento = Constantes.Sep1 + biograficos + Constantes.Sep2 + Constantes.Sep1 + firma + Constantes.Sep2 + Constantes.Sep1
                + foto + Constantes.Sep2 + Constantes.Sep1 + huellas + Constantes.Sep2;
                return tramaEnrolamiento;
            }           
        }
    }
}
