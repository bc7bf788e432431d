/*
 * Keeps page controllers in a linked list sorted by an integer page number, alongside the group
 * membership inherited from cauGroupController_Base. setPageOrder is the single insertion path,
 * and both addPageToOrder and addPageLast route through it. It removes the controller's old entry,
 * inserts the controller at its sorted position, replaces any entry with the same number, and then
 * adds the controller to the group; addPageToOrder first moves the pages at or after that number up
 * by one, so none is replaced. Lookups are linear scans, either by page number (getPage,
 * which returns null on a miss) or by list position (getNthPage, getNthByPage). The position-based
 * and controller-based getters throw when nothing matches.
 */
namespace Castle.Utilities
{
	using System.Collections.Generic;

	/// <summary>
	/// The implementation for the cauBookController.
	/// Books are meant to be a group of cauPageControllers.
	/// </summary>
	public class cauBookController_Base : cauGroupController_Base, cauBookController
	{
		/// <summary>
		/// Sorted ascending by Key, the page number. Each number appears once, because setPageOrder
		/// replaces an entry with an equal number. Each controller also appears at most once,
		/// because its old entry is removed first.
		/// </summary>
		protected LinkedList<KeyValuePair<int, cauPageController>> book
			= new LinkedList<KeyValuePair<int, cauPageController>> ();
	
		public cauBookController_Base ()
		{
		}

		#region cauPageController addPageToOrder
		/// <summary>
		/// Adds a page to the book of pages. Used for organizing the book pages in the dictionary/order.
		/// </summary>
		/// 
		/// <param name="pageNumber">The numerical order of the page to be set. This does not need to be unique or continuous!</param>
		/// <param name="controller">The page controller that is also managed by this group controller.</param>)
		/// 
		/// <remarks>
		/// This function will call add(controller) should it not already exist in the object manager.
		/// </remarks>
		public void addPageToOrder(int pageNumber, cauPageController controller)
		{
			// The pages from pageNumber on move up by one, so the page there is kept after this one.
			removePageFromOrder(controller);
			for (LinkedListNode<KeyValuePair<int, cauPageController>> node = book.First; node != null; node = node.Next)
			{
				if (node.Value.Key >= pageNumber)
				{
					node.Value = makePair(node.Value.Key + 1, node.Value.Value);
				}
			}
			//Note that this will also remove it from this specific group before adding it.
			setPageOrder(pageNumber, controller);
		}

		/// <summary>
		/// Adds a page to the book of pages. Used for organizing the book pages in the dictionary/order.
		/// </summary>
		/// 
		/// <param name="controller">The page controller that is also managed by this group controller.</param>)
		/// 
		/// <remarks>
		/// This function will call add(controller) should it not already exist in the object manager and be added at the end of the order.
		/// </remarks>
		public void addPageLast(cauPageController controller)
		{
			if (book.Count > 0)
			{
				// Appends one past the highest number, so keys 0, 2 and 5 give 6. The number is
				// taken before setPageOrder removes the controller, so re-adding the page that is
				// already last moves it from 5 to 6. An empty book starts at 0.
				setPageOrder(book.Last.Value.Key + 1, controller);
			}
			else
			{
				setPageOrder(0, controller);
			}
		}

		/// <summary>
		/// Adds a page to the book of pages. Used for organizing the book pages in the dictionary/order.
		/// </summary>
		/// 
		/// <param name="pageNumber">The numerical order of the page to be set. This does not need to be unique or continuous!</param>
		/// <param name="controller">The page controller that is also managed by this group controller.</param>)
		/// 
		/// <remarks>
		/// Similar to addPageToOrder, except this assumes that this page controller already exists in this controller.
		/// </remarks>
		/// 
		public void setPageOrder(int pageNumber, cauPageController controller)
		{
			//Sweep up memory loss
			removePageFromOrder(controller);

			//Seek a node in the book list
			LinkedListNode<KeyValuePair<int, cauPageController>> addAtNode = null;
			//Book node that already exists with this same page number
			bool overwritePageNum = false;
			// Finds the first node whose number is greater than or equal to pageNumber. With keys
			// 0, 2 and 5: pageNumber 3 stops at 5 and inserts before it, pageNumber 2 stops at the
			// existing 2 and replaces it, and pageNumber 9 finds nothing and appends.
			for (LinkedListNode<KeyValuePair<int, cauPageController>> node = book.First; node != null; node = node.Next)
			{
				//Find a page that is greater than what we want to add
				if (node.Value.Key > pageNumber)
				{
					addAtNode = node;
					break;
				}
				//Find a page that has exactly what we want
				else if (node.Value.Key == pageNumber)
				{
					overwritePageNum = true;
					addAtNode = node;
					break;
				}

			}

			//No node for book order was found. So just add to end.
			if (addAtNode == null)
			{
				book.AddLast(makePair(pageNumber, controller));
			}
			//Found before page, but there already exists a page of this number.
			//Add to book before selected node and remove the original.
			else
			{
				book.AddBefore(addAtNode, makePair(pageNumber, controller));
				if (overwritePageNum)
				{
					// The replaced controller leaves the group membership as well as the order.
					book.Remove(addAtNode);
					base.remove(addAtNode.Value.Value);
				}
			}

			//Remember to add to this order group as well!
			add(controller);
		}

		/// <summary>
		/// Remove's a pages from the order this group interally tracks pages in.
		/// </summary>
		///
		/// <param name="controller">The controller to remove from the order list.</param> 
		/// <returns>
		/// true if found and removed.
		/// false if not found.
		/// </returns>
		public bool removePageFromOrder(cauPageController controller)
		{
			// Matches by reference and removes only the first match, which setPageOrder's removal
			// step makes the only one.
			LinkedListNode<KeyValuePair<int, cauPageController>> foundPage = null;
			for (LinkedListNode<KeyValuePair<int, cauPageController>> node = book.First; node != null; node = node.Next)
			{
				if (node.Value.Value == controller)
				{
					foundPage = node;
					break;
				}
			}
			if (foundPage != null)
			{
				book.Remove(foundPage);
			}
			return foundPage != null;
		}

