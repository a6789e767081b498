using AppReg.models;
using AppReg.service;
using AppReg.utils;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using log4net;

namespace AppReg
{
    /// <summary>
    /// Interaction logic for ConfirmationWindow.xaml
    /// </summary>
    public partial class ConfirmationWindow : Window
    {
        public InstallData InstallationData { get; set; }
        private CancellationTokenSource CTSource;
        private readonly ILog log = LogManager.GetLogger(typeof(ConfirmationWindow));
        private readonly BackgroundWorker InstallWorker = new BackgroundWorker();

        /// <summary>
        /// Editable fields are prefilled from the decoded code. preWork writes the edited, trimmed
        /// values back into this same InstallData before each run.
        /// </summary>
        public ConfirmationWindow(InstallData data)
        {
            InstallationData = data;

            InitializeComponent();

            this.Closing += ConfirmationWindow_Closing;

            InstallWorker.WorkerSupportsCancellation = true;
            InstallWorker.RunWorkerCompleted += InstallWorker_RunWorkerCompleted;
            InstallWorker.DoWork += InstallWorker_DoWork;

            this.ServerTxt.Content = data.ServerAddress + ":" + data.ServerSecurePort;
            this.DeviceTxt.Content = $"{data.Vendor} (SN:{data.SerialNo})";
            this.AppNameTxt.Content = data.ModuleUrl;
            this.AppUuidTxt.Content = data.Uuid;

            DeviceAddr.Text = data.DeviceAddress;
            DevLoginTxt.Text = data.Login;
            DevPassTxt.Password = data.Password;
        }

        /// <summary>
        /// Dispose the CancellationToken, object and call garbage collector
        /// </summary>
        private void ConfirmationWindow_Closing(object sender, CancelEventArgs e)
        {
            // CTSource is null when the window closes before any install or remove was started.
            if (this.CTSource != null)
            {
                this.CTSource.Dispose();
            }

            GC.Collect(GC.MaxGeneration);
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Common code called before doing the work in the background thread
        /// </summary>
        private bool preWork()
        {
            // Validation sees the trimmed text that is stored below, so whitespace alone is empty.
            var validation = this.ValidateAddress(DeviceAddr.Text.Trim());
            if (!validation.IsValid)
            {
                MessageBox.Show(validation.ErrorContent.ToString(), "Błąd", MessageBoxButton.OK);
                return false;
            }

            this.InstallationData.DeviceAddress = DeviceAddr.Text.Trim();
            this.InstallationData.Login = DevLoginTxt.Text.Trim();
            // Leading and trailing spaces are stripped from the password too.
            this.InstallationData.Password = DevPassTxt.Password.Trim();

            // Inputs stay disabled until RunWorkerCompleted, so the data cannot change while the
            // worker reads it.
            DeviceAddr.IsEnabled = false;
            DevLoginTxt.IsEnabled = false;
            DevPassTxt.IsEnabled = false;
            DelBtn.IsEnabled = false;
            OkBtn.IsEnabled = false;
            pbStatus.IsIndeterminate = true;

            // A fresh source is made for each run. The worker reads CTSource on its own thread, so
            // it must exist before RunWorkerAsync.
            CTSource = new CancellationTokenSource();

            // Register stopping the BackgroundWorker when our token is canceled.
            // This allows the task to be cleaned up properly!
            CTSource.Token.Register(() => InstallWorker.CancelAsync());
            return true;
        }

        /// <summary>
        /// User wants to Install the application
        /// </summary>
        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!this.preWork()) return;
            StatusBlock.Text = "Trwa instalacja aplikacji...";

            this.InstallationData.Install = true;
            InstallWorker.RunWorkerAsync(this.InstallationData);
        }

