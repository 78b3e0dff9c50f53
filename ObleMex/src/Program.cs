/*
 * Runs Velopack's startup hook first, then creates, initializes and runs the App instance.
 */
using System;
using Velopack;

namespace ObleMex
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            VelopackApp.Build().Run();
            
            var app = new ObleMex.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
