/*
 * Runs the setup program under mono, as a user would, from a copy of the build output with HOME
 * pointed at a fresh folder. Registration should then write the add-in manifest under that home.
 * The tests read back the manifest's Assembly path, or read the program's exit code and standard
 * error when the manifest is broken or missing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Xunit;

namespace TeamReview.Tests
{
    /// <summary>The setup program registers the add-in's manifest, run as a user runs it.</summary>
    public class SetupRegistrationTests
    {
        private static string CopyOutput(string folder)
        {
            string output = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(folder, "home"));
            string copy = Path.Combine(folder, "out");
            Directory.CreateDirectory(copy);
            // Only the program and the manifest are copied, so the DLL named in the written
            // manifest need not exist for registration to succeed.
            foreach (string name in new[] { "TeamReview.SetupRegistrationAction.exe", "TeamReview.VSNetAddIn.Addin" })
            {
                File.Copy(Path.Combine(output, name), Path.Combine(copy, name));
            }
            return copy;
        }

        private static Process Register(string folder, out string errors)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "out", "TeamReview.SetupRegistrationAction.exe") + "\" TeamReview.VSNetAddIn")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["HOME"] = Path.Combine(folder, "home");
            // MONO_IOMAP=all makes Mono resolve paths without regard to case and with backslashes,
            // which the program's Windows-style paths need.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process process = Process.Start(start);
            // Standard error is read to its end before WaitForExit; waiting first could block if
            // the program filled the pipe.
            errors = process.StandardError.ReadToEnd();
            process.WaitForExit();
            return process;
        }

        [Fact]
        public void RegisterCopiesTheManifestPointingAtTheDllBesideTheProgram()
        {
            string folder = TestFolder.Create();
            string output = CopyOutput(folder);

            Assert.Equal(0, Register(folder, out _).ExitCode);

            var manifest = new XmlDocument();
            manifest.Load(Path.Combine(folder, "home", "Visual Studio 2008", "Addins", "TeamReview.VSNetAddIn.Addin"));
            // The Assembly path must name the DLL in the copied "out" folder, beside the program
            // that ran, and not in the build output.
            Assert.Equal(Path.Combine(output, "TeamReview.VSNetAddIn.DLL"), manifest["Extensibility"]["Addin"]["Assembly"].InnerText);
        }

        [Fact]
        public void RegisterFailsWithoutManifestOrAssemblyElement()
        {
            string folder = TestFolder.Create();
            string manifest = Path.Combine(CopyOutput(folder), "TeamReview.VSNetAddIn.Addin");
            // This manifest has an Addin element but no Assembly element, which the program must
            // reject with a non-zero exit code.
            File.WriteAllText(manifest, "<Extensibility><Addin><FullClassName>TeamReview.Connect</FullClassName></Addin></Extensibility>");

            Assert.NotEqual(0, Register(folder, out string errors).ExitCode);
            Assert.Contains("Failure to process file '" + manifest + "'", errors);
            Assert.Contains("missing the Assembley Element", errors);

            // With the manifest deleted, the program must fail again, this time reporting the
            // missing file by its full path.
            File.Delete(manifest);
            Assert.NotEqual(0, Register(folder, out errors).ExitCode);
            Assert.Contains("File '" + manifest + "' is not found", errors);
        }
    }
}
