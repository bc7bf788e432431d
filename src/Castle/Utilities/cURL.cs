/*
 * Holds a colon-separated address as an ordered list of name elements and resolves it against a
 * tree of cURLAddressable nodes. An address is built by splitting a string on ':', by walking a
 * node's Parent chain up to the root, or by copying another address, and it can then be edited at
 * either end. getAddressable consumes the address one element at a time, stepping down into
 * children by name, with "." staying put and ".." moving to the parent. The generic overloads
 * choose a starting root by the requested type, or look text and fonts up by the full address
 * string.
 */
using System;
using System.Collections.Generic;

namespace Castle.Utilities
{
	public class cURL
	{
		public const string DELIM = ":";
		public const string RELATIVE_UP = "..";
		public const string RELATIVE_HERE = ".";
		/// <summary>
		/// Split delimiter for validate, derived from DELIM.
		/// </summary>
		private char[] DELIM_LIST = DELIM.ToCharArray();
		/// <summary>
		/// Elements in root-first order; the first element is the outermost name.
		/// </summary>
		protected LinkedList<string> url = new LinkedList<string> ();

		public cURL (cURLAddressable reference)
		{
			if (reference == null) {
				return;
			}
			// Walks toward the root and prepends each name, so a page "P" whose parent is "B" ends
			// up as B then P.
			for (; reference != null; reference = reference.Parent) {
				this.prepend (reference.getURLElement ());
			}
		}
		public cURL (string address)
		{
			url = validate (address);
		}
		public cURL (cURL copy)
		{
			// Copies the element list so later edits to either address do not affect the other.
			url = new LinkedList<string> (copy.url);
		}
		public cURL()
		{

		}

		public string URL {
			get {
				return ToString();
			}
		}
		public string FirstElement {
			get {
				// Requires at least one element; the list's First node is null when empty.
				return url.First.Value;
			}
		}
		public string LastElement {
			get {
				return url.Last.Value;
			}
		}
		public int ElementCount {
			get {
				return url.Count;
			}
		}

		public cURL prepend (string name)
		{
			url.AddFirst (name);
			return this;
		}
		public cURL append (string name)
		{
			url.AddLast (name);
			return this;
		}
		public cURL join (cURL rightSide)
		{
			foreach (string element in rightSide.url) {
				url.AddLast (element);
			}
			return this;
		}

		public void popFirst() 
		{
			// Throws if there are no elements, as LinkedList.RemoveFirst does on an empty list.
			url.RemoveFirst();
		}
		public void popLast()
		{
			url.RemoveLast();
		}

		public cURL popFirstNew() 
		{
			// Works on a copy so that the recursive lookups in getAddressable never shorten the
			// caller's address.
			cURL newone = new cURL(this);
			newone.popFirst();
			return newone;
		}
		
		/// <summary>
		/// Declared with new, so it is used only when called through a cURL-typed reference.
		/// </summary>
		public new string ToString ()
		{
			string url = string.Empty;
			foreach (string addressComponent in this.url) {
				// A delimiter is added only once text has built up, so elements "a","b" give "a:b"
				// and any leading empty elements add nothing.
				if (url != string.Empty) {
					url += DELIM;
				}
				url += addressComponent;
			}
			return url;
		}

		public List<string> ToList ()
		{
			return new List<string> (url);
		}

		public static cURLAddressable getAddressable (cURL url, cURLAddressable startAt)
		{
			// An empty address resolves to the starting node itself.
			if (url.ElementCount == 0) {
				return startAt;
			}
			// A single element that names startAt itself resolves to startAt; with more elements
			// the lookup goes on among its children instead.
			if (startAt.getURLElement() == url.FirstElement && url.ElementCount == 1) {
				return startAt;
			}
			else if(RELATIVE_HERE == url.FirstElement) {
				return getAddressable (url.popFirstNew (), startAt);
			}
			else if(RELATIVE_UP == url.FirstElement) {
				if(startAt.Parent != null) {
					return getAddressable(url.popFirstNew(), startAt.Parent);
				} else if(startAt.Parent == null) {
					// Throws when ".." would step above a root node.
					throw new Exception (string.Format("This [{0}] cURLAddressable has no parent URL search failed at [{1}]", startAt.getURLElement(), url.ToString()));
				}
			} else {
				// Example: "a:b" from a root finds child "a", recurses with "b" from "a" and
				// returns the child named "b". The first child with a matching name wins, and null
				// comes back when none matches.
				foreach (cURLAddressable addressable in startAt.getChildren()) {
					if(addressable.getURLElement() == url.FirstElement) {
						if (url.ElementCount > 1) {
							return getAddressable(url.popFirstNew(), addressable);
						} else {
							return addressable;
						}
					}
				}
			}
			return null;
		}
		
		public static T getAddressableAs<T> (cURL url, cURLAddressable startAt) where T : cURLAddressable
		{
			cURLAddressable addressable = getAddressable(url, startAt);
			// Returns default (null) both when nothing is found and when the found node is not a
			// T.
			if (addressable != null && addressable is T) {
				return (T) addressable;
			} else {
				return default(T);
			}
		}
		
		public static T getAddressableAs<T> (cURL url) where T : cURLAddressable
		{
			// Picks the lookup root from T: controllers start at the controller manager and
			// windows at the top window. Text and fonts skip the tree and are fetched by the whole
			// address string.
			if(typeof(cauController).IsAssignableFrom(typeof(T))) {
				return getAddressableAs<T>(url, cauControllerManager.get());
			} else if(typeof(cuiWindow).IsAssignableFrom(typeof(T))) {
				return getAddressableAs<T>(url, cuiWindowManager_Unity.get().getTopWindow());
			} else if(typeof(dtText).IsAssignableFrom(typeof(T))) {
				return (T)(object)dtManager.getDTManager().getText(url.ToString());
			} else if(typeof(dtFont).IsAssignableFrom(typeof(T))) {
				return (T)(object)dtManager.getDTManager().getFont(url.ToString());
			}
			return default(T);
		}
		
		protected LinkedList<string> validate (string address)
		{
			// An empty address yields one empty element, and "a::b" yields "a", "" and "b".
			string[] splitComponents = address.Split(DELIM_LIST);
			cURL url = new cURL ();
			foreach (string component in splitComponents) {
				url.append (component);
			}
			return url.url;
		}
	}
}
