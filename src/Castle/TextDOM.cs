/*
 * Parses rich-text markup made of b, i, u, sup, sub, color and a tags into a tree of TextNode
 * runs. Each node inherits its parent's style flags, color and anchor. The constructor then
 * flattens the leaf nodes in document order, so that a character index can be mapped to the styled
 * run that holds it. Input that is not well-formed XML becomes one unstyled node holding the whole
 * string.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Castle
{
	public class TextDOM
	{
		public class TextNode
		{
			public bool underline = false;
			public bool bold = false;
			public bool italic = false;
			public bool subscript = false;
			public bool superscript = false;
			public string horz = string.Empty;
			public string vert = string.Empty;
			
			public string text = string.Empty;
			public string anchor = string.Empty;
			public string color = string.Empty;
			public TextNode parent = null;
			public List<TextNode> children = new List<TextNode> ();
			/// <summary>
			/// Memoized result of ToString, filled on its first call and not refreshed if text or
			/// children change later; an empty result is rebuilt on every call.
			/// </summary>
			string cached = string.Empty;
			
			public TextNode ()
			{
			}
			/// <summary>
			/// Seeds color and alignment from the font when one is given; otherwise they stay
			/// empty.
			/// </summary>
			public TextNode (dtFontInterface defaultFont)
			{
				if(defaultFont != null)
				{
					color = defaultFont.getFontColor();
					horz = defaultFont.getHorAlign();
					vert = defaultFont.getVertAlign();
				}
			}
			/// <summary>
			/// Deep copy: each child is copied recursively and reparented to the new node, while
			/// the copy's own parent stays null and its cache starts empty.
			/// </summary>
			public TextNode (TextNode copy)
			{
				horz = copy.horz;
				vert = copy.vert;
				bold = copy.bold;
				italic = copy.italic;
				anchor = copy.anchor;
				color = copy.color;
				underline = copy.underline;
				text = copy.text;
				subscript = copy.subscript;
				superscript = copy.superscript;
				foreach (TextNode childnode in copy.children)
				{
					TextNode newChild = new TextNode(childnode);
					newChild.parent = this;
					children.Add (newChild);
				}
			}
			/// <summary>
			/// Returns this node's text followed by all descendant text in tree order.
			/// </summary>
			public string ToString()
			{
				if(cached == string.Empty)
				{
					cached = text;
					foreach(TextNode childnode in children)
					{
						 cached += childnode.ToString();
					}
				}
				
				return cached;
			}
			// for debugging
			public string DebugString()
			{
				return DebugString (0);
			}
			/// <summary>
			/// Indents one space per depth level and lists the active styles after the text, one
			/// line per node.
			/// </summary>
			string DebugString(int depth)
			{
				string tstr = string.Empty;
				string sstr = new string (' ', depth);
				tstr = sstr + text + "\t\t";
				if (underline)
				{
					tstr += " underline";
				}
				if (bold)
				{
					tstr += " bold";
				}
				if (italic)
				{
					tstr += " italic";
				}
				
				if (subscript)
				{
					tstr += " subscript";
				}
				if (superscript)
				{
					tstr += " superscript";
				}
				if (anchor != null)
				{
					tstr += " " + anchor;
				}
				if (color != null)
				{
					tstr += " " + color;
				}
				
				foreach (TextNode childnode in children)
				{
					tstr += "\n" + childnode.DebugString(depth+1);
				}
				return tstr;
			}
		}
		
		protected string domValue = string.Empty;
		protected TextNode topNode = new TextNode();
		
		protected LinkedList<TextNode> orderedList= new LinkedList<TextNode>();
		public TextDOM ()
		{
		}
		
		public TextDOM (string val, dtFontInterface font = null)
		{
			XmlDocument doc = new XmlDocument ();
			// With no resolver, the parser fetches no external DTDs or entities.
			doc.XmlResolver = null;
			doc.PreserveWhitespace = true;
			try
			{
				// The wrapper makes mixed input one document; for example, "a<b>c</b>" becomes a
				// root holding a text node and a b element.
				doc.LoadXml("<root>"+val+"</root>");
				topNode = parseTextNode (doc.DocumentElement,font);
			}
			catch(Exception e)
			{
				// Any parse failure, such as an unclosed "<b>", lands here; the raw string becomes
				// a single leaf with no font color or alignment.
				topNode = new TextNode();
				topNode.text = val;
			}
			
			domValue = val;
			
			createOrderedList (topNode, ref orderedList);
			
			//  for debugging
			string str = string.Empty;
			foreach(TextNode node in orderedList)
			{
				str += node.text;
			}
		}
		
		/// <summary>
		/// Builds one TextNode per XML node, recursing so that every descendant starts from its
		/// parent's inherited styles.
		/// </summary>
		protected TextNode parseTextNode (XmlNode node, dtFontInterface defaultFont, TextNode parent= null) //TextNode parent passes state down to children nodes
		{
			TextNode tNode = new TextNode(defaultFont);
			if (parent != null) //Children nodes get the properties of the parents.
			{
				tNode.parent = parent;
				if (parent.bold)
				{
					tNode.bold = true;
				}
				if (parent.italic)
				{
					tNode.italic = true;
				}
				if (parent.underline)
				{
					tNode.underline = true;
				}
				if (parent.subscript)
				{
					tNode.subscript = true;
				}
				if (parent.superscript)
				{
					tNode.superscript = true;
				}
				if (parent.color != string.Empty)
				{
					tNode.color = parent.color;
				}
				if (parent.anchor != string.Empty)
				{
					tNode.anchor = parent.anchor;
				}
			}
			
			// Each tag adds at most one style on top of the inherited ones; color and anchor take
			// the first attribute's value, whatever its name.
			if (node.Name == "b")
			{
				tNode.bold = true;
			}
			else if (node.Name == "i")
			{
				tNode.italic = true;
			}
			else if (node.Name == "u")
			{
				tNode.underline = true;
			}
			else if (node.Name == "sup")
			{
				tNode.superscript = true;
			}
			else if (node.Name == "sub")
			{
				tNode.subscript = true;
			}
			else if (node.Name.StartsWith ("color"))
			{
				if (node.Attributes.Count > 0)
				{
					tNode.color = node.Attributes[0].Value;
				}
			}
			else if (node.Name.StartsWith ("a"))
			{
				if (node.Attributes.Count > 0)
				{
					tNode.anchor =  node.Attributes[0].Value;
				}
			}
			else if (node.ChildNodes.Count == 0)
			{
				tNode.text = node.InnerText;
			}
			// Passing tNode as parent cascades styles; <b><i>x</i></b> yields an "x" leaf that is
			// both bold and italic.
			foreach(XmlNode childNode in node.ChildNodes)
			{
				tNode.children.Add (parseTextNode(childNode,defaultFont,tNode));
			}
			return tNode;
		}
		
		/// <summary>
		/// Only leaves are added, so the list holds just the runs that carry text.
		/// </summary>
		protected void createOrderedList(TextNode node, ref LinkedList<TextNode> list) //Collects the leaf nodes in document order.
		{
			if(node.children.Count == 0)
			{
				list.AddLast(node);
			}
			else
			{
				foreach(TextNode childnode in node.children)
				{
					createOrderedList(childnode, ref list);
				}
			}
		}
		
		/// <summary>
		/// Walks the leaves and adds up their text lengths. With leaves "ab" and "cde", index 3
		/// falls in the second run's range 2 to 4. Returns null for negative indexes or any index
		/// at or past the total length.
		/// </summary>
		public TextNode getNodeAtIndex (int index)
		{
			int currentIndex = 0;
			foreach (TextNode node in orderedList)
			{
				if (currentIndex <= index && index < currentIndex+node.text.Length)
				{
					return node;
				}
				currentIndex += node.text.Length;
			}
			return null;
		}
		
		public string DomValue
		{
			get
			{
				return domValue;
			}
		}
		public TextNode TopNode
		{
			get
			{
				return topNode;
			}
		}
		public List<TextNode> OrderedList
		{
			get
			{
				// A fresh list each call, so callers cannot reorder the internal one; the nodes
				// themselves are shared.
				return new List<TextNode>(orderedList);
			}
		}
		
	}
}
