/*
 * Holds one state of a derivation as a list of separate trees and produces successor states one
 * operation at a time. doOperation numbers every applicable operation in a fixed order: head
 * movement first, then merge, then raising. It performs only the operation whose index is
 * requested, so a caller can get every successor by passing 0, 1, 2 and so on to fresh copies
 * until it returns false. done tests whether the forest has reduced to one finished tree, and
 * Equals lets forests be compared for duplicates.
 */
using System;
using System.Collections.Generic;

namespace MinGen
{
    public class Forest
    {
        private List<Node> trees_;
        
        public Forest()
        {
            trees_ = new List<Node>();   
        }
        /// <summary>
        /// Builds a new list from a new Node for each tree, so adding or removing trees here leaves
        /// other's list unchanged.
        /// </summary>
        public Forest(Forest other)
        {
            trees_ = new List<Node>();
            
            foreach (Node n in other.trees_)
            {
                trees_.Add(new Node(n));
            }
        }
        public void addTree(Node tree)
        {
            trees_.Add(tree);
        }
        /// <summary>
        /// c counts every applicable operation found so far across all three phases, and the
        /// operation where c equals the argument is carried out. For example, with two head
        /// movement candidates and one merge, operation 2 performs the merge and operation 3
        /// returns false.
        /// </summary>
        public bool doOperation(int operation, Generator generator)
        {
            int c = 0;

            // Try head movement.
            foreach (Node n in trees_)
            {
                if (n.maximalProjection())
                {
                    string catName = n.features()[0].getName();

                    // Loop through each of the head's heads until we find a match.
                    foreach (string candidate in generator.above(catName))
                    {
                        // This is a plain interpretable, unvalued WEAK feature, so Feature
                        // equality only matches a head whose first feature is exactly that
                        // unchecked form.
                        Feature target = new Feature(candidate);

                        // Find heads.
                        foreach (Node m in trees_)
                        {
                            if (m.minimalProjection() && m.features()[0] == target)
                            {
                                if (c == operation)
                                {
                                    // Each branch returns right after editing trees_, so the
                                    // enclosing foreach loops never resume over the changed list,
                                    // which would throw.
                                    trees_.Remove(n);
                                    trees_.Remove(m);
                                    Console.Write("HoP: " + n.ToString() + " grabs " + m.ToString() + ", yielding ");
                                    // The head is passed first and the maximal projection second.
                                    Node merged  = new Node(m, n);
                                    trees_.Add(merged);
                                    Console.WriteLine(merged.ToString());
                                    return true;
                                }
                                else c++;
                            }                            
                        }

                    }
                }
            }

            // Merge elements
            foreach (Node first in trees_)
            {
                // Deactivated nodes cannot select, but they can still be selected as second.
                if (!first.active()) continue;
                if (first.maximalProjection()) continue;
                foreach (Node second in trees_)
                {
                    // first is never maximal and second always is, so a node is never merged with
                    // itself.
                    if (!second.maximalProjection()) continue;
                    if (first.wants(second))
                    {
                        if (c == operation)
                        {
                            trees_.Remove(first);
                            trees_.Remove(second);
                            Console.WriteLine("MERGE: " + first.ToString() + " selects " + second.ToString());
                            Node merged = new Node(first, second);
                            trees_.Add(merged);
                            Console.WriteLine(merged.ToString());
                            return true;      
                        }
                        else c++;
                    }
                }
            }

            // Try raising with strength *
            // i.e. extended projection principle
            foreach (Node n in trees_)
            {
                if (n.minimalProjection()) continue;
                foreach (Feature f in n.features())
                {
                    if (f.strength() != STRENGTH.REMERGE_MAXIMAL) continue;
                    // Only REMERGE_MAXIMAL features reach this point. A null result means there is
                    // nothing to raise for this feature.
                    Node matchingNode = n.findMatch(f);
                    if (matchingNode != null)
                    {
                        if (c == operation)
                        {
                            // Move whole constituent
                            Console.WriteLine("RAISE MERGE: " + n.ToString() + " selects and raises " + matchingNode.ToString());
                            // The copy made before move() is the one remerged on top, while move()
                            // is called on the node left in place.
                            Node trace = new Node(matchingNode);
                            matchingNode.move();

                            // Merge the new node
                            Node merged = new Node(n, trace);

                            // Update numeration
                            trees_.Remove(n);
                            trees_.Add(merged);
                            return true;
                        }
                        else c++;

                    }                    
                }
            }
            return false;
        }
        public override string ToString()
        {
            string retval = "Forest:";
            foreach (Node tree in trees_)
            {
                retval += Environment.NewLine + tree.ToString();
            }
            return retval;
        }
        public string toLatex(Generator gen)
        {
            string retval = "Forest:";
            foreach (Node tree in trees_)
            {
                retval += Environment.NewLine + " \\\\ \\Tree " + tree.toLatex(gen);
            }
            return retval;       
        }
        /// <summary>
        /// Requires exactly one tree that is a maximal projection, is interpretable and carries
        /// target. Contains uses Feature equality, so name, strength, value and checked state must
        /// all match.
        /// </summary>
        public bool done(Feature target)
        {
            return  trees_.Count == 1 &&
                    trees_[0].maximalProjection() &&
                    trees_[0].features().Contains(target) &&
                    trees_[0].interpretable(); 
        }
        /// <summary>
        /// Only checks that each tree here has an equal tree in other, not the reverse. So {A}
        /// equals {A, B}, and an empty forest equals every forest.
        /// </summary>
        public bool Equals(Forest other)
        {
            foreach (Node n in this.trees_)
            {
                bool cont = false;
                foreach (Node m in other.trees_)
                {
                    if (n.Equals(m))
                    {
                        cont = true;
                        break;
                    }
                }
                if (!cont) return false;
            }
            return true;
        }
    }
}