        /// <summary>
        /// User wants to Remove the application
        /// </summary>
        private void DelBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!this.preWork()) return;
            StatusBlock.Text = "Trwa usuwanie aplikacji...";

            this.InstallationData.Install = false;
            InstallWorker.RunWorkerAsync(this.InstallationData);
        }

        #region BackgroundWorker

        /// <summary>
        /// It does the work on the InstallData
        /// and checks if it's been canceled
        /// </summary>
        private void InstallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            var token = this.CTSource.Token;
            var data = e.Argument as InstallData;
            var device = new Device(data.DeviceAddress, data.Vendor);

            try
            {
                // Stops before the ping if Cancel was pressed right after starting.
                token.ThrowIfCancellationRequested();

                // Ping the device
                var ping = new AsyncPing(token);
                bool pingSuccess = ping.Ping(device.Address, 3);

                if (!pingSuccess)
                {
                    e.Result = new InstallResult(false, "Nie udało się połączyć z urządzeniem");
                    return;
                }

                // The installer gets the window's InstallationData, the same object that was
                // passed as the worker argument.
                Installer installer = new Installer(device, InstallationData);

                bool result = false;
                // Install or Remove
                if (InstallationData.Install)
                {
                    result = installer.Install();
                    if (result)
                    {
                        e.Result = new InstallResult(true, "Instalacja zakończona");
                    }
                }
                else
                {
                    result = installer.Remove();
                    if (result)
                    {
                        e.Result = new InstallResult(true, "Usuwanie zakończone");
                    }
                }

                // Install and Remove report failure by returning false, and the reason comes from
                // ErrorMessage.
                if (!result)
                {
                    e.Result = new InstallResult(false, installer.ErrorMessage);
                }
            }
            catch (OperationCanceledException)
            {
                // e.Result stays null here, and the finally block marks the run as cancelled.
                CTSource.Dispose();
            }
            catch (Exception ex)
            {
                this.log.Error(ex);
                // Rethrown, so RunWorkerCompleted gets it as e.Error instead of a null e.Result.
                throw;
            }
            finally
            {
                // Registered token callbacks run inside Cancel(), so CancelAsync has already set
                // CancellationPending when the worker sees the token cancelled. Setting e.Cancel
                // makes RunWorkerCompleted report Cancelled.
                if (worker.CancellationPending) e.Cancel = true;
            }
        }

        /// <summary>
        /// Called when our work is completed or aborted.
        /// Stops the progress bar, restores controls from read only state and shows the result
        /// </summary>
        private void InstallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            pbStatus.IsIndeterminate = false;
            DeviceAddr.IsEnabled = true;
            DevLoginTxt.IsEnabled = true;
            DevPassTxt.IsEnabled = true;
            DelBtn.IsEnabled = true;
            OkBtn.IsEnabled = true;

            // Cancelled must be checked first, because reading e.Result of a cancelled run throws
            // InvalidOperationException.
            if (!e.Cancelled)
            {
                if (e.Error != null)
                {
                    MessageBox.Show("Błąd: " + e.Error.Message, "Komunikat");
                }
                else
                {
                    var result = e.Result as InstallResult;
                    MessageBox.Show(result.Message, "Komunikat");

                    if (!result.Result)
                    {
                        StatusBlock.Text = "Niepowodzenie!";
                        return;
                    }
                }
            }
            // Reached on success, cancellation or a worker error. Only a failed InstallResult
            // keeps the window open for another attempt.
            this.Close();
        }

        #endregion

        /// <summary>
        /// Called when user clicks the Cancel button.
        /// </summary>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            if (InstallWorker.IsBusy)
            {
                this.StatusBlock.Text = "Trwa anulowanie...";
                this.CTSource.Cancel();
                // Locks the whole window while the worker winds down. RunWorkerCompleted then
                // closes it.
                this.MainStack.IsEnabled = false;
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Validates the address, returns a reason why it's false
        /// </summary>
        public ValidationResult ValidateAddress(string address)
        {
            if (string.IsNullOrEmpty(address)) return new ValidationResult(false, "Podaj adres urządzenia");

            var result = Uri.CheckHostName(address);
            if (result == UriHostNameType.Unknown) return new ValidationResult(false, "Niepoprawny adres urządzenia");

            return new ValidationResult(true, null);
        }
    }
}
