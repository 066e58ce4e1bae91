/*
 * Runs a node script as the PLC the tests talk to and waits until it accepts connections before
 * any test in the "PLC" collection starts; Dispose kills it. The assembly attribute turns off
 * parallel test runs, so test classes do not use the PLC at the same time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs the stand-in PLC (stubs/plc.js) on 127.0.0.1:102 while the tests run.
    /// </summary>
    public class Plc : IDisposable
    {
        public const string IP = "127.0.0.1";
        public const int Port = 102;
        readonly Process process;

        public Plc()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the build output until a folder holds stubs/plc.js; the script path is
            // then given relative to that folder.
            while (!File.Exists(Path.Combine(root, "stubs", "plc.js")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            process = Process.Start(new ProcessStartInfo("node", "stubs/plc.js " + Port) { WorkingDirectory = root, UseShellExecute = false });
            // Tries up to 51 times, 200 ms apart, about ten seconds in all, and rethrows the last
            // SocketException if the port never opens.
            for (int i = 0; ; i++)
            {
                try
                {
                    new TcpClient(IP, Port).Close();
                    return;
                }
                catch (SocketException)
                {
                    if (i == 50) throw;
                    Thread.Sleep(200);
                }
            }
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
        }
    }

    /// <summary>
    /// Ties the Plc fixture to the collection name the test classes use, so one instance serves all
    /// of them.
    /// </summary>
    [CollectionDefinition("PLC")]
    public class PlcCollection : ICollectionFixture<Plc>
    {
    }
}
