using System;
using JalnoLia;

namespace Ejemplo
{
    //Hace la parte de la pagina en el navegador: crea el control, lo llama e imprime lo que responde
    class Programa
    {
        static void Main(string[] args)
        {
            if (args.Length != 2 || (args[0] != "enrolar" && args[0] != "autenticar"))
            {
                Console.WriteLine("Uso: Ejemplo.exe enrolar <trama en Base64> | autenticar <token>");
                return;
            }
            ActiveXRunt control = new ActiveXRuntImpl();
            Console.WriteLine("Exepcion al crear: " + control.Exepcion);
            String respuesta = args[0] == "enrolar" ? control.Enrolar(args[1]) : control.Autenticar_Ciudadano(args[1]);
            Console.WriteLine("Respuesta: " + respuesta);
            Console.WriteLine("Exepcion: " + control.Exepcion);
        }
    }
}
