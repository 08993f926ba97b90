/*
 * Runs SqlServerStandIn.exe under mono with the sample schema, collects every line it prints, and
 * waits for its listening line. It then points the DatabaseConnection app setting at the port that
 * line reports. Tests ask Printed whether a given line has appeared, and Dispose kills the
 * process.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace TierGenerator.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in on a free port with the sample schema, and points the
    /// DatabaseConnection setting at it.
    /// </summary>
    public sealed class SqlServerStandInFixture : IDisposable
    {
        private readonly Process _process;
        /// <summary>
        /// Filled by the output and error event handlers on other threads, so every access locks
        /// it.
        /// </summary>
        private readonly List<string> _lines = new List<string>();

        public SqlServerStandInFixture()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("mono", "SqlServerStandIn.exe 0 sample-schema.sql");
            startInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            startInfo.UseShellExecute = false;
            // Redirection needs UseShellExecute set to false, and it is what lets the asynchronous
            // readers below collect the output.
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            _process = Process.Start(startInfo);
            // Data is null when a stream ends, so null lines are stored too and every matcher must
            // allow for them.
            _process.OutputDataReceived += (sender, e) => { lock (_lines) { _lines.Add(e.Data); } };
            _process.ErrorDataReceived += (sender, e) => { lock (_lines) { _lines.Add(e.Data); } };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            string listening = WaitFor(l => l != null && l.Contains(" listening on 127.0.0.1:"));
            if (listening == null)
            {
                // The process is killed before throwing, and the message carries everything it
                // printed so far.
                Dispose();
                throw new InvalidOperationException("The SQL Server stand-in did not start: " + string.Join("\n", _lines));
            }

            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            KeyValueConfigurationElement connection = config.AppSettings.Settings["DatabaseConnection"];
            connection.Value = Regex.Replace(connection.Value, @"127\.0\.0\.1,\d+", "127.0.0.1," + listening.Split(':')[1]);
            config.Save(ConfigurationSaveMode.Modified);
            // RefreshSection makes later reads see the saved value instead of the cached one.
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// Waits a little for the stand-in to print a line as often as asked.
        /// </summary>
        public bool Printed(string line, int count)
        {
            return WaitFor(l => l == line, count) != null;
        }

        /// <summary>
        /// Polls up to 100 times, 100 ms apart, and returns the count-th match, for count 2 the
        /// second one, or null after about ten seconds; every line printed so far is counted, not
        /// only new ones.
        /// </summary>
        private string WaitFor(Predicate<string> match, int count = 1)
        {
            for (int i = 0; i < 100; i++)
            {
                lock (_lines)
                {
                    List<string> found = _lines.FindAll(match);
                    if (found.Count >= count)
                    {
                        return found[count - 1];
                    }
                }
                Thread.Sleep(100);
            }
            return null;
        }

        public void Dispose()
        {
            _process.Kill();
            _process.Dispose();
        }
    }

    [CollectionDefinition("SQL Server stand-in")]
    public class SqlServerStandInCollection : ICollectionFixture<SqlServerStandInFixture>
    {
    }
}
