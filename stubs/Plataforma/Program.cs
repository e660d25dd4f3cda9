// The start program of the platform stand-in: creates the real App, prints the pages as they
// appear and runs until its standard input closes; then the app goes to sleep, which stores its
// properties. The data folder is QUANETO_DADOS, or the current folder.
using System;
using System.IO;

namespace QuaneTo.Plataforma
{
    public static class Program
    {
        public static void Main()
        {
            Plataforma.Iniciar(Environment.GetEnvironmentVariable("QUANETO_DADOS") ?? Directory.GetCurrentDirectory());

            var app = Plataforma.CarregarAplicativo(new App());

            while (Console.In.ReadLine() != null)
            {
            }

            app.SendSleep();
        }
    }
}
