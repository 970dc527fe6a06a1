/*
 * Tests that run the built program as a separate process in a fresh temporary folder, then check
 * its exit code, console output and the log files it writes there. Each test gets its own empty
 * folder from NowyFolder, so files from one run cannot affect another.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Singleton.Testy {
    public class ProgramTesty {
        // Runs the built program as its own process, as a user does, in the given folder.
        private static (int kod, string wyjście, string błędy) Uruchom(string folder) {
            var start = new ProcessStartInfo("dotnet") {
                WorkingDirectory = folder,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Singleton.dll"));
            using var proces = Process.Start(start)!;
            // Standard error is read asynchronously while standard output is read synchronously,
            // so the child cannot block on a full error pipe while this thread waits on output.
            var błędy = proces.StandardError.ReadToEndAsync();
            string wyjście = proces.StandardOutput.ReadToEnd();
            // ExitCode can only be read once the process has exited.
            proces.WaitForExit();
            return (proces.ExitCode, wyjście, błędy.Result);
        }

        private static string NowyFolder() {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void Program_ZapisujeDwaPlikiZdarzeń() {
            var folder = NowyFolder();
            var (kod, wyjście, _) = Uruchom(folder);

            Assert.Equal(0, kod);
            Assert.Equal(new[] { "Rejestr zdarzeń został utworzony", "Rejestr zdarzeń został utworzony" },
                wyjście.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
            var log1 = File.ReadAllLines(Path.Combine(folder, "log1.txt"));
            var log2 = File.ReadAllLines(Path.Combine(folder, "log2.txt"));
            Assert.Equal(2, log1.Length);
            Assert.EndsWith(" - Uruchomienie aplikacji", log1[0]);
            Assert.EndsWith(" - Zamykanie aplikacji", log1[1]);
            Assert.EndsWith(" - DalekaKlasa.Metoda", Assert.Single(log2));
        }

        [Fact]
        public void BłądZapisu_KończyProgramWyjątkiem() {
            var folder = NowyFolder();
            // A directory named log1.txt makes writing that file fail.
            Directory.CreateDirectory(Path.Combine(folder, "log1.txt"));
            var (kod, _, błędy) = Uruchom(folder);

            Assert.NotEqual(0, kod);
            Assert.Contains("Błąd podczas zapisu pliku", błędy);
        }
    }
}
