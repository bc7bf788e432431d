/*
 * A group controller that keeps a book controller per tab, in a linked list of (position, book)
 * pairs sorted by ascending position. Each tab's book is also added to the group, so it becomes a
 * child of this controller. Most operations have a name overload that converts the tab name to its
 * position and forwards to the position overload, which finds the book and passes the call on.
 * Page order operations create missing tabs on demand, while lookups by an unknown name or
 * position throw.
 */
using System;
using System.Collections.Generic;

namespace Castle.Utilities
{
	public class cauTabbedBookController_Base : cauGroupController_Base, cauTabbedBookController
	{
		/// <summary>
		/// Kept sorted by key by addTab; a position appears at most once because an equal key
		/// replaces the existing node.
		/// </summary>
		protected LinkedList<KeyValuePair<int, cauBookController>> tabs = new LinkedList<KeyValuePair<int, cauBookController>> ();
		
		public cauTabbedBookController_Base () : base()
		{
		}
		
		public void addPageToOrder (string tab, int pageNumber, cauPageController controller)
		{
			if (!getTabs ().Contains (tab)) {
				// A new named tab goes after the last one: with positions 0 and 2 it gets 3, and
				// in an empty list it gets 0.
				addTab (tab, tabs.Count == 0 ? 0 : tabs.Last.Value.Key + 1);
			}
			addPageToOrder (getTabPosition (tab), pageNumber, controller);
		}
		public void addPageToOrder (int tab, int pageNumber, cauPageController controller)
		{
			bool listed = false;
			foreach (KeyValuePair<int, cauBookController> tablet in this.tabs) {
				// Scans the whole list; listed ends true if any tab has this position.
				listed |= tablet.Key == tab;
			}
			if (!listed) {
				// A tab created here is named after its position, e.g. position 5 gets the name
				// "5".
				addTab (tab.ToString (), tab);
			}
			getBook (tab).addPageToOrder (pageNumber, controller);
		}
		
		public void setPageOrder (string tab, int pageNumber, cauPageController controller)
		{
			setPageOrder (getTabPosition (tab), pageNumber, controller);
		}
		public void setPageOrder (int tab, int pageNumber, cauPageController controller)
		{
			cauBookController book = getBook (tab);
			if (book != null) {
				book.setPageOrder (pageNumber, controller);
			}
		}
		
		public void removePageFromOrder (string tab, cauPageController controller)
		{
			removePageFromOrder (getTabPosition (tab), controller);
		}
		public void removePageFromOrder (int tab, cauPageController controller)
		{
			cauBookController book = getBook (tab);
			if (book != null) {
				book.removePageFromOrder (controller);
			}
		}
		
		public cauPageController getPage (string tab, int pageNumber)
		{
			return getPage (getTabPosition (tab), pageNumber);
		}
		public cauPageController getPage (int tab, int pageNumber)
		{
			cauBookController book = getBook (tab);
			if (book != null) {
				return book.getPage (pageNumber);
			} else {
				return null;
			}
		}
		
		public cauPageController getNthPage (string tab, int pageNumber)
		{
			return getNthPage (getTabPosition (tab), pageNumber);
		}
		public cauPageController getNthPage (int tab, int pageNumber)
		{
			cauBookController book = getBook (tab);
			if (book != null) {
				return book.getNthPage (pageNumber);
			} else {
				return null;
			}
		}
		
		public int getPageCount (string tab)
		{
			return getPageCount (getTabPosition (tab));
		}
		public int getPageCount (int tab)
		{
			cauBookController book = getBook (tab);
			if (book != null) {
				return book.getPageCount ();
			} else {
				throw new Exception (string.Format ("Exception: cauTabbledBookController.getPageCount does not have [{0}] tab.", tab));
			}
		}
		public int getTotalPageCount ()
		{
			int total = 0;
			foreach (KeyValuePair<int, cauBookController> tablet in this.tabs) {
				// Sums the page count of every tab's book.
				total += tablet.Value.getPageCount ();
			}
			return total;
		}
		
		public void addTab (string tabName, int position)
		{
			LinkedListNode<KeyValuePair<int, cauBookController>> insertPointer = null;
			bool replace = false;
			for (LinkedListNode<KeyValuePair<int, cauBookController>> pointer = this.tabs.First; pointer != null; pointer = pointer.Next) {
				// Finds the first tab whose position is greater than or equal to the new one,
				// which keeps the list sorted. Example: positions 0,2,4 and a new 3 stop at 4 and
				// insert before it, while a new 2 replaces the tab at 2.
				if (pointer.Value.Key > position) {
					insertPointer = pointer;
					break;
				} else if (pointer.Value.Key == position) {
					replace = true;
					insertPointer = pointer;
					break;
				}
			}
			
			cauBookController controller = new cauBookController_Base ();
			controller.Name = tabName;
			if (insertPointer == null) {
				this.tabs.AddLast (makePair (position, controller));
			} else {
				// The new pair goes in before the matched node, which is then removed if it held
				// the same position.
				this.tabs.AddBefore (insertPointer, makePair (position, controller));
				if (replace) {
					tabs.Remove (insertPointer);
				}
			}
			
			// Joining the group makes this controller the book's Parent and raises
			// onAddController.
			add (controller);
		}

		public void removeTab (string tabName)
		{
			removeTab (getTabPosition (tabName));
		}

		public void removeTab (int position)
		{
			cauBookController book = getBook (position);
			// The pair is removed by value equality of position and book, which matches the node
			// getBook just found.
			tabs.Remove (makePair (position, book));
			remove (book);
		}

		public List<string> getTabs ()
		{
			List<string> tabList = new List<string> ();
			foreach (KeyValuePair<int, cauBookController> tablet in this.tabs) {
				tabList.Add (tablet.Value.Name);
			}
			return tabList;
		}
		
		public int getTabPosition (string tabName)
		{
			foreach (KeyValuePair<int, cauBookController> tablet in this.tabs) {
				// With duplicate names the first tab in position order wins.
				if (tablet.Value.Name == tabName) {
					return tablet.Key;
				}
			}
			throw new Exception (string.Format ("Exception: cauTabbledBookController.getTabPosition does not have [{0}] tab.", tabName));
		}

		protected cauBookController getBook (int position)
		{
			foreach (KeyValuePair<int, cauBookController> tablet in this.tabs) {
				if (tablet.Key == position) {
					return tablet.Value;
				}
			}
			throw new Exception (string.Format ("Exception: cauTabbledBookController.getBook does not have [{0}] tab.", position));
		}
		
		protected static KeyValuePair<int, cauBookController> makePair (int order, cauBookController controller)
		{
			return new KeyValuePair<int, cauBookController> (order, controller);
		}
	}
}
