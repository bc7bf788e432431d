/*
 * Holds a tree of window description data: each node has a type, a name, attribute pairs, styler
 * data and children that link back to their parent. cuiWindowReferenceType stands for a node
 * defined elsewhere. setDerefWindowDataType pulls the referenced node's data in.
 * getDereferenceDataType makes a copy of the node tree and applies replacement attributes to
 * descendants found by colon-separated path or by breadth-first name search. The pair, replacement
 * and styler classes are plain holders.
 */
using System;
using System.Collections.Generic;

namespace Castle
{
    /// <summary>
    /// The Base Data class, the DOM builder will grab and construct
    /// cuiWindow objects from this data. This class serves as a base
    /// for two different windowTypes; Regular DataType [this] and
    /// ReferenceType [cuiWindowReferenceType].
    /// </summary>
    public class cuiWindowDataType
    {
        public cuiWindowDataType()
        {
            init(null, string.Empty, string.Empty);
        }

        /// <summary>
        /// Children are copied recursively, but the attribute and styler lists are new lists
        /// holding the same pair and styler objects. The copy and its copied children all have a
        /// null parent, because children are added directly rather than through addChild.
        /// </summary>
        public cuiWindowDataType(cuiWindowDataType copy)
        {
            init(null, copy.type, copy.name);

            attributes = new List<cuiAttributePair>(copy.attributes);

            stylers = new List<cuiStylerDataType>(copy.stylers);

            children = new List<cuiWindowDataType>(copy.children.Count);
            for(int i = 0; i < copy.children.Count; i++)
            {
                children.Add(new cuiWindowDataType(copy.children[i]));
            }
        }

        public cuiWindowDataType(string type, string name)
        {
            init(null, type, name);
        }

        public cuiWindowDataType(cuiWindowDataType parent, string type, string name)
        {
            init(parent, type, name);
        }

        private void init(cuiWindowDataType parent, string type, string name)
        {
            this.parent = parent;
            this.type = type;
            this.name = name;
        }

        public cuiWindowDataType Parent
        {
            get
            {
                return parent;
            }
        }

        protected void setParent(cuiWindowDataType newParent)
        {
            parent = newParent;
        }

        public string Type
        {
            get
            {
                return type;
            }

            set { type = value; }
        }

        public virtual string Name
        {
            get
            {
                return name;
            }
            set { name = value; }
        }

        /// <summary>
        /// Adds an attribute key value pair to the Data
        /// </summary>
        public void addAttribute(string key, string val)
        {
            attributes.Add(new cuiAttributePair(key, val));
        }

        public void addAttribute(cuiAttributePair attr)
        {
            attributes.Add(attr);
        }

        /// <summary>
        /// Removes an attribute key value pair from the Data
        /// </summary>
        public void removeAttribute(string key)
        {
            // Removes only the first pair with this key; any duplicates stay.
            cuiAttributePair cuiAttr = null;
            foreach(cuiAttributePair val in attributes)
            {
                if(val.Key == key)
                {
                    cuiAttr = val;
                    break;
                }
            }

            if(cuiAttr != null)
            {
                attributes.Remove(cuiAttr);
            }
        }

        public void removeAttribute(cuiAttributePair attr)
        {
            attributes.Remove(attr);
        }

        /// <summary>
        /// Adds a Styler Data to the Data
        /// </summary>
        public void addStylers(cuiStylerDataType val)
        {
            stylers.Add(val);
        }

        /// <summary>
        /// Removes a styler Data from the Data list
        /// </summary>
        public void removeStylers(cuiStylerDataType val)
        {
            stylers.Remove(val);
        }

        public void addChild(cuiWindowDataType child)
        {
            // Sets the child's parent to this node; the child is not removed from a previous
            // parent's children list.
            child.parent = this;
            children.Add(child);
        }

        public void removeChild(cuiWindowDataType child)
        {
            // The parent link is cleared only if it points here, but the child is removed from the
            // list either way.
            if (child.Parent == this)
                child.parent = null;

            children.Remove(child);
        }

