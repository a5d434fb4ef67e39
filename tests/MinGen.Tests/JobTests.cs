using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace MinGen.Tests
{
    // Each job is run as the README starts it: the built MinGen.dll in src/MinGen/bin/Debug.
    public class JobTests
    {
        public static readonly string Root = findRoot();

        private static string findRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "src", "MinGen", "MinGen.csproj")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        public static string run(params string[] args)
        {
            var info = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = Path.Combine(Root, "src", "MinGen", "bin", "Debug"),
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.ArgumentList.Add("MinGen.dll");
            foreach (string arg in args)
                info.ArgumentList.Add(arg);
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                string errors = p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, errors);
                return output;
            }
        }

        [Fact]
        public void NoArgumentsPrintsUsage()
        {
            string output = run();
            Assert.Contains("MinGen: A Minimalist Generator", output);
            Assert.Contains("Usage: MinGen.exe numeration.xml [language.xml]", output);
        }
    }
}
