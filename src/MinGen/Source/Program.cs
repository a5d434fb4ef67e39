/*
 * Command-line driver that loads a language description and a numeration, then calls the
 * generator's step repeatedly. It writes a LaTeX tree of the derivation after each successful step
 * and once more at the end. All paths are relative to two directories above the working directory.
 */
using System;
using System.IO;


namespace MinGen
{
    class Program
    {
        public static void Main(string[] args)
        {
            // English is the default when no second argument is given.
            string langPath = "../../Languages/English.xml";
            string xmlPath;
            if (args.Length > 0)
            {
                xmlPath = "../../Examples/" + args[0];
                if (args.Length > 1)
                    langPath = "../../Languages/" + args[1];
            }
            else
            {
                Console.WriteLine("MinGen: A Minimalist Generator");
                Console.WriteLine("Usage: MinGen.exe numeration.xml [language.xml]");
                Console.WriteLine("numeration.xml should be in the Examples folder,");
                Console.WriteLine("and language.xml should be in the Languages folder.");
                return;
            }
            Generator gen = new Generator(langPath);
            gen.initialize(xmlPath);
            Console.WriteLine("Initially:");
            Console.WriteLine(gen.ToString());
            // The preamble and closing wrap each tree in a standalone document that uses the qtree
            // and ulem packages.
            string pre = "\\documentclass{a0poster}\\usepackage{qtree} \\usepackage{ulem} \\begin{document} \\qtreecenterfalse \\qtreepadding 0pt" + Environment.NewLine;
            string post = Environment.NewLine + "\\end{document}" + Environment.NewLine;
            int i = 0;
            // Each true return from step writes args[0].i.tex, numbered from 0, before the counter
            // advances; the loop ends when step returns false.
            while (gen.step())
            {
                File.WriteAllText("../../Output/" + args[0] + "." + i + ".tex", pre + gen.toLatex() + post);
                i++;
                Console.WriteLine("After " + i + " iterations:");
                Console.WriteLine(gen.ToString());
            }
            Console.WriteLine("***DERIVATION COMPLETE***");
            Console.WriteLine("Finally:");
            Console.WriteLine(gen.ToString());
            File.WriteAllText("../../Output/" + args[0] + ".final.tex", pre + gen.toLatex() + post);
        }
    }
}
