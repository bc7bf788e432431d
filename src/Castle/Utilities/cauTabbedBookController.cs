/*
 * Describes a book split into tabs, each holding its own order sequence of pages as in the
 * single-sequence book. Almost every operation comes in two overloads, one taking the tab name and
 * one taking its index, and getTabPosition turns a name into that index. Tabs live in an ordered
 * list managed by addTab, removeTab and getTabs, and adding a page to a tab that is not yet listed
 * creates the tab. Page counts are kept per tab, and getTotalPageCount covers all tabs together.
 */
using System.Collections.Generic;
using UnityEngine;

using Castle;

namespace Castle.Utilities {
    /// <summary>
    /// A Tabbed book controller is a two-dimensional array of pages. The page at each index is what gets (non-linearly) rendered when requesting a page at the appropriate order key. The order key is a mapping from a page,
    /// to its rendered placement in the readout book.
    /// </summary>
    public interface cauTabbedBookController : cauController, cauGroupController, cURLAddressable {
        /// <summary>
        /// Adds a page to the order sequence at a particular index, increasing the order of subsequent pages by 1. 
        /// </summary>
        /// <param name="tab">The tab name the page should belong to. This function doesn't care if the tab already exists, it'll be added exits</param>
        /// <param name="pageNumber">the new order of the page</param>
        /// <param name="controller">the controller of the page to be set, must be a member of children of cauBookController</param>
        void addPageToOrder(string tab, int pageNumber, cauPageController controller);
        /// <summary>
        /// Like above, but takes an index instead of a string. This function doesn't care if the tab already exists, it'll be added.
        /// </summary>
        void addPageToOrder(int tab, int pageNumber, cauPageController controller);


        /// <summary>
        /// Overwrites a page in the order sequence at a particular index
        /// </summary>
        /// <param name="tab">The tab name the page resides in.</param>
        /// <param name="pageNumber">the position in the order sequence to set the page</param>
        /// <param name="controller">the controller of the page to be set, must be a member of children of cauBookController</param>
        void setPageOrder(string tab, int pageNumber, cauPageController controller);

        /// <summary>
        /// Overwrites a page in the order sequence at a particular index
        /// </summary>
        /// <param name="tab">Get tab based on its index in the appropriate structure</param>
        /// <param name="pageNumber">the position in the order sequence to set the page</param>
        /// <param name="controller">the controller of the page to be set, must be a member of children of cauBookController</param>
        void setPageOrder(int tab, int pageNumber, cauPageController controller);

        /// <summary>
        /// Removes a page from the order sequence and reduces the index by 1 for subsequent pages. Removes page from the bookController as a child.
        /// </summary>
        /// <param name="controller">the controller to remove, must be a member of children of cauBookController</param>
        void removePageFromOrder(int tab, cauPageController controller);
        /// <summary>
        /// Same as the index overload above but selects the tab by name: the page leaves that tab's
        /// order sequence, later pages move down by one, and it stops being a child of the book.
        /// For example, removing the page at order 1 from a tab holding orders 0 to 3 leaves that
        /// tab with orders 0 to 2.
        /// </summary>
        void removePageFromOrder(string tab, cauPageController controller);

        /// <summary>
        /// Get a page from a specific position in the order sequence
        /// </summary>
        /// <param name="pageNumber">the position in the order sequence of the page,
        /// note the order sequence might not be at the position of the nth page in the children</param>
        /// <returns>the page controller if exists, else null</returns>
        cauPageController  getPage(string tab, int pageNumber);

        /// <summary>
        /// Get a page from a specific position in the order sequence
        /// </summary>
        /// <param name="tab">Get tab based on its index in the appropriate structure</param>
        /// <param name="pageNumber">the position in the order sequence of the page,
        /// note the order sequence might not be at the position of the nth page in the children</param>
        /// <returns>the page controller if exists, else null</returns>
        cauPageController getPage(int tab, int pageNumber);
        /// <summary>
        /// Gets a page basted on the nth position in the children structure, not the position in the order sequence.
        /// In other words, the position of the nth page is different from page at an index in the order structure
        /// </summary>
        cauPageController getNthPage( string tab, int pageNumber  );

        /// <summary>
        /// Gets a page basted on the nth position in the children structure, not the position in the order sequence.
        /// In other words, the position of the nth page is different from page at an index in the order structure
        /// </summary>
        cauPageController getNthPage(int tab, int pageNumber);
        /// <summary>
        /// Get the page count of a given tab
        /// </summary>
        /// <param name="tab">the tab name</param>
        /// <returns>the count of pages in the given tab</returns>
        int getPageCount(string tab);
        /// <summary>
        /// Get the page count of a given tab
        /// </summary>
        /// <param name="tab">the tab index</param>
        /// <returns>the count of pages in the given tab</returns>
        int getPageCount(int tab);
        /// <summary>
        /// Gets the total pages in all tabs
        /// </summary>
        int getTotalPageCount();

        /// <summary>
        /// Adds a tab name to the list at the given position, pushing the rest right
        /// This also sorts the tabs
        /// </summary>
        void addTab(string tabName, int position);
        /// Removes the tab name from the list
        void removeTab(string tabName);
        /// <summary>
        /// Gets a list of tabs in order
        /// </summary>
        List<string> getTabs(); 
        /// <summary>
        /// Get the position of a given tab
        /// </summary>
        int getTabPosition(string tabName);
    }
}
