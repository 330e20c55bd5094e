using System;
using System.IO;
using Xunit;

//Las pruebas escriben el mismo https-config.xml junto a JalnoLia.dll: no corren en paralelo
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalnoLia.Tests
{
    static class Configuracion
    {
        public static readonly string Carpeta = Path.GetDirectoryName(new Uri(typeof(ActiveXRuntImpl).Assembly.CodeBase).LocalPath);

        public static void escribir(string secciones)
        {
            File.WriteAllText(Path.Combine(Carpeta, "https-config.xml"), "<config>" + secciones + "</config>");
        }
    }
}
