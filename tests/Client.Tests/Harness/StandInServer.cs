/*
 * Starts the stub server process once per test run and kills it when the xUnit collection fixture
 * is disposed, so that all tests in the collection share the same server. The Lazy runs Start only
 * on the first EnsureStarted call. Start walks up to the solution root, refuses to launch if
 * something already answers at BaseAddress, starts the stub under dotnet and then polls its status
 * url until it replies.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using Xunit;

namespace Client.Tests.Harness
{
    /// <summary>
    /// Starts stubs/MoocServer at the address the tests' App.config names; the tests that use it
    /// form one collection, whose end stops it.
    /// </summary>
    public class StandInServer : IDisposable
    {
        public const string Collection = "stand-in server";
        /// <summary>
        /// "MOOC/Status/ServerTime" is appended to this value directly, so the configured address
        /// has to end with a slash.
        /// </summary>
        public static readonly string BaseAddress = ConfigurationManager.AppSettings["AuthorizationServerBaseAddress"];

        /// <summary>
        /// With the default thread-safety mode of Lazy, Start runs at most once. If it throws,
        /// later reads of Value rethrow the same exception.
        /// </summary>
        private static readonly Lazy<Process> Server = new Lazy<Process>(Start);

        public static void EnsureStarted()
        {
            var unused = Server.Value;
        }

        public void Dispose()
        {
            // IsValueCreated is checked first, so Dispose never starts a server just to stop it.
            if (Server.IsValueCreated && !Server.Value.HasExited)
            {
                Server.Value.Kill();
            }
        }

        private static Process Start()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Client.sln")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            var dll = Path.Combine(root, "stubs", "MoocServer", "bin", "Debug", "net10.0", "MoocServer.dll");
            if (Answers())
            {
                throw new InvalidOperationException("Another server already listens at " + BaseAddress);
            }
            var process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" --urls " + BaseAddress)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // Output and error are redirected and read asynchronously into empty handlers so that
            // the child's pipes keep draining and it cannot stall on a full buffer.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            // The loop polls up to 150 times, 200 ms apart, which is about 30 seconds, and stops
            // early if the process exits.
            for (var i = 0; i < 150 && !process.HasExited; i++)
            {
                if (Answers())
                {
                    return process;
                }
                Thread.Sleep(200);
            }
            throw new InvalidOperationException("The stand-in server did not start: " + dll);
        }

        private static bool Answers()
        {
            using (var client = new HttpClient())
            {
                try
                {
                    // Any failure, such as a refused connection or a non-success status, falls
                    // into the catch and counts as not answering.
                    client.GetStringAsync(BaseAddress + "MOOC/Status/ServerTime").Wait();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }
    }

    [CollectionDefinition(StandInServer.Collection)]
    public class StandInServerCollection : ICollectionFixture<StandInServer>
    {
    }
}
