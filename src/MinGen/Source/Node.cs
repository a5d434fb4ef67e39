/*
 * Represents a node of a syntactic derivation tree. A node is either a lexical item built from a
 * category, text and features (directly or from an XML description), or a phrase built by merging
 * a selector with a selected node. Merging checks the selector's selectional features against the
 * selected node's features. It makes the phrase share the selector's feature list, so the head's
 * features project upward. It then runs agreement both ways: findMatch searches the other subtree
 * breadth-first, and agree values features and, for ADJOIN_MINIMAL features, adjoins copies of
 * both heads. Bar level, interpretability and LaTeX output all derive from this state.
 */
using System;
using System.Xml;
using System.Collections.Generic;


namespace MinGen
{

    public class Node
    {

        /// <summary>
        /// Null for a lexical node; a merged node holds two entries with the selector first, which
        /// getHead, Equals and toLatex rely on.
        /// </summary>
        private List<Node> children_;
        /// <summary>
        /// Set when this node has been raised elsewhere; toLatex then wraps its label in angle
        /// brackets.
        /// </summary>
        private bool moved_;
        /// <summary>
        /// For a non-minimal node this is the same list object as its head's, not a copy, so
        /// checking or agreeing a feature on either one affects both.
        /// </summary>
        private List<Feature> features_;
        private string labelBase_;
        private string text_;
        /// <summary>
        /// False while any selectional feature still needs checking; label then shows a bar instead
        /// of P.
        /// </summary>
        private bool maximalProjection_;
        private bool minimalProjection_;
        /// <summary>
        /// Marks the copies placed under a head by adjunction; ownFeatures hides their features.
        /// </summary>
        private bool adjoined_;
        private bool active_;

        public Node(string category)
        {
            features_ = new List<Feature>();
            features_.Add(new Feature(category));
            labelBase_ = category;
            text_ = "";
            moved_ = false;
            maximalProjection_ = true;
            minimalProjection_ = true;
            active_ = true;
            adjoined_ = false;
        }

        /// <summary>
        /// Deep-copies the subtree. A minimal node gets fresh copies of its features, while a
        /// phrase reuses the list of its newly copied first child, keeping the rule that a phrase
        /// shares its head's features.
        /// </summary>
        public Node(Node other)
        {
            labelBase_ = other.labelBase_;
            text_ = other.text_;
            maximalProjection_ = other.maximalProjection_;
            if (other.children_ != null)
            {
                children_ = new List<Node>(2);
                foreach (Node child in other.children_)
                {
                    children_.Add(new Node(child));
                }
            }

            if (other.minimalProjection())
            {
                features_ = new List<Feature>();
                foreach (Feature f in other.features_)
                {
                    features_.Add(new Feature(f));
                }
            }
            else
            {
                features_ = children_[0].features_;
            }

            moved_ = other.moved_;
            minimalProjection_ = other.minimalProjection_;
            active_ = other.active_;
            adjoined_ = other.adjoined_;
        }

        /// <summary>
        /// Reads a lexical item from an element with a required Category child, an optional Text
        /// child (empty if absent) and any number of Feature children; the category is always the
        /// first feature, which wants relies on.
        /// </summary>
        public Node(XmlNode desc)
        {
            moved_ = false;
            maximalProjection_ = true;
            minimalProjection_ = true;
            active_ = true;
            adjoined_ = false;
            features_ = new List<Feature>();
            labelBase_ = desc.SelectSingleNode("Category").InnerText;
            features_.Add(new Feature(labelBase_));
            XmlNode xmltext = desc.SelectSingleNode("Text");
            if (xmltext != null)
                text_ = xmltext.InnerText;
            else text_ = "";
            foreach (XmlNode feature in desc.SelectNodes("Feature"))
            {
                // Goes through addFeature so that an unchecked selectional feature marks the item
                // as not maximal.
                addFeature(new Feature(feature));
            }
        }

        public Node(string category, string text)
        {
            features_ = new List<Feature>();
            features_.Add(new Feature(category));
            labelBase_ = category;
            text_ = text;
            moved_ = false;
            maximalProjection_ = true;
            minimalProjection_ = true;
            active_ = true;
            adjoined_ = false;
        }

        // Merge

