// Stand-in for the network device, which is not rebuilt: it is not the device's software.
// It serves the device's web service on port 80 of one address and keeps the installed
// applications in memory. Start: dotnet run --project stubs/DeviceStub -- <address> <login> <password>
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace DeviceStub
{
    /// <summary>
    /// Installs and removes applications by Uuid for requests with the right login and password
    /// </summary>
    public class DeviceStub
    {
        /// <summary>
        /// The installed applications: ModuleUrl by Uuid
        /// </summary>
        public readonly ConcurrentDictionary<string, string> Apps = new ConcurrentDictionary<string, string>();
        private readonly HttpListener listener = new HttpListener();
        private readonly string authorization;

        public DeviceStub(string address, string login, string password)
        {
            this.authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(login + ":" + password));
            this.listener.Prefixes.Add($"http://{address}:80/");
            this.listener.Start();
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            new DeviceStub(args[0], args[1], args[2]);
            Console.WriteLine($"Urządzenie (stand-in) nasłuchuje na http://{args[0]}:80/");
            Thread.Sleep(Timeout.Infinite);
        }

        private void Serve()
        {
            while (true)
            {
                var context = this.listener.GetContext();
                context.Response.StatusCode = this.Handle(context.Request);
                context.Response.Close();
            }
        }

        private int Handle(HttpListenerRequest request)
        {
            if (request.Headers["Authorization"] != this.authorization) return 401;

            var path = request.Url.AbsolutePath.Split('/');
            if (path.Length != 3 || path[1] != "apps") return 404;
            var uuid = path[2];

            if (request.HttpMethod == "PUT")
            {
                var moduleUrl = JsonDocument.Parse(request.InputStream).RootElement.GetProperty("ModuleUrl").GetString();
                this.Apps[uuid] = moduleUrl;
                Console.WriteLine($"Zainstalowano {uuid} ({moduleUrl})");
                return 201;
            }
            if (request.HttpMethod == "DELETE")
            {
                if (!this.Apps.TryRemove(uuid, out var moduleUrl)) return 404;
                Console.WriteLine($"Usunięto {uuid} ({moduleUrl})");
                return 204;
            }
            return 405;
        }
    }
}
