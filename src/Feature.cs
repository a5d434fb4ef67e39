/*
 * Represents one syntactic feature: a name, whether it is interpretable, an optional value slot, a
 * checked flag and a strength. Features are built by constructors or parsed from XML text such as
 * "ucase:Acc". wants and agreeable test whether one feature can be satisfied by another, and agree
 * then marks the feature checked and copies the other's value. Equality covers every field,
 * including the checked flag, so a feature stops matching its unchecked form once it is checked.
 */
using System;
using System.Xml;
using System.Text.RegularExpressions;

namespace MinGen
{
    public class Feature
    {
        private string name_;
        /// <summary>
        /// False for features written with the leading u. Only uninterpretable features ever need
        /// checking.
        /// </summary>
        private bool interpretable_;
        private bool checked_;
        /// <summary>
        /// A valuable feature whose value is exactly the empty string still needs a value. A null
        /// value does not count as missing.
        /// </summary>
        private bool valuable_;
        private string value_;
        /// <summary>
        /// Two stars map to ADJOIN_MINIMAL, one star to REMERGE_MAXIMAL, and no stars to WEAK.
        /// Forest raises only on REMERGE_MAXIMAL.
        /// </summary>
        private STRENGTH strength_;

        /// <summary>
        /// This constructor and the next three leave value_ null, and needsValuing tests for the
        /// empty string, so such features never need valuing.
        /// </summary>
        public Feature(string name)
        {
            name_ = name;
            interpretable_ = true;
            strength_ = STRENGTH.WEAK;
            valuable_ = false;
        }
        public Feature(string name, bool interpretable)
        {
            name_ = name;
            interpretable_ = interpretable;
            strength_ = STRENGTH.WEAK;
            valuable_ = false;
        }
        public Feature(string name, bool interpretable, bool valuable)
        {
            name_ = name;
            interpretable_ = interpretable;
            valuable_ = valuable;
            strength_ = STRENGTH.WEAK;
        }
        public Feature(string name, bool interpretable, STRENGTH strength)
        {
            name_ = name;
            interpretable_ = interpretable;
            strength_ = strength;
            valuable_ = false;
        }
        public Feature(string name, string val)
        {
            name_ = name;
            interpretable_ = true;
            valuable_ = true;
            value_ = val;
            strength_ = STRENGTH.WEAK;
        }
        /// <summary>
        /// Copies checked_ as well, so the copy compares equal to the original.
        /// </summary>
        public Feature(Feature other)
        {
            name_ = other.name_;
            interpretable_ = other.interpretable_;
            valuable_ = other.valuable_;
            value_ = other.value_;
            strength_ = other.strength_;
            checked_ = other.checked_;
        }
        public Feature(XmlNode desc)
        {
            // Index   Name      Example
            // 0       uOptional ucase:Acc
            // 1       u         u        - optional
            // 2       Name      case
            // 3       **        * or **  - extended projection principle violators
            // 4       Value     :Acc
            // 5       Value     Acc

            Regex regex  = new Regex("(u?)([^:*]+)(\\**)(:(.*))?");
            // For "ucase**:Acc" the groups give u, case, ** and Acc, which yields an
            // uninterpretable ADJOIN_MINIMAL feature valued Acc. For "ucase:" group 4 is ":", so
            // the feature is valuable with an empty value and needsValuing returns true.
            Match bits   = regex.Match(desc.InnerText);
            
            if (!bits.Success)
                throw new Exception("Invalid feature: " + desc.InnerText);

            // Writes each group's position and text to the console on every parse.
            for (int i = 0; i < bits.Groups.Count; i++)
                Console.WriteLine(bits.Groups[i].Index + ":" + bits.Groups[i].Value);

            interpretable_ = (bits.Groups[1].Value == "");
            name_        = bits.Groups[2].Value;
            // Three or more stars also fall through to WEAK.
            if (bits.Groups[3].Length == 2) strength_ = STRENGTH.ADJOIN_MINIMAL;
            else if (bits.Groups[3].Length == 1) strength_ = STRENGTH.REMERGE_MAXIMAL;
            else strength_ = STRENGTH.WEAK;
            if (bits.Groups[4].Length != 0)
            {
                valuable_ = true;
                value_    = bits.Groups[5].Value;
            }
            else
            {
                valuable_ = false;
                value_    = "";
            }
            checked_ = false;
        }
        /// <summary>
        /// Compares all six fields, so a checked feature differs from its unchecked copy. String
        /// equality treats two null values as equal.
        /// </summary>
        public bool Equals(Feature obj)
        {
            return (this.name_     == obj.name_
                 && this.valuable_ == obj.valuable_
                 && this.value_    == obj.value_
                 && this.interpretable_ == obj.interpretable_
                 && this.checked_   == obj.checked_
                 && this.strength_  == obj.strength_);
        }
        public override bool Equals(object obj)
        {
            return obj is Feature && this.Equals((Feature) obj);
        }
        /// <summary>
        /// Calls Equals on the left operand, so that operand must not be null.
        /// </summary>
        public static bool operator==(Feature a, Feature b)
        {
            return a.Equals(b);
        }
        public static bool operator!=(Feature a, Feature b)
        {
            return !(a == b);
        }
        public bool needsChecking()
        {
            return !interpretable_ && !checked_;
        }
        public bool needsValuing()
        {
            return valuable_ && value_ == "";
        }
        public bool selectional()
        {
            return !interpretable_ && !valuable_;
        }
        public void check()
        {
            checked_ = true;
        }
        public void value(string val)
        {
            value_ = val;
        }
        public string getValue()
        {
            return value_;
        }
        public string getName()
        {
            return name_;
        }
        /// <summary>
        /// A feature wants another only while it still needs checking or a value, the names match,
        /// and the other is settled: it needs neither checking nor a value and is not checked. For
        /// example, an unchecked "ucase" wants an interpretable "case" but not another unchecked
        /// "ucase". When this feature needs a value, the other must also be valuable.
        /// </summary>
        public bool wants(Feature other)
        {
            if (!needsChecking() && !needsValuing()) return false;
            if (other.name_ != this.name_) return false;
            if (other.needsChecking() || other.needsValuing() || other.checked_) return false;
            if (needsValuing()) return other.valuable_;
            return true;
        }
        /// <summary>
        /// Both features must share a name and be unchecked. Two valuable features agree only when
        /// this one has a value and the other's value is empty. Two non-valuable features agree
        /// when exactly one needs checking and at least one is not WEAK. A valuable feature and a
        /// non-valuable one never agree.
        /// </summary>
        public bool agreeable(Feature other)
        {
            if (other.name_ != this.name_) return false;
            if (this.checked_ || other.checked_) return false;
            if (this.valuable_ && other.valuable_)
            {
                if (!this.needsValuing() && other.needsValuing()) return true;
                else return false;
            }
            else if (!this.valuable_ && !other.valuable_)
            {
                if (needsChecking() ^ other.needsChecking())
                {
                    if (strength() == STRENGTH.WEAK && other.strength() == STRENGTH.WEAK) return false;
                    else return true;
                }
                else return false;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Tests neither wants nor agreeable before acting. It checks this feature if it needs
        /// checking and takes the checker's value if it needs one.
        /// </summary>
        public void agree(Feature checker)
        {
            Console.WriteLine("AGREE: Checking " + this.ToString() + " with " + checker.ToString());
            if (needsChecking()) { check(); }
            if (needsValuing())  { value(checker.getValue()); }
        }
        public STRENGTH strength()
        {
            return strength_;
        }
        /// <summary>
        /// For example, a checked uninterpretable case valued Acc prints as "-ucase: Acc-".
        /// </summary>
        public override string ToString()
        {
            string retval = name_;
            if (!interpretable_)            { retval = "u" + retval;   }
            if (strength_ == STRENGTH.ADJOIN_MINIMAL)    { retval += "**";  }
            if (strength_ == STRENGTH.REMERGE_MAXIMAL)   { retval += "*";   }
            if (valuable_)                  { retval += ": " + value_; }
            if (checked_)                   { retval = "-" + retval + "-"; }
            return retval;
        }
        public string toLatex()
        {
            string retval = name_;
            if (!interpretable_)            { retval = "$u$" + retval; }
            if (strength_ == STRENGTH.ADJOIN_MINIMAL)    { retval += "**";  }
            if (strength_ == STRENGTH.REMERGE_MAXIMAL)   { retval += "*";   }
            if (valuable_)                  { retval += ": " + value_; }
            // \sout strikes the text through, which matches the dash marking in ToString.
            if (checked_)                   { retval = "\\sout{" + retval + "}"; }
            return retval;
        }
    }
}
