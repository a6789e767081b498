using AppReg.models;
using AppReg.service;
using AppReg.utils;
using Newtonsoft.Json;
using System;
using System.Threading;
using Xunit;

namespace AppReg.Tests
{
    /// <summary>
    /// Runs the jobs through the classes in the order the windows call them, against the device
    /// stand-in at the README's sample code's address
    /// </summary>
    public class JobTests
    {
        // The README's sample code, made with its openssl command.
        private const string Code = "U2FsdGVkX1+bknFgDqwiGSBDmHKo9//SSU+9ZxOmF2DNUoZqpVWx/Gep83qeYuTrUfLqbFtojazq8+RMDs795nge8zGwoii9++/K8oIbUxodXm3cmFUqBms160bEAegmVV7jT1bi6MpDVTmKzytyng3hbdBnoPTakNRvxlZ8d9uvuf3s7b/S2+nhYoe4+a0qynhVAn3cTXFAGOqplMfl0KtC2lJQqwZWybaZmmQozrZ9pEIU0Sy91ktrii++8TD0W7oN6mu9l7XFQTCtJTmBedM2/Xg2OOpJ+KBSoNLqP8mYCwnqKPhoUM+tbD9TzV0tmdKLPnoM+3d8Qi7p3pZWz27Muc3QZKzrQCzi7Pu61MmN20k9pUqhEsW4owK3sT4E";

        /// <summary>
        /// Static because xUnit makes a new JobTests for each test, and the listener should bind
        /// port 80 only once.
        /// </summary>
        private static readonly DeviceStub.DeviceStub Stub;

        /// <summary>
        /// Starts the stand-in before the first test, as the README's command does
        /// </summary>
        static JobTests()
        {
            // This login and password must match the ones the decoded code holds, or every request
            // gets 401.
            Stub = new DeviceStub.DeviceStub("127.0.0.1", "admin", "tajne");
        }

        /// <summary>
        /// MainWindow.NextBtn_Click: decrypt, then read the JSON
        /// </summary>
        private static InstallData Decode(string code)
        {
            // Only valid codes come through here; invalid ones are tested directly against
            // Decrypt.
            return JsonConvert.DeserializeObject<InstallData>(DSCryptography.Decrypt(code));
        }

        /// <summary>
        /// ConfirmationWindow.InstallWorker_DoWork: ping, then install or remove
        /// </summary>
        private static InstallResult Run(InstallData data)
        {
            var device = new Device(data.DeviceAddress, data.Vendor);
            // Up to three echo requests must get a reply before any HTTP request is sent.
            Assert.True(new AsyncPing(CancellationToken.None).Ping(device.Address, 3));
            var installer = new Installer(device, data);
            bool result = data.Install ? installer.Install() : installer.Remove();
            // A new Installer for each run means an earlier failure's ErrorMessage cannot carry
            // over.
            return new InstallResult(result, installer.ErrorMessage);
        }

        [Fact]
        public void PastedCodeDecodesToEveryField()
        {
            // The break at character 100 lands inside the Base64 text, not only around it.
            var pasted = "\r\n " + Code.Substring(0, 100) + "\r\n" + Code.Substring(100) + " \r\n";
            var data = Decode(pasted);

            Assert.Equal("serwer.example", data.ServerAddress);
            Assert.Equal(8443, data.ServerSecurePort);
            Assert.Equal("Acme", data.Vendor);
            Assert.Equal("SN1234", data.SerialNo);
            Assert.Equal("https://serwer.example/modules/kiosk.zip", data.ModuleUrl);
            Assert.Equal("6f1c2a9e-3b7d-4c1e-9a2f-1d2e3f4a5b6c", data.Uuid);
            Assert.Equal("127.0.0.1", data.DeviceAddress);
            Assert.Equal("admin", data.Login);
            Assert.Equal("tajne", data.Password);
        }

        [Fact]
        public void ChangedOrGarbageCodeGivesNull()
        {
            // The last cipher block changed, so its padding no longer holds.
            Assert.Null(DSCryptography.Decrypt(Code.Substring(0, Code.Length - 4) + "AAAA"));
            // The '?' is not a Base64 character, so the caught FormatException gives null.
            Assert.Null(DSCryptography.Decrypt("kod instalacji?"));
            // Forty-eight bytes pass the length check but lack the salt header.
            Assert.Null(DSCryptography.Decrypt(Convert.ToBase64String(new byte[48])));
            // Twenty-four Base64 characters decode to 18 bytes, under the 32-byte minimum.
            Assert.Null(DSCryptography.Decrypt(Code.Substring(0, 24)));
        }

        [Fact]
        public void InstallThenRemove()
        {
            var data = Decode(Code);
            data.Install = true;
            Assert.True(Run(data).Result);
            // The PUT body carries ModuleUrl, which DeviceStub stores under the Uuid from the
            // path.
            Assert.Equal(data.ModuleUrl, Stub.Apps[data.Uuid]);

            data.Install = false;
            Assert.True(Run(data).Result);
            Assert.False(Stub.Apps.ContainsKey(data.Uuid));
        }

        [Fact]
        public void WrongPasswordFailsWithLoginMessage()
        {
            var data = Decode(Code);
            data.Install = true;
            // DeviceStub compares the whole Authorization header, so any other password gives 401.
            data.Password = "zle";
            var result = Run(data);
            Assert.False(result.Result);
            Assert.Equal("Nieprawidłowy login lub hasło urządzenia", result.Message);
        }

        [Fact]
        public void RemovingWhatIsNotInstalledFails()
        {
            var data = Decode(Code);
            // Relies on the decoded Install being false, so Remove sends DELETE for a Uuid never
            // stored, and DeviceStub answers 404.
            data.Uuid = "brak";
            var result = Run(data);
            Assert.False(result.Result);
            Assert.StartsWith("Urządzenie odpowiedziało błędem 404", result.Message);
        }

        [Fact]
        public void UnreachableDeviceFails()
        {
            var data = Decode(Code);
            // The ping in Run must still succeed here, but nothing listens on this address, so
            // sending throws and Send sets the connection message.
            data.DeviceAddress = "127.0.0.2";
            Assert.Equal("Nie udało się połączyć z urządzeniem", Run(data).Message);
        }

        [Fact]
        public void PingFailsOnUnknownHostAndStopsWhenCancelled()
        {
            // A .invalid name does not resolve, so the single attempt raises PingException, which
            // is logged, and the result is false.
            Assert.False(new AsyncPing(CancellationToken.None).Ping("nieznany.invalid", 1));
            // An already cancelled token throws before the first echo request.
            Assert.Throws<OperationCanceledException>(() => new AsyncPing(new CancellationToken(true)).Ping("127.0.0.1", 3));
        }
    }
}
