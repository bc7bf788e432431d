/*
 * A screen page owned by a book, built on one top-level window named after the page. The page name
 * comes from a static getPageName found by reflection, so each subclass supplies it by declaring
 * its own static method. Content and child windows are created lazily, on the first Show set or
 * the first show event, through the loadContent and createWindows hooks. The window's show event
 * drives onFirstShow once and onPageShow on every change. The page is a leaf in the address tree,
 * its parent being the book, and it registers itself for session logging on construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Castle.Utilities
{
	public class cauPage : cURLAddressable, SessionLog
	{
		protected cauBook book;
		protected dtManager dtMgr;
		protected casSoundManager sMgr;
		protected cuiWindow topWindow;
		protected bool firstShow = true;
		bool created = false;

		public cauPage (cauBook book, cuiWindow parent, dtManager dtMgr)
		{
			this.book = book;
			this.dtMgr = dtMgr;
			Type type = this.GetType ();
			// FlattenHierarchy with a static lookup returns the most derived getPageName, so a
			// subclass's static method hides this class's placeholder.
			System.Reflection.MethodBase getPageNameMethod = type.GetMethod ("getPageName", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy);
			topWindow = cuiWindow.makeWindow (parent, (string)getPageNameMethod.Invoke (null, null));
			// The window starts hidden; nothing is created until it is first shown.
			topWindow.Show = false;
			topWindow.onWindowShowEvent += new Defines.OnWindowShow (privateOnPageShow);

			registerSessionLog ();
		}

		public event cURLAddressableEvent OnParentEvent;

		public cuiWindow getTopWindow ()
		{
			return topWindow;
		}

		public cuiWindow TopWindow {
			get {
				return topWindow;
			}
		}

		public Castle.Units.Vector2i Pos {
			get {
				return topWindow.Pos;
			}
			set {
				topWindow.Pos = value;
			}
		}
		public Castle.Units.Vector2i Size {
			get {
				return topWindow.Size;
			}
			set {
				topWindow.Size = value;
			}
		}

		public bool Show {
			get {
				return topWindow.Show;
			}
			set {
				// Content is created before the window becomes visible, so the show event finds
				// the page built.
				startCreate ();
				topWindow.Show = value;
			}
		}

		protected void startCreate ()
		{
			if (!created) {
				create ();
			}
		}

		public void create ()
		{
			// Set first so that a show event raised during loadContent or createWindows does not
			// start a second creation.
			created = true;
			sMgr = casSoundManager_Unity.getSoundManager ();
			loadContent ();
			createWindows ();
		}

		public static string getPageName ()
		{
			return "InsertYourPageName";
		}

		public string getThisPageName ()
		{
			Type type = this.GetType ();
			System.Reflection.MethodBase magicMethod = type.GetMethod ("getPageName", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy);
			return (string)magicMethod.Invoke (null, null);
		}

		protected virtual void loadContent ()
		{
			
		}

		protected virtual void createWindows ()
		{
			
		}

		protected virtual void onFirstShow ()
		{
			
		}

		public virtual void setParams (string[] paramList)
		{

		}

		private void privateOnPageShow (cuiWindow sender, bool show)
		{
			// The create check covers the window being shown directly rather than through Show.
			if (show && firstShow) {
				if(!created)
					create();
				firstShow = false;
				onFirstShow ();
			}

			if (show) {
				try {
					// When the book has no parent book, a warning is logged on both show and hide,
					// but only outside the editor; it does not stop onPageShow.
					if(book.ParentBook == null) {
						throw new Exception("no parent book to report time metric.");
					}
				} catch(Exception e) {
					if(!Application.isEditor) {
						Debug.LogWarning("Playtomic has not been initialized dude. " + e.ToString());
					}
				}
			} else {
				try {
					if(book.ParentBook == null) {
						throw new Exception("no parent book to report time metric.");
					}
				} catch(Exception e) {
					if(!Application.isEditor) {
						Debug.LogWarning("Playtomic has not been initialized dude. " + e.ToString());
					}
				}
			}

			onPageShow (sender, show);
		}

		protected virtual void onPageShow (cuiWindow sender, bool show)
		{
			
		}

		public virtual void openURL (string bookURL)
		{
			if (book != null) {
				book.openURL (bookURL);
			}
		}
		
		public virtual void closeParentBook ()
		{
			if (book != null) {
				book.close ();
			}
		}

		public virtual string getPageURL ()
		{
			string url = getThisPageName ();
			if (book != null) {
				// Example: a book URL "Main" and page name "Intro" give "Main:Intro"; without a
				// book the URL is just the page name.
				url = book.getBookURL () + ':' + url;
			}
			return url;
		}

		// Session logging

		public void registerSessionLog ()
		{
			SessionLogManager.register (this);
		}

		public virtual string getSessionLogUID ()
		{
			// The page name serves as the session log key, so two pages sharing a name share a
			// key.
			return this.getThisPageName ();
		}

		public virtual SessionLogData getSessionData ()
		{
			return new SessionLogData (this);
		}

		public virtual void setSessionData (SessionLogData data)
		{
			if (data.sessionLogUID == this.getSessionLogUID ()) {

			}
		}


		//cURLAddressable Stuff
		public cURLAddressable Parent {
			get {
				return book;
			}
			set {
				// The parent is always the owning book given at construction.
				throw new Exception ("cauPage.Parent cannot be set.");
			}
		}

		public List<cURLAddressable> getChildren ()
		{
			// Pages have no children, so address lookups end here.
			return new List<cURLAddressable> ();
		}

		public cURL getURL ()
		{
			return new cURL (this);
		}

		public string getURLElement ()
		{
			return getThisPageName ();
		}
	}
}
