/*
 * Runs a breadth-first search for derivations. The constructor reads a language description
 * holding category hierarchies and the default and per-category directions for heads and
 * specifiers. initialize builds the starting forest from a numeration and a target category. Each
 * step call expands every current forest into its distinct successors through Forest.doOperation,
 * sets finished forests aside, and returns false once no forests remain. flipChildren answers
 * word-order questions from the direction tables, and Forest uses above for head movement.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace MinGen
{
    public class Generator
    {
        /// <summary>
        /// Each inner list is one HoP hierarchy in document order; above and initialize depend on
        /// positions within it.
        /// </summary>
        List<List<string>>                  Hierarchies_;
        XmlDocument                         langDefinition_;
        List<Forest>                        curGeneration_;
        List<Forest>                        completedDerivations_;
        Feature                             target_;
        /// <summary>
        /// Maps a category to true when its heads or specifiers go on the left. The empty-string
        /// key holds the language default.
        /// </summary>
        Dictionary<string, bool>            headLeft_;
        Dictionary<string, bool>            specLeft_;
        
        public Generator(string langFile)
        {
            langDefinition_ = new XmlDocument();
            langDefinition_.Load(langFile);

            Hierarchies_ = new List<List<string>>();

            // Load projection hierarchies
            foreach (XmlNode hier in langDefinition_.SelectNodes("Language/HoP"))
            {
                List<string> cur = new List<string>();
                foreach (XmlNode cat in hier.SelectNodes("Category"))
                {
                    cur.Add(cat.InnerText);
                }
                Hierarchies_.Add(cur);
            }

            specLeft_ = new Dictionary<string, bool>();
            headLeft_ = new Dictionary<string, bool>();

            // Both default Direction elements are required because their text is read without a
            // null check. A Rule whose category repeats an earlier one makes Add throw.
            bool sLeft = langDefinition_.SelectSingleNode("Language/Spec/Direction").InnerText == "Left";
            specLeft_.Add("", sLeft);

            bool hLeft = langDefinition_.SelectSingleNode("Language/Head/Direction").InnerText == "Left";
            headLeft_.Add("", hLeft);

            // For each Specifier
            foreach (XmlNode rule in langDefinition_.SelectNodes("Language/Spec/Rule"))
            {
                string cat   = rule.SelectSingleNode("Category").InnerText;
                bool left    = rule.SelectSingleNode("Direction").InnerText == "Left";
                specLeft_.Add(cat, left);
            }

            // Head/Complement
            foreach (XmlNode rule in langDefinition_.SelectNodes("Language/Head/Rule"))
            {
                string cat = rule.SelectSingleNode("Category").InnerText;
                bool left  = rule.SelectSingleNode("Direction").InnerText == "Left";
                headLeft_.Add(cat, left);
            }
        }
        /// <summary>
        /// The order is chosen from the node's first feature. If the first child is a minimal
        /// projection, the merge built a complement, and the result is true when the head goes on
        /// the right. Otherwise the merge added a specifier, and the result is true when the
        /// specifier goes on the left. A category without its own rule uses the default. For
        /// example, with the default Head direction Right and no rule for V, a V node whose first
        /// child is a head returns true.
        /// </summary>
        public bool flipChildren(Node n)
        {
            string catName = n.features()[0].getName();
            if (n.children()[0].minimalProjection())
            {
                // We are building a complement, check for Head/X
                return headLeft_.ContainsKey(catName) ? !headLeft_[catName] : !headLeft_[""];
            }
            else
            {
                // We are merging a specifier, check for Spec/X
                return specLeft_.ContainsKey(catName) ? specLeft_[catName] : specLeft_[""];
            }           
        }
        /// <summary>
        /// Searches the hierarchies in order. From the first one that lists the category at a
        /// position above 0, it returns every entry before it. For example, in [A, B, C],
        /// above("C") gives [A, B]. A category that is missing, or found only at position 0, yields
        /// an empty list.
        /// </summary>
        public List<string> above(string category)
        {
            foreach(List<string> Hier in this.Hierarchies_)
            {
                int i = Hier.IndexOf(category);
                if (i > 0)
                {
                    return Hier.GetRange(0, i);
                }
            }
            return new List<string>();
        }
        /// <summary>
        /// Only non-maximal nodes are examined. Each is looked up in the first hierarchy that
        /// contains its category and is deactivated unless it is that hierarchy's last entry. Nodes
        /// whose category is in no hierarchy stay active. Deactivation happens on the numeration's
        /// own nodes before the first forest's nodes are built from them.
        /// </summary>
        public void initialize(List<Node> numeration, string target)
        {
            // Maximize total extended projection
            foreach (Node n in numeration)
            {
                if (n.maximalProjection()) continue;
                bool maximal = false;
                bool found = false;
                foreach (List<string> Hier in Hierarchies_)
                {
                    int i = Hier.IndexOf(n.features()[0].getName());
                    found = (i >= 0);
                    maximal = i == (Hier.Count - 1);
                    if (found) break;
                }
                if (found && !maximal) n.deactivate();
            }

            curGeneration_ = new List<Forest>();
            Forest first = new Forest();
            foreach (Node n in numeration)
            {
                first.addTree(new Node(n));
            }
            curGeneration_.Add(first);
            completedDerivations_ = new List<Forest>();
            // Built in the plain interpretable WEAK form that Forest.done compares against.
            target_ = new Feature(target);
        }
        /// <summary>
        /// Reads Numeration/Target and every Numeration/Item, turning each item into a Node, and
        /// then calls the list overload.
        /// </summary>
        public void initialize(string numFile)
        {
            XmlDocument numDefinition = new XmlDocument();
            numDefinition.Load(numFile);
            string target = numDefinition.SelectSingleNode("Numeration/Target").InnerText;
            List<Node> numeration = new List<Node>();
            foreach (XmlNode numElem in numDefinition.SelectNodes("Numeration/Item"))
            {
                numeration.Add(new Node(numElem));
            }
            initialize(numeration, target);
        }
        /// <summary>
        /// Each forest is copied afresh for every operation index because doOperation changes the
        /// copy. The loop stops at the first index that has no operation. Forests that are done
        /// move to completedDerivations_. Forests that are not done and have no operations produce
        /// no successors, so they vanish from the next generation.
        /// </summary>
        public bool step()
        {
            List<Forest> nextGeneration = new List<Forest>();
            foreach (Forest f in curGeneration_)
            {
                if (f.done(target_))
                {
                    completedDerivations_.Add(f);
                    continue;
                }
                bool keepRunning = true;
                for (int i = 0; keepRunning; i++)
                {
                    Forest next = new Forest(f);
                    keepRunning = next.doOperation(i, this);

                    if (keepRunning)
                    {
                        bool equal = false;
                        foreach (Forest other in nextGeneration)
                        {
                            // Forest.Equals is one-directional, so a successor is skipped whenever
                            // all its trees already appear in some kept forest.
                            if (next.Equals(other)) equal = true;
                        }
                        if (!equal) nextGeneration.Add(next);
                    }
                }
            }
            curGeneration_ = nextGeneration;
            // Returns false once nothing is left to expand, including when every forest has
            // completed.
            return curGeneration_.Count > 0;
        }
        /// <summary>
        /// Both lists are null until initialize runs, and the output reports that case.
        /// </summary>
        public override string ToString()
        {
            string retval = "Generator:";
            if (curGeneration_ != null)
            {
                retval += Environment.NewLine + curGeneration_.Count + " forests:";
                foreach (Forest f in curGeneration_)
                {
                    retval += Environment.NewLine + f.ToString();
                }
            }
            else
            {
                retval += Environment.NewLine + "No forests.";
            }
            if (completedDerivations_ != null)
            {
                retval += Environment.NewLine + completedDerivations_.Count + " completed derivations:";
                foreach (Forest f in completedDerivations_)
                {
                    retval += Environment.NewLine + f.ToString();
                }
            }
            else
            {
                retval += Environment.NewLine + "No completed derivations.";
            }
            return retval;
        }
        public string toLatex()
        {
            string retval = "Generator:";
            if (curGeneration_ != null)
            {
                retval += Environment.NewLine + "\\\\" + curGeneration_.Count + " forests:";
                foreach (Forest f in curGeneration_)
                {
                    retval += Environment.NewLine + "\\\\" + f.toLatex(this);
                }
            }
            else
            {
                retval += Environment.NewLine + "No forests.";
            }
            if (completedDerivations_ != null)
            {
                retval += Environment.NewLine + "\\\\" + completedDerivations_.Count + " completed derivations:";
                foreach (Forest f in completedDerivations_)
                {
                    retval += Environment.NewLine + "\\\\" + f.toLatex(this);
                }
            }
            else
            {
                retval += Environment.NewLine + "No completed derivations.";
            }
            return retval;
        }
    }
}
