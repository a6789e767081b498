namespace AppReg.models
{
    /// <summary>
    /// What an install code holds: the server, the device and the application.
    /// Install tells the worker whether to install or remove the application.
    /// </summary>
    public class InstallData
    {
        public string ServerAddress { get; set; }
        public int ServerSecurePort { get; set; }
        public string Vendor { get; set; }
        public string SerialNo { get; set; }
        public string ModuleUrl { get; set; }
        public string Uuid { get; set; }
        public string DeviceAddress { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public bool Install { get; set; }
    }
}
