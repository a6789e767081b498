namespace AppReg.models
{
    /// <summary>
    /// The network device that the application is installed on
    /// </summary>
    public class Device
    {
        public string Address { get; }
        public string Vendor { get; }

        public Device(string address, string vendor)
        {
            this.Address = address;
            this.Vendor = vendor;
        }
    }
}
