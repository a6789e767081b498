using AppReg.models;
using AppReg.utils;
using log4net;
using Newtonsoft.Json;
using System;
using System.Windows;

namespace AppReg
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public static readonly ILog log = LogManager.GetLogger(typeof(MainWindow));

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks the Install code and opens a new window
        /// where the final installation occurs
        /// </summary>
        private void NextBtn_Click(object sender, RoutedEventArgs e)
        {
            // An empty code, one that decrypts to nothing, text that is not install data JSON and
            // JSON that yields null all end at the same error below.
            if (!string.IsNullOrEmpty(InstallCode.Text))
            {
                var data = DSCryptography.Decrypt(InstallCode.Text);
                
                if (!string.IsNullOrEmpty(data))
                {
                    // A JSON literal null deserializes to null, hence the check.
                    InstallData installData = null;
                    try
                    {
                        installData = JsonConvert.DeserializeObject<InstallData>(data);
                    }
                    catch (JsonException)
                    {
                        // Text that is not install data JSON ends at the same error below.
                    }

                    if (installData != null)
                    {
                        // Owner makes the new window center on this one and stay above it.
                        var confirmWindow = new ConfirmationWindow(installData) { Owner = this };
                        confirmWindow.Show();

                        // Show is non-modal, so this window is disabled instead and re-enabled by
                        // Confirm_Closed.
                        confirmWindow.Closed += Confirm_Closed;

                        MainStack.IsEnabled = false;
                        return;
                    }
                }
            }
            
            log.Error("The installation code is invalid!");
            MessageBox.Show("Kod instalacji jest nieprawidłowy!", "Błąd", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Restores this window from disabled state when the
        /// confirmation Window is closed.
        /// </summary>
        private void Confirm_Closed(object sender, EventArgs e)
        {
            this.MainStack.IsEnabled = true;
            this.Activate();
        }

        /// <summary>
        /// Exits the application
        /// </summary>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void UninstallBtn_Click(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