        public Node(Node selector, Node selected)
        {
            active_ = true;
            adjoined_ = false;

            labelBase_ = selector.labelBase_;
            text_ = "";
            moved_ = false;

            // A merged node is never minimal, so label adds P or a bar and getHead descends into
            // children_[0].
            minimalProjection_ = false;

            children_ = new List<Node>(2);
            children_.Add(selector);
            children_.Add(selected);

            // For each selected feature, the first selector feature that is selectional and wants
            // it is checked if it needs checking; adjunction features on either side are skipped.
            foreach (Feature f in selected.features_)
            {
                foreach (Feature outer in selector.features_)
                {
                    if (outer.strength() == STRENGTH.ADJOIN_MINIMAL || f.strength() == STRENGTH.ADJOIN_MINIMAL)
                        continue;// adjuncts don't do any selecting!!
                    if (!outer.selectional())
                        continue;
                    if (!outer.wants(f))
                        continue;
                    if (outer.needsChecking())
                    {
                        outer.check();
                    }
                    // Only one selector feature is used per selected feature, even when that
                    // feature needed no checking.
                    break;
                }
            }

            // Shares rather than copies the selector's list, so the checks made above show on the
            // phrase, and later checks on the phrase reach the head.
            features_ = selector.features_;

            // Agreement runs both ways: each selector feature looks for a matching node inside the
            // selected subtree, then each selected feature searches the selector subtree.
            foreach (Feature f in selector.features_)
            {
                Node agreed = selected.findMatch(f);
                if (agreed != null)
                    selector.agree(f, agreed);
            }

            foreach (Feature f in selected.features_)
            {
                Node agreed = selector.findMatch(f);
                if (agreed != null)
                    selected.agree(f, agreed);
            }

            // Example: if the selector V still has a selectional feature needing checking after
            // this merge, the phrase is labelled V' rather than VP.
            maximalProjection_ = true;
            foreach (Feature f in features_)
            {
                if (f.needsChecking() && f.selectional())
                {
                    maximalProjection_ = false;
                }
            }
        }

        /// <summary>
        /// Handles only the first feature of the commanded node that is agreeable with ours where
        /// neither side is REMERGE_MAXIMAL. Both features agree with each other and the method
        /// returns. If either one is ADJOIN_MINIMAL, the commanded head is also adjoined to this
        /// node's head.
        /// </summary>
        private void agree(Feature ours, Node commanded)
        {
            foreach (Feature f in commanded.features_)
            {
                if (ours.agreeable(f) && ours.strength() != STRENGTH.REMERGE_MAXIMAL && f.strength() != STRENGTH.REMERGE_MAXIMAL)
                {
                    ours.agree(f);
                    f.agree(ours);
                }
                else
                {
                    continue;
                }
                if (ours.strength() == STRENGTH.ADJOIN_MINIMAL || f.strength() == STRENGTH.ADJOIN_MINIMAL)
                {
                    Node mySelectableHead = getHead(); // find head of self
                    if (mySelectableHead.children_ != null)
                    {
                        // Adjunction needs our head to be a bare lexical node; a head that already
                        // holds adjoined children causes an exception.
                        string giveUp = "AGREE: Can't adjoin to non-head " + ToString();
                        Console.WriteLine(giveUp);
                        throw new Exception(giveUp);
                    }
                    Node fHead = commanded.getHead(); // and find head of other
                    Console.WriteLine("AGREE: Raising head " + fHead.ToString() + " to adjoin with " + mySelectableHead.ToString());
                    // Copies of both heads become the two children of our head and are marked
                    // adjoined, while the original other head is marked moved so it prints as a
                    // trace.
                    Node raise1 = new Node(mySelectableHead);
                    Node raise2 = new Node(fHead);
                    mySelectableHead.children_ = new List<Node>();
                    mySelectableHead.children_.Add(raise1);
                    raise1.adjoined_ = true;

                    mySelectableHead.children_.Add(raise2);
                    raise2.adjoined_ = true;

                    fHead.moved_ = true;
                }
                return;
            }
        }

        /// <summary>
        /// Follows first children, the selector side of each merge, down to the lexical head.
        /// </summary>
        private Node getHead()
        {
            if (minimalProjection())
            {
                return this;
            }
            return children_[0].getHead();
        }