        /// <summary>
        /// The path is split on ':'. Among top's direct children, one named the last segment is
        /// returned at once; otherwise children named the first segment are searched with the rest
        /// of the path. Example: for "panel:button", a direct child named "button" wins; else
        /// "button" is looked for under "panel". A later match overwrites ret, and null means no
        /// match. The last-segment test reads the name field, while the first-segment test reads
        /// the Name property, which differs for reference nodes with a replacementName.
        /// </summary>
        public static cuiWindowDataType getWdtByPath(string path, cuiWindowDataType top)
        {
            string[] children = path.Split(':');
            cuiWindowDataType ret = null;

            if (top != null)
            {
                foreach (cuiWindowDataType t in top.children)
                {
                    if (t.name == children[children.Length - 1])
                    {
                        return t;
                    }

                    if (t.Name == children[0])
                    {
                        ret = getWdtByPath(path.Substring(path.IndexOf(':') + 1), t);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Breadth-first search by Name starting at top, with nextLevel used as a FIFO queue. It
        /// returns the first match in level order, or null once the queue is empty. top must not be
        /// null.
        /// </summary>
        public static cuiWindowDataType getNearestWDT(string name, cuiWindowDataType top)
        {
            List<cuiWindowDataType> nextLevel;
            cuiWindowDataType ret = getNearestWDT(name, top, out nextLevel);
            while ((ret == null)
                && (nextLevel.Count != 0))
            {
                List<cuiWindowDataType> nextNextLevel = null;
                ret = getNearestWDT(name, nextLevel[0], out nextNextLevel);
                nextLevel.RemoveAt(0);
                if (nextNextLevel.Count > 0)
                {
                    nextLevel.AddRange(nextNextLevel.GetRange(0, nextNextLevel.Count));
                }
            }

            return ret;
        }
        
        /// <summary>
        /// Returns top if its Name matches, leaving nextLevel empty; otherwise returns null and
        /// hands back top's children as the next candidates.
        /// </summary>
        protected static cuiWindowDataType getNearestWDT(string name, cuiWindowDataType top, out List<cuiWindowDataType> nextLevel)
        {
            nextLevel = new List<cuiWindowDataType>();

            if ((top.Name == name))
            {
                return top;
            }

            nextLevel.Capacity = top.children.Count;
            foreach (cuiWindowDataType child in top.children)
            {
                nextLevel.Add(child);
            }

            return null;
        }

        /// <summary>
        /// Meant to replace an attribute's value with a referenced value; currently does nothing
        /// </summary>
        public void replaceAttribute()
        {

        }

        public string ToString()
        {
            return ToString(0);
        }

        /// <summary>
        /// Each child level adds one space of indent and stylers add two, so nesting shows in the
        /// output.
        /// </summary>
        private string ToString(int indent)
        {
            string ret = string.Empty;
            string space = new string(' ', indent);

            ret += space + "Name: " + Name + "\n";
            foreach (cuiAttributePair kvp in attributes)
            {
                ret += space + "\t" + kvp.Key + ": " + kvp.Value + "\n";
            }

            foreach (cuiStylerDataType kvp in stylers)
            {
                ret += kvp.ToString(indent + 2);
            }

            foreach (cuiWindowDataType child in children)
            {
                ret += "\n" + child.ToString(indent + 1);
            }

            ret += "\n";

            return ret;
        }

        /// <summary>
        /// Copies the node tree with new lists but shares the pair and styler objects; the copy and
        /// its children have no parent. Being virtual, reference nodes inside the tree apply their
        /// own replacements as they are copied.
        /// </summary>
        public virtual cuiWindowDataType getDereferenceDataType()
        {
            cuiWindowDataType ret = new cuiWindowDataType(null, Type, Name);
            ret.attributes = new List<cuiAttributePair>(attributes);
            ret.stylers = new List<cuiStylerDataType>(stylers);
            ret.children = new List<cuiWindowDataType>(children.Count);
            for (int i = 0; i < children.Count; i++)
            {
                ret.children.Add(children[i].getDereferenceDataType());
            }

            return ret;
        }

        protected cuiWindowDataType parent;
        protected string type = string.Empty;
        protected string name = string.Empty;

        public List<cuiAttributePair> attributes = new List<cuiAttributePair>();
        public List<cuiStylerDataType> stylers = new List<cuiStylerDataType>();
        public List<cuiWindowDataType> children = new List<cuiWindowDataType>();
    }
    
    /// <summary>
    /// A Reference type of window Data that references another window Data object
    /// and can be used to modify that object's data (only a subset of the data's
    /// properties are brought in).
    /// </summary>
    public class cuiWindowReferenceType : cuiWindowDataType
    {
        /// <summary>
        /// Type and name start empty and are filled by setDerefWindowDataType.
        /// </summary>
        public cuiWindowReferenceType(cuiWindowDataType parent, string sourcePath, string replacementName, string prefix) 
            : base(parent, string.Empty, string.Empty)
        {
            this.replacementName = replacementName;
            this.prefix = prefix;
            this.sourcePath = sourcePath;
        }

        public string ReplacementName
        {
            get { return replacementName; }
        }

        public string Prefix
        {
            get { return prefix; }
        }

        public string SourcePath
        {
            get { return sourcePath; }
        }

        /// <summary>
        /// A non-empty replacementName overrides the stored name. The inherited setter still writes
        /// name, but this getter keeps returning replacementName.
        /// </summary>
        public override string Name
        {
            get
            {
                if (replacementName != string.Empty)
                {
                    return replacementName;
                }
                else
                {
                    return base.Name;
                }
            }
        }

        /// <summary>
        /// Appends to the existing lists, so calling it twice duplicates data. addChild re-parents
        /// the referenced node's children to this node, while the referenced node's own list still
        /// holds them.
        /// </summary>
        public void setDerefWindowDataType(cuiWindowDataType deref)
        {
            name = deref.Name;
            type = deref.Type;
            attributes.AddRange(deref.attributes);
            stylers.AddRange(deref.stylers);
            foreach (cuiWindowDataType wdt in deref.children)
            {
                addChild(wdt);
            }

            //> Polymorphic Invoker
            if (deref is cuiWindowReferenceType)
                setDerefWindowDataType((cuiWindowReferenceType)deref);

            sourceWDT = deref; // (references on references on references...)
        }

        protected void setDerefWindowDataType(cuiWindowReferenceType deref)
        {
            replaceAttributes.AddRange(deref.replaceAttributes);
        }

        public void addReplaceAttribute(string _windowName, string _attributeName, string _value)
        {
            addReplaceAttribute(new cuiAttribute_Replacement(_windowName, _attributeName, _value));
        }

        public void addReplaceAttribute(cuiAttribute_Replacement replace)
        {
            replaceAttributes.Add(replace);
        }

        public void removeReplaceAttribute(cuiAttribute_Replacement replace)
        {
            replaceAttributes.Remove(replace);
        }

        public void removeReplaceAttribute(string _windowName, string _attributeName)
        {
            cuiAttribute_Replacement replace = null;
            foreach (cuiAttribute_Replacement r in replaceAttributes)
            {
                if (r.window == _windowName &&
                    r.attr == _attributeName)
                {
                    replace = r;
                    break;
                }
            }

            if (replace != null)
            {
                removeReplaceAttribute(replace);
            }
        }

        /// <summary>
        /// Each replacement is looked up by path first, then by breadth-first name search, and
        /// skipped if neither finds a node. The old attribute is removed and the new one appended,
        /// so it ends up last. Entries later in replaceAttributes win for the same window and
        /// attribute.
        /// </summary>
        public override cuiWindowDataType getDereferenceDataType()
        {
            cuiWindowDataType ret = base.getDereferenceDataType();
            foreach (cuiAttribute_Replacement kvp in replaceAttributes)
            {
                cuiWindowDataType wdt = cuiWindowDataType.getWdtByPath(kvp.window, ret);
                if (wdt == null)
                {
                    wdt = cuiWindowDataType.getNearestWDT(kvp.window, ret);
                }

                if (wdt != null)
                {
                    wdt.removeAttribute(kvp.attr);

                    wdt.addAttribute(kvp.attr, kvp.Value);
                }
            }

            return ret;
        }

        protected cuiWindowDataType sourceWDT;

        public string replacementName = string.Empty;
        public string prefix = string.Empty;
        public string sourcePath = string.Empty;

        public List<cuiAttribute_Replacement> replaceAttributes = new List<cuiAttribute_Replacement>();
    }

    public class cuiAttributePair
    {
        public cuiAttributePair(string _attributeName, string _value)
        {
            this.attr = _attributeName;
            this.value = _value;
        }

        public string Key
        {
            get { return attr; }
        }

        public string Value
        {
            get { return value; }
        }

        public string attr;
        public string value;
    }

    public class cuiAttribute_Replacement : cuiAttributePair
    {
        public cuiAttribute_Replacement(string _windowName, string _attributeName, string _value)
            : base(_attributeName, _value)
        {
            this.window = _windowName;
        }

        public string window;
    }

    /// <summary>
    /// Styler Data Type
    /// </summary>
    public class cuiStylerDataType
    {
        public string type;
        public string name;
        public List<cuiAttributePair> attributes = new List<cuiAttributePair>();

        public cuiStylerDataType()
        {
        }

        /// <summary>
        /// Lists the type, then the name and attributes one tab deeper, all under the given indent.
        /// </summary>
        public string ToString(int indent = 0)
        {
            string ret = string.Empty;
            string space = new string(' ', indent);
            ret += space + type + "\n";
            ret += space + "\tName: " + name + "\n";
            foreach (cuiAttributePair kvp in attributes)
            {
                ret += space + "\t" + kvp.Key + ": " + kvp.Value + "\n";
            }

            return ret;
        }

    }

}
