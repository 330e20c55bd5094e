/*
 * Holds only a flag marking an authentication frame as valid.
 */
namespace JalnoLia.Utils {
    public struct EstructuraAutenticacion
    {
        public bool tramaValida;
    }
}
