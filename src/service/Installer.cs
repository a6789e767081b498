using AppReg.models;
using log4net;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace AppReg.service
{
    /// <summary>
    /// Installs and removes the application through the device's web service
    /// </summary>
    public class Installer
    {
        private readonly ILog log = LogManager.GetLogger(typeof(Installer));
        private readonly Device device;
        private readonly InstallData data;

        /// <summary>
        /// Why the last Install or Remove returned false
        /// </summary>
        public string ErrorMessage { get; private set; }

        public Installer(Device device, InstallData data)
        {
            this.device = device;
            this.data = data;
        }

        /// <summary>
        /// Puts the application on the device
        /// </summary>
        public bool Install()
        {
            var body = JsonConvert.SerializeObject(new { this.data.Uuid, this.data.ModuleUrl, this.data.ServerAddress, this.data.ServerSecurePort });
            return this.Send(HttpMethod.Put, new StringContent(body, Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Deletes the application from the device
        /// </summary>
        public bool Remove()
        {
            return this.Send(HttpMethod.Delete, null);
        }

        /// <summary>
        /// Sends the request for the application with the device's login and password
        /// </summary>
        private bool Send(HttpMethod method, HttpContent content)
        {
            var url = new UriBuilder("http", this.device.Address, 80, "apps/" + this.data.Uuid).Uri;
            var request = new HttpRequestMessage(method, url) { Content = content };
            var credentials = Encoding.UTF8.GetBytes(this.data.Login + ":" + this.data.Password);
            request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(credentials));

            try
            {
                using (var client = new HttpClient())
                using (var response = client.SendAsync(request).GetAwaiter().GetResult())
                {
                    if (response.IsSuccessStatusCode) return true;

                    this.ErrorMessage = response.StatusCode == HttpStatusCode.Unauthorized
                        ? "Nieprawidłowy login lub hasło urządzenia"
                        : $"Urządzenie odpowiedziało błędem {(int)response.StatusCode} {response.ReasonPhrase}";
                }
            }
            catch (Exception ex)
            {
                this.log.Error(ex);
                this.ErrorMessage = "Nie udało się połączyć z urządzeniem";
            }
            return false;
        }
    }
}