        /// <summary>
        /// Compares the other node's first feature, its category, with only the first selectional
        /// feature here that still needs checking. Later such features are never consulted, and
        /// having none gives false.
        /// </summary>
        public bool wants(Node other)
        {
            Feature f = other.features()[0];
            foreach (Feature feature in features_)
            {
                if (feature.selectional() && feature.needsChecking())
                {
                    if (feature.wants(f))
                    {
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Example: category D gives D for a lexical node, D' for a merged node that still selects,
        /// and DP for a complete phrase.
        /// </summary>
        public string label()
        {
            // description labels first
            string ans = labelBase_;
            if (!minimalProjection() && maximalProjection())
            {
                ans += "P";
            }
            else if (!minimalProjection())
            {
                ans += "'";
            }
            return ans;
        }

        public bool minimalProjection()
        {
            return minimalProjection_;
        }

        public bool maximalProjection()
        {
            return maximalProjection_;
        }

        public void addFeature(Feature f)
        {
            features_.Add(f);
            // An unchecked selectional feature means the node still selects, so it cannot be
            // maximal.
            if (f.needsChecking() && f.selectional())
            {
                maximalProjection_ = false;
            }
        }

        public List<Feature> features()
        {
            return features_;
        }

        /// <summary>
        /// Returns null for phrases and adjoined copies, so toLatex prints features only once, on
        /// the lexical head.
        /// </summary>
        public List<Feature> ownFeatures()
        {
            if (minimalProjection() && !adjoined_)
                return features_;
            else
                return null;
        }

        public override string ToString()
        {
            string ans = label() + " [";
            bool first = true;
            foreach (Feature f in features_)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    ans += ", ";
                }
                ans += f.ToString();
            }
            ans += "]";
            return ans;
        }

        /// <summary>
        /// Builds qtree bracket notation of the form [.{label \\ {features} \\ {text}} child child
        /// ], recursing into children. When the generator's flipChildren holds for this node, index
        /// 0 maps to 1 and 1 to 0, so the pair prints in reverse.
        /// </summary>
        public string toLatex(Generator gen)
        {
            string ans = "[.{";
            string nodeLabel = label();
            if (moved_)
                nodeLabel = "$\\langle$" + nodeLabel + "$\\rangle$";
            ans += nodeLabel;
            var ourFeatures = ownFeatures();
            if (ourFeatures != null)
            {
                bool first = true;
                ans += " \\\\ {[";
                foreach (Feature f in ourFeatures)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        ans += ", ";
                    }
                    ans += f.toLatex();
                }
                ans += "]}";
            }
            if (text_ != "")
            {
                ans += " \\\\ {";
                ans += text_;
                ans += "}";
            }
            ans += "} ";
            if (children_ != null)
            {
                for (int i = 0; i < children_.Count; i++)
                {
                    int j = i;
                    if (gen.flipChildren(this))
                        j = 1 - j;
                    ans += " " + children_[j].toLatex(gen);
                }
            }
            ans += " ]";
            return ans;
        }

        /// <summary>
        /// Structural comparison of label base, text, feature list (same count, each feature
        /// contained in the other by Feature's own equality, order ignored) and both children
        /// recursively. When this node has no children, the other's children are not examined.
        /// </summary>
        public bool Equals(Node other)
        {
            if (labelBase_ != other.labelBase_)
                return false;
            if (text_ != other.text_)
                return false;
            if (features_.Count != other.features_.Count)
                return false;
            foreach (Feature f in features_)
            {
                if (!other.features_.Contains(f))
                    return false;
            }
            if (children_ != null)
            {
                if (other.children_ == null)
                    return false;
                for (int i = 0; i < 2; i++)
                {
                    if (!children_[i].Equals(other.children_[i]))
                        return false;
                }
            }
            return true;
        }

        public List<Node> children()
        {
            return children_;
        }

        public bool interpretable() // illformed until all valuing features are valued or eliminated, and eliminated once all checking is completed
        {
            foreach (Feature f in features_)
            {
                if (f.needsChecking() || f.needsValuing())
                {
                    return false;
                }
            }
            // Children are checked only under a phrase, so a lexical head holding adjoined copies
            // is judged by its own features alone.
            if (!minimalProjection() && children_ != null)
            {
                foreach (Node child in children_)
                {
                    if (!child.interpretable())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool active()
        {
            return active_;
        }

        public void deactivate()
        {
            active_ = false;
        }

        /// <summary>
        /// Breadth-first search from this node. It returns the first node, in level order, that has
        /// a feature the selecting feature can agree with; lexical nodes are not expanded, and null
        /// means no match. Progress is logged to the console.
        /// </summary>
        public Node findMatch(Feature selecting)
        {
            Console.WriteLine("Trying to match " + selecting.ToString());
            if (selecting.ToString() == "NPI: OK")
            {
                Console.WriteLine("NPI!");
            }
            var tryNext = new List<Node>();
            tryNext.Add(this);
            while (tryNext.Count > 0)
            {
                Node next = tryNext[0];
                tryNext.Remove(next);
                // try this node
                foreach (Feature semanticFeature in next.features_)
                {
                    if (selecting.agreeable(semanticFeature))
                    {
                        Console.WriteLine(next.ToString() + " matches " + selecting.ToString());
                        return next;
                    }
                }
                if (!next.minimalProjection())
                {
                    tryNext.AddRange(next.children_);
                    Console.WriteLine("Looking in " + next.ToString());
                }
            }
            Console.WriteLine("Failed.");
            return null;
        }

        /// <summary>
        /// Marks this node as a moved copy for display.
        /// </summary>
        public void move()
        {
            moved_ = true;
        }
    }
}
