/*
 * Sets up log4net from the application configuration when the WPF application starts.
 */
using System.Windows;
using log4net.Config;

namespace AppReg
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Runs before base.OnStartup, so logging is configured before any Startup event
            // handlers run.
            XmlConfigurator.Configure();
            base.OnStartup(e);
        }
    }
}
