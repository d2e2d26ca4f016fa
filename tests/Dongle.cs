/*
 * Starts either the script or socat on a port unique to the instance, and collects its standard
 * output lines under a lock. The constructor waits for the ".device" end to appear before it
 * returns. Printed polls those lines. Stop sends SIGTERM, and Dispose calls Stop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    // Runs stubs/dongle.sh (the stand-in for the dongle and its device), or a bare socat pair that
    // nothing answers, on a port of its own, and keeps the lines it prints.
    sealed class Dongle : IDisposable
    {
        /// <summary>
        /// Eight random hex digits keep tests from sharing a port path.
        /// </summary>
        public readonly string Port = "/tmp/ns-test-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        readonly Process process;
        readonly List<string> lines = new List<string>();

        public Dongle(bool withDevice = true)
        {
            var stubs = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(stubs, "stubs"))) stubs = Path.GetDirectoryName(stubs.TrimEnd('/'));
            stubs = Path.Combine(stubs, "stubs");
            var info = withDevice
                ? new ProcessStartInfo("sh", stubs + "/dongle.sh " + Port + " " + stubs + "/memory.txt")
                : new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + Port + ".device");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            process = Process.Start(info);
            // A null Data marks the end of output, so it is not stored.
            process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.BeginOutputReadLine();
            // The result is ignored, so the constructor returns after 5 s even if the link never
            // appears.
            Ui.WaitFor(() => File.Exists(Port + ".device"), 5000);
        }

        public bool Printed(string line)
        {
            // WaitFor keeps pumping UI events, so the form goes on sending while the test waits
            // for the line.
            return Ui.WaitFor(() => { lock (lines) return lines.Contains(line); }, 3000);
        }

        public void Stop()
        {
            // Returning early makes Stop safe to repeat, so Dispose after an explicit Stop does
            // nothing.
            if (process.HasExited) return;
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            process.WaitForExit();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
