/*
 * Runs the built MinGen program as a separate dotnet process and checks its console output and the
 * LaTeX trees it writes. The repository root is found once from the test binaries' location, and
 * every path is built from it. Each derivation test must call run before finalTrees, because
 * finalTrees reads the output file that the run produced.
 */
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
            // Climbs parent directories until one holds the MinGen project file, and takes that
            // directory as the root.
            while (!File.Exists(Path.Combine(dir, "src", "MinGen", "MinGen.csproj")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        private static string run(params string[] args)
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
            // Standard output is read to the end before standard error. The exit code must then be
            // zero, and any error text becomes the failure message.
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

        private static string[] finalTrees()
        {
            // The path is built from the root, not from the process working directory. Only lines
            // containing \Tree are kept.
            string tex = File.ReadAllText(Path.Combine(Root, "src", "MinGen", "Output", "Transitive.xml.final.tex"));
            return Array.FindAll(tex.Split('\n'), line => line.Contains("\\Tree"));
        }

        [Fact]
        public void TransitiveWithDefaultLanguageCompletes()
        {
            string output = run("Transitive.xml");
            Assert.Contains("***DERIVATION COMPLETE***", output);
            string[] trees = finalTrees();
            Assert.NotEmpty(trees);
            foreach (string tree in trees)
            {
                // X-bar labels: the root CP, an X' node and a bare head
                Assert.Contains("\\Tree [.{CP}", tree);
                Assert.Contains("[.{T'}", tree);
                // In C# source each doubled backslash is one backslash. So this looks for the T
                // head label, followed by a LaTeX line break (two backslashes) and its feature
                // list.
                Assert.Contains("[.{T \\\\ {[T,", tree);
                Assert.Contains("[D, \\sout{$u$case: Nom}]", tree);
                Assert.Contains("[D, \\sout{$u$case: Acc}]", tree);
            }
        }

        [Fact]
        public void TransitiveInGermanIsHeadFinalButForC()
        {
            string output = run("Transitive.xml", "German.xml");
            Assert.Contains("***DERIVATION COMPLETE***", output);
            string[] trees = finalTrees();
            Assert.NotEmpty(trees);
            foreach (string tree in trees)
            {
                // the object's leaf stands right before the verb's head
                Assert.Matches(@"\{(John|apples)\}\}  \] \[\.\{\S+ \\\\ \{\[V, ", tree);
                // the root's first child is C's head
                Assert.Matches(@"\\Tree \[\.\{C\S*\}  \[\.\{C \\\\", tree);
            }
        }
    }
}