		/// <summary>
		/// Override for remove(controller). Page controllers are removed from the order and the group, others from the group.
		/// </summary>
		public override void remove(cauController controller)
		{
			// Page controllers are taken out of the order and then out of the group. Every other
			// controller goes through the base group removal.
			if (controller is cauPageController)
			{
				removePageFromOrder(controller as cauPageController);
				base.remove(controller);
			}
			else
			{
				base.remove(controller);
			}
		}

		#endregion

		#region cauPageController page
		/// <summary>
		/// Gets the page with the numerical order number. This does not need to be unique or continuous!
		/// </summary>
		/// 
		/// <param name="pageNumber">The numerical order of the desired page controller.</param>
		/// 
		/// <returns>
		/// The page controller with the specified page number (or null if not found.) 
		/// </returns>
		public cauPageController getPage(int pageNumber)
		{
			// Returns the first entry with this number, or null when no entry has it.
			cauPageController found = null;
			//Seek a node in the book list
			foreach (KeyValuePair<int, cauPageController> pair in book)
			{
				if (pageNumber == pair.Key)
				{
					found = pair.Value;
					break;
				}
			}
			return found;
		}

		/// <summary>
		/// Gets the nth page contained by this book controller. Assumes order is determined by the actual ordering of the book controller.
		/// </summary>
		/// 
		/// <param name="nthPage">The desired page to retrieve by an index, similar to an array or list.</param>
		/// 
		/// <returns>
		/// The cauPageController that is at the same spot in the book.
		/// </returns>
		/// 
		/// <example>
		/// Tally up all population counts for all city maps in a book of maps:
		/// 
		/// <code>
		/// foreach (int page in this.getPageCount())
		/// {
		///		cauMapController map = this.nthPage[page]
		///		maps [page] value could be: map.getNamedVariable("cityPopulation");
		/// }
		/// </code>
		/// </example>
		public cauPageController getNthPage(int nthPage)
		{
			// Valid positions run from 0 to Count - 1 and count in sorted order, not by page
			// number. With keys 0, 2 and 5, position 1 returns the page numbered 2. Anything
			// outside that range throws, with the book size in the message.
			if (nthPage < book.Count && nthPage >= 0)
			{
				int i = 0;
				foreach (KeyValuePair<int, cauPageController> pair in book)
				{
					if (i == nthPage)
					{
						return pair.Value;
					}
					++i;
				}
				throw new System.Exception(string.Format("Exception: cauBookController does not have Nth [{0}] page.", nthPage));
			}
			else
			{
				throw new System.Exception(string.Format("Exception: cauBookController does not have Nth [{0}] page. Total Book Pages [{1}].", nthPage, book.Count));
			}
		}
		#endregion

		#region Getters

		/// <summary>
		/// Gets the order/number of the desired page cauPageController. </summary>
		/// 
		/// <param name="page">The desired page to retrieve the order number.</param>
		/// 
		/// <returns>
		/// The page order as an integer. This page order was provided to this book through the addPage call.
		/// </returns>
		public int getOrderByPage(cauPageController page)
		{
			//Suboptimal implementation. Doubly linked list.
			foreach (KeyValuePair<int, cauPageController> pair in book)
			{
				// Matches by reference. A controller not in the order throws instead of returning
				// a number, so a miss cannot be mistaken for a real page number.
				if (pair.Value == page)
				{
					return pair.Key;
				}
			}
			throw new System.Exception(string.Format("Exception: cauBookController does not have page [{0}].", page.Name));
		}

		/// <summary>
		/// Gets where this page lies in the order of the book's pages.
		/// </summary>
		/// 
		/// <param name="page">The page controller to get the order from.</param>
		/// 
		/// <returns>
		/// A whole number of the position in the order. This may or may not be relevant to page order. 
		/// </returns>
		public int getNthByPage(cauPageController page)
		{
			// Counts position in sorted order, the inverse of getNthPage: with keys 0, 2 and 5,
			// the page numbered 5 is at position 2.
			int i = 0;
			foreach (KeyValuePair<int, cauPageController> pair in book)
			{
				if (pair.Value == page)
				{
					return i;
				}
				++i;
			}
			throw new System.Exception(string.Format("Exception: cauBookController does not have page [{0}].", page.Name));
		}

		/// <summary>
		/// Gets the count of managed page controllers by this book controller.
		/// </summary>
		/// 
		/// <returns>
		/// The count (size) of the number of page controllers managed by this book controller.
		/// </returns>
		public int getPageCount()
		{
			// Counts only the entries in the order list, not the inherited group membership.
			return book.Count;
		}
		#endregion Getters

		/// <summary>
		/// This is really just a convenience function for simplifying code.
		/// </summary>
		/// 
		/// <param name="pageNum">Page number to set. Returned on Key value.</param>
		/// <param name="controller">The controller to respond to the page number.</param>
		/// 
		/// <returns>
		/// The dictionary key pair.
		/// </returns>
		/// 
		/// <example>
		/// LinkedList<KeyValuePair<int, cauPageController>> book
		/// book.AddLast(makePair(1, new cauPageController());
		/// </example>
		protected static KeyValuePair<int, cauPageController> makePair(int pageNum, cauPageController controller)
		{
			return new KeyValuePair<int, cauPageController>(pageNum, controller);
		}
	}

}
