/*
 * Describes a book of pages kept in two separate sequences: the children of the book, and an order
 * sequence that decides where each page is shown. Inserting into or removing from the order
 * sequence shifts the indices of later pages by one, and adding or removing a page also makes it a
 * child of the book or removes it as one. getPage and getOrderByPage work on the order sequence,
 * while getNthPage and getNthByPage work on the children, so the same page can answer to two
 * different numbers.
 */
using UnityEngine;
using Castle;

namespace Castle.Utilities {
    /// <summary>
    /// A book controller is a one-dimensional linear series of pages. The page at each index is what gets (non-linearly) rendered when requesting a page at the appropriate order key. The order key is a mapping from a page,
    /// to its rendered placement in the readout book.
    /// </summary>
    public interface cauBookController : cauController, cauGroupController, cURLAddressable {
        /// <summary>
        /// Adds a page to the order sequence at a particular index, increasing the order of subsequent pages by 1. Sets the page to the bookController as a child.
        /// </summary>
        /// <param name="pageNumber">the new order of the page</param>
        /// <param name="controller">the controller of the page to be set, must be a member of children of cauBookController</param>
        void addPageToOrder( int pageNumber, cauPageController controller );

        /// <summary>
        /// Appends at the end of the order sequence; with pages ordered 0 to 2, the new page takes
        /// order 3.
        /// </summary>
        void addPageLast( cauPageController controller );

        /// <summary>
        /// Overwrites a page in the order sequence at a particular index
        /// </summary>
        /// <param name="pageNumber">the position in the order sequence to set the page</param>
        /// <param name="controller">the controller of the page to be set, must be a member of children of cauBookController</param>
        void setPageOrder( int pageNumber, cauPageController controller );
        /// <summary>
        /// Removes a page from the order sequence and reduces the index by 1 for subsequent pages. Removes page from the bookController as a child.
        /// </summary>
        /// <param name="controller">the controller to remove, must be a member of children of cauBookController</param>
        /// <returns>true if operation is successful</returns>
        bool removePageFromOrder( cauPageController controller );
        /// <summary>
        /// Get a page from a specific position in the order sequence
        /// </summary>
        /// <param name="pageNumber">the position in the order sequence of the page,
        /// note the order sequence might not be at the position of the nth page in the children</param>
        /// <returns>the page controller if exists, else null</returns>
        cauPageController getPage( int pageNumber  );
        /// <summary>
        /// Gets a page basted on the nth position in the children structure, not the position in the order sequence.
        /// In other words, the position of the nth page is different from page at an index in the order structure
        /// </summary>
        cauPageController getNthPage( int nthPage  );
        /// <summary>
        /// Inverse of getPage: returns the page's position in the order sequence.
        /// </summary>
        int getOrderByPage( cauPageController page);
        /// <summary>
        /// Inverse of getNthPage: returns the position among the children, which can differ from
        /// the order value.
        /// </summary>
        int getNthByPage(cauPageController page);
        /// <summary>
        /// Number of pages in the book.
        /// </summary>
        int getPageCount();
    }
}
