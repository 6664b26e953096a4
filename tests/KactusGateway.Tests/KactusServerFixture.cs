using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace KactusGateway.Tests
{
    // Starts the stand-in server (stubs/KactusServer) under Mono on a free port, and stops it at the end.
    public class KactusServerFixture : IDisposable
    {
        private Process server;

        public KactusServerFixture()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            this.Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            this.Start();
        }

        public string Port { get; }

        public void Start()
        {
            // The relative path climbs five levels from the test output folder to the root that
            // holds stubs, so it depends on that folder layout.
            string exe = Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/KactusServer/bin/Debug/net48/KactusServer.exe");
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + this.Port);
            info.RedirectStandardOutput = true;
            this.server = Process.Start(info);
            // ReadLine blocks until the server prints its first line, and returns null if the
            // process exits before printing anything.
            string line = this.server.StandardOutput.ReadLine();
            if (line == null || !line.Contains("listening"))
            {
                throw new InvalidOperationException("KactusServer did not start: " + line);
            }
        }

        public void Stop()
        {
            this.server.Kill();
            this.server.WaitForExit();
        }

        // Holds the server still, as a busy one that answers late.
        public void Pause()
        {
            Process.Start("kill", "-STOP " + this.server.Id).WaitForExit();
        }

        public void Dispose()
        {
            this.Stop();
        }
    }
}
