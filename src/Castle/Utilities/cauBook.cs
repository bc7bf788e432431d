/*
 * Navigates a tree of books, each holding ordered child books and pages, addressed by
 * colon-separated URLs such as outer:inner:page#a#b that are walked one term at a time. openURL
 * and closeBookByURL consume the first term and then either hand the rest to a child book, show a
 * page directly, or bubble up to parentBook when the term is not found locally. showBook and
 * showPage toggle window visibility and keep the current, previous and indexed positions. Nearly
 * every public entry calls startCreate first, so the virtual create runs once and only when first
 * needed. The current and previous page, the current book and the firstOpen flag are saved and
 * restored through SessionLogData.
 */
namespace Castle.Utilities
{
  using System; // use <Exception>
  using System.Reflection;
  using System.Collections.Generic;
  using static Defines;
  using Units; // use Vector2i
using CommonGenius.Collections;

  public class cauBook : cURLAddressable, SessionLog
  {
    protected const bool useDeferredCreation = true;

    public const char URL_DELIM = ':';
    /// <summary>
    /// startCreate sets this before calling create(), and the base create() sets it again. Creation
    /// therefore happens at most once, even if create() calls other methods that go through
    /// startCreate.
    /// </summary>
    private bool created;

    protected cauBook parentBook;
    protected dtManager dtMgr;
    protected cuiWindow topWindow;

    protected cuiWindow pagesTopWindow;
    protected bool bookOpen = false; //techincally open, but no initial pages shown!
    /// <summary>
    /// Starts true and is cleared by every gotoOpen. It round-trips through getSessionData and
    /// setSessionData, and no other shown code reads it.
    /// </summary>
    private bool firstOpen = true;

    /// <summary>
    /// The first page should always be displayed upon opening the menu.
    /// </summary>
    protected string firstPage = String.Empty;

    /// <summary>
    /// The last page to appear should be the menu that allows closing of the
    /// program.
    /// </summary>
    protected string lastPage = String.Empty;

    /// <summary>
    /// Stores the page to be returned to.
    /// </summary>
    protected string currentPage = String.Empty;
    /// <summary>
    /// showPage sets this to the page being left, but only when a different page is requested.
    /// </summary>
    protected string previousPage = String.Empty;

    /// <summary>
    /// Stores all of the page names in earliest insertion order.
    /// </summary>
    protected CommonGenius.Collections.OrderedDictionary<String, cauPage> pageDict = new CommonGenius.Collections.OrderedDictionary<String, cauPage> ();

    /// <summary>
    /// showPage keeps this in step with currentPage through IndexOfKey. OnFirstPage and OnLastPage
    /// compare this index, not the page name.
    /// </summary>
    protected int currentPageIndex;

    /// <summary>
    /// Stores the current book to be returned to.
    /// </summary>
    protected String currentBook = String.Empty;

    /// <summary>
    /// Stores all of the book names in earliest insertion order.
    /// </summary>
    protected CommonGenius.Collections.OrderedDictionary<String, cauBook> bookDict = new CommonGenius.Collections.OrderedDictionary<String, cauBook> ();

    /// <summary>
    /// Only showBook updates this, so it stays 0 until then and OnFirstBook reports true before any
    /// child book has been shown.
    /// </summary>
    protected int currentBookIndex;

    /// <summary>
    /// When true, showBook closes the current child book before switching, even when the requested
    /// book then has to be found through parentBook.
    /// </summary>
    private bool closeCurrentBookOnSwitch = true;


    /// <summary>
    /// Creates no windows, leaves dtMgr unset and does not register for session logging. The
    /// virtual instantiateDictionaryKeys runs here, before the derived constructor body, so an
    /// override cannot rely on fields that the derived constructor sets.
    /// </summary>
    protected cauBook()
    {
      instantiateDictionaryKeys ();
	}

    /// <summary>
    /// Top level book only. Assumes no parent.
    /// </summary>
    /// <param name="size"></param>
	public cauBook(Vector2i size)
	{
		// The root window has no parent and starts hidden, while pagesTopWindow under it starts
		// shown, so topWindow alone decides whether the book is visible.
		topWindow = cuiWindow.makeWindow (null);
        topWindow.Size = size;
		topWindow.Show = false;

		pagesTopWindow = cuiWindow.makeWindow(topWindow, "PagesTopWindow");
		pagesTopWindow.Size = size;
		pagesTopWindow.Show = true;

		//This assumes that the DTManager has been registered.
		dtMgr = dtManager.getDTManager();

        instantiateDictionaryKeys();
        registerSessionLog();
	}

        public cauBook(cauBook parentBook, cuiWindow parentWindow, dtManager dtMgr, Vector2i size)
    {
		this.parentBook = parentBook;
		// A nested book reuses the window it is given as its topWindow instead of making its own,
		// so gotoOpen and gotoClose toggle that shared window directly.
		this.topWindow = parentWindow;

		this.pagesTopWindow = cuiWindow.makeWindow(topWindow, "PagesTopWindow");
		this.pagesTopWindow.Size            = size;
		this.pagesTopWindow.Show            = true;

		//This assumes that the DTManager has been registered.
		this.dtMgr = dtManager.getDTManager();

		instantiateDictionaryKeys();
        registerSessionLog();

	}

    public cauBook(cauBook parentBook, cuiWindow parentWindow, dtManager dtMgr, Vector2i size, String bookName)
    {
		this.parentBook = parentBook;
		this.topWindow = parentWindow;

		this.pagesTopWindow = cuiWindow.makeWindow(topWindow, "PagesTopWindow");
		this.pagesTopWindow.Size            = size;
		this.pagesTopWindow.Show            = true;

		//This assumes that the DTManager has been registered.
		this.dtMgr = dtManager.getDTManager();

		instantiateDictionaryKeys();
        registerSessionLog();
	}
    #region URL system

    /// <summary>
    /// This is the format of the current URL: bookName0:bookName1:pageName
    /// </summary>
    public String getCurrentURL()
    {
      // Recurses only while this book and its current child are both open: with currentBook Shop
      // whose open child reports Items, the result is Shop:Items. If currentBook is set but that
      // child is closed, the result is an empty string, without falling back to currentPage.
      if(bookOpen && currentBook != String.Empty)
      {
        if(bookDict[currentBookIndex].bookOpen)
          return currentBook + URL_DELIM + bookDict[currentBookIndex].getCurrentURL();
      }
      else if(bookOpen && currentPage != String.Empty)
        return currentPage;
      return string.Empty;
    }

    public string getBookURL()
    {
      // Prefixes parent names up to the root, so a book named Shop inside Main returns Main:Shop.
      string url = getThisBookName();
      if(parentBook != null)
        url = parentBook.getBookURL()+URL_DELIM+url;
      return url;
    }

    public cuiWindow getTopWindow()
    {
		startCreate();
		return this.topWindow;
    }
    public dtManager getDtManager()
    {
		return dtMgr;
    }

    public static string getBookName()
    {
      return "cauBook";
    }

	public string getThisBookName()
	{
		Type type = this.GetType();
		// Static methods cannot be overridden, so reflection looks up getBookName on the runtime
		// type. FlattenHierarchy lets a subclass that declares none inherit this one and report
		// cauBook.
		MethodInfo mInfo = type.GetMethod("getBookName", BindingFlags.Public|BindingFlags.Static|BindingFlags.FlattenHierarchy);

		return (string)mInfo.Invoke(null, null);
	}

    /// <remarks>
    /// This is a virtual function that must be implemented in all sub classes, due to how the designers want cauBooks to be
    /// organized. So they must all be instatiated a certain way for there to no be null pointer exceptions.
    /// THIS MUST BE RUN!
    /// </remarks>
    protected virtual void instantiateDictionaryKeys () {}

    /// <summary>
    /// Inits some basic variables inside the constructor.
    /// </summary>
    protected virtual void create()
    {
      this.created = true;
    }

    public void close()
    {
        // gotoClose hides the windows first and bookOpen is cleared only afterwards, so an
        // override of gotoClose still sees the book as open.
        gotoClose();
        bookOpen = false;
        UnityEngine.Debug.Log(this.getSessionLogUID() + " cauBook.close ");
    }

    public void open()
    {
	startCreate();
        gotoOpen (String.Empty);
    }

    /// <summary>
    /// Open the last possible page, by force if need be!
    /// </summary>
    public void openLastPage()
    {
        startCreate();
            // An empty lastPage falls back to the last key of pageDict in insertion order.
            if (lastPage != String.Empty)
            {
                showPage (this.lastPage);
            }
            else
            {
                showPage (pageDict.KeyOfIndex (pageDict.Count - 1));
            }
            if(topWindow != null)topWindow.Show = true;
            bookOpen = true;
    }

    /// <summary>
    /// Derived classes MUST call the base class gotoClose() BEFORE new,
    /// custom behaviors are implemented.
    /// This must accessoraly set: topWindow.Show = false;
    /// </summary>
    protected virtual void gotoClose() {
      topWindow.Show = false;
      // Hides the current page window only when the name is a key with a page and a window, so an
      // unknown or empty currentPage is ignored.
      if(pageDict.ContainsKey(currentPage) &&
         pageDict[currentPage] != null &&
         pageDict[currentPage].getTopWindow() != null)
        pageDict[currentPage].getTopWindow().Show = false;
    }

    /// <summary>
    /// Derived classes MUST call the base class gotoOpen() BEFORE new,
    /// custom behaviors are implemented.
    /// This must accessoraly set: topWindow.Show = true;
    /// </summary>
    /// <remarks>
    /// This is to be overriden if a book does not want to display
    /// the last page on open.
    /// </remarks>
    protected virtual void gotoOpen (String pageName = "") {
      // With no name given, resumes currentPage, or firstPage if nothing has been shown yet. For
      // example, after showing Stats and closing, open() returns to Stats.
      if(pageName == string.Empty)
      {
        if(currentPage == string.Empty)
          showPage(this.firstPage);
        else
          showPage(currentPage);
      }
      else showPage(pageName);

      this.firstOpen = false;
      if(topWindow != null)topWindow.Show = true;
      bookOpen = true;
    }

    public virtual void showBook(String bookName, String page = "")
	{
	startCreate();
	UnityEngine.Debug.Log("Show book: "+bookName+" in book: "+ getBookName()+ " page: "+page);

		if (this.closeCurrentBookOnSwitch)
		{
			if (bookDict.ContainsKey(currentBook))
			{
				bookDict[currentBook].close();
			}
		}
		// Only direct children are searched here. An unknown name is passed to parentBook, which
		// searches its own children, so siblings and the children of ancestors are reachable; at
		// the root the miss is only logged.
		if (bookDict.ContainsKey(bookName))
		{
			currentBook = bookName;
			currentBookIndex = bookDict.IndexOfKey(bookName);
			// A page string goes to the child's gotoOpen, which passes it on to showPage. Without
			// one, the child's open resumes its own current or first page.
			if (page != String.Empty)
			{
				bookDict[bookName].gotoOpen(page);
			}
			else
			{
				bookDict[bookName].open();
			}
		}
		else if (parentBook != null)
		{
			parentBook.showBook(bookName, page);
		}
		else
		{
			UnityEngine.Debug.LogWarning("ParentBook dne");
		}
    }

    /// <summary>
    /// Show a page, but fallback to show the last page if a crazy pageName is requested.
    /// </summary>
	public virtual void showPage (String pageName)
	{
		//Accepts params
		startCreate();
		// Everything from the first '#' on is split off as parameters. Detail#3#red gives page
		// Detail and param #3#red, which is later stripped to 3#red and split into 3 and red. A
		// bare trailing # yields one empty parameter.
		int paramLoc = pageName.IndexOf("#");
		string param = string.Empty;
		if (paramLoc != -1)
		{
			param = pageName.Substring(paramLoc);
			pageName = pageName.Substring(0, paramLoc);
		}

		// Requesting the page that is already current only forwards any parameters; no window is
		// hidden or shown and previousPage is left unchanged.
		if (pageName == currentPage)
		{
			if (param != string.Empty)
			{
				char[] shaDeHashTheTag = {'#'};
				if (param[0] == '#')
				{
					param = param.Substring(1);
				}
				String[] pageParams = param.Split(shaDeHashTheTag);
				pageDict[pageName].setParams(pageParams);
			}

			currentPage = pageName;
			currentPageIndex = pageDict.IndexOfKey(pageName);
			return;
		}
		else
		{
			// The old page is hidden before the new one is looked up, so an unknown name still
			// leaves the previous page hidden.
			previousPage = currentPage;
			if(pageDict.ContainsKey(currentPage)) pageDict[currentPage].getTopWindow().Show = false;
		}

		// currentPage takes the requested name even when pageDict has no such key; in that case
		// only a warning follows.
		currentPage = pageName;
		currentPageIndex = pageDict.IndexOfKey(pageName);
		if(pageDict.ContainsKey(pageName))
		{
          pageDict[pageName].getTopWindow().Show = true;
			if (UnityEngine.Debug.isDebugBuild)
			{
				// In debug builds the page's own URL is written into the Debug.URL text.
				dtMgr.getText("Debug.URL").RawValue = pageDict[pageName].getPageURL();
			}

			if (param != string.Empty)
			{
				char[] shaDeHashTheTag = {'#'};
				if (param[0] == '#')
				{
					param = param.Substring(1);
				}
				String[] pageParams = param.Split(shaDeHashTheTag);
				UnityEngine.Debug.LogWarning(getSessionLogUID()+" cauBook showPage: "+pageName+" param: "+param);
				pageDict[pageName].setParams(pageParams);
			}
		}
		else
		{
			UnityEngine.Debug.LogWarning(getSessionLogUID()+" cauBook showPage: "+pageName+" cannot be found");
		}
    }

	public bool OnLastBook()
	{
		startCreate();
		if (currentBookIndex != bookDict.Count - 1)
		{
			return false;
		}
		return true;
	}

	public virtual void ShowNextBook()
	{
		startCreate();
		if (OnLastBook())
		{
			UnityEngine.Debug.Log("Can't show the next book, we are on the last book.");
		}
		else
		{
			// The next key comes from IndexOfKey(currentBook) rather than currentBookIndex, so it
			// follows the current name in bookDict order.
			showBook(bookDict.KeyOfIndex(bookDict.IndexOfKey(currentBook) + 1));
		}
	}

	public bool OnFirstBook()
	{
		if (currentBookIndex != 0)
		{
			return false;
		}
		return true;
	}

	public virtual void ShowPreviousBook(bool openLastPage = false)
	{
		startCreate();
		if (OnFirstBook())
		{
			UnityEngine.Debug.Log("Can't show the previous book, we are on the first book.");
		}
		else
		{
			showBook(bookDict.KeyOfIndex(bookDict.IndexOfKey(currentBook) - 1));
			if (openLastPage)
			{
				// showBook has already moved currentBook to the previous book, so this opens that
				// book's last page.
				bookDict[currentBook].openLastPage();
			}
		}
	}
    /// <summary>
    /// Returns null if this is first book
    /// </summary>
    public virtual cauBook getPreviousBook()
    {
        startCreate();
        if(OnFirstBook())
            return null;
		
		try
		{
			// Any lookup failure, such as there being no current book, becomes null just like the
			// first-book case.
			return bookDict[bookDict.KeyOfIndex(bookDict.IndexOfKey(currentBook) - 1)];
		}
		catch (Exception e)
		{
			return null;
		}
    }

    public bool OnLastPage()
    {
      if(currentPageIndex != pageDict.Count - 1)
        return false;
      return true;
    }

    public virtual void ShowNextPage()
    {
		startCreate();
      if(OnLastPage())
      {
        UnityEngine.Debug.Log("Can't show the next page, we are on the last page of the book.");
        return;
      }
      showPage(pageDict.KeyOfIndex(pageDict.IndexOfKey(currentPage) + 1));
    }

    public bool OnFirstPage()
    {
      if(currentPageIndex != 0)
        return false;
      return true;
    }

    public virtual void ShowPreviousPage()
    {
		startCreate();
      if(OnFirstPage() || currentPageIndex < 0)
      {
        UnityEngine.Debug.Log("Can't show the previous page, we are on the first page of the book.");
        return;
      }
      showPage(pageDict.KeyOfIndex(pageDict.IndexOfKey(currentPage) - 1));
    }
    #endregion URL system

    #region Basic ftp like commands

    /// <summary>
    /// Attempts to close a book by it's book path name.
    /// </summary>
    public virtual void closeBookByURL(String bookURL)
    {
		startCreate();
		if (bookURL == null)
		{
			return;
		}
		// Walks the path the same way openURL does. With Shop:Items from the root, Shop receives
		// Items; if Items is a page there, Shop closes itself, so naming a page closes the book
		// that holds it.
		String[] terms = bookURL.Split(URL_DELIM);
		
		String nextBook = string.Empty;
		if (terms.Length > 0)
		{
			nextBook = terms[0];
		}
		else
		{
			return;
		}
		if (this.hasBook(nextBook))
		{
			if (terms.Length > 1)
			{
				bookDict[nextBook].closeBookByURL(String.Join(URL_DELIM.ToString(), removeFirst(terms)));
			}
			else if (terms.Length == 1)
			{
				bookDict[nextBook].close();
			}
		}
		else if (hasPage(nextBook))
		{
			close();
		}
		else if (parentBook != null)
		{
			// An unknown first term is retried whole at the parent. Only at the root is the term
			// dropped and the rest tried here.
			parentBook.closeBookByURL(bookURL);
		}
		//Bubble up
		else if (terms.Length > 1)
		{
			//Closing the book directly below us now.
			closeBookByURL(String.Join(URL_DELIM.ToString(), removeFirst(terms)));
		}
    }

    public void openURL (String bookURL)
    {
      startCreate();
      UnityEngine.Debug.Log(getSessionLogUID()+" cauBook.openURL ["+bookURL+"]");
	  if (UnityEngine.Debug.isDebugBuild)
	  {
		dtMgr.getText("Debug.URL").RawValue = bookURL;
	  }

	  if (bookURL == null)
	  {
		return;
	  }

	  // Parameters are cut at the first '#' before splitting on ':'. Shop:Items#5 yields the terms
	  // Shop and Items plus the param #5, which is carried down and applied to the final page.
	  int paramLoc = bookURL.IndexOf("#");
	  string param = string.Empty;
	  if (paramLoc != -1)
	  {
		param = bookURL.Substring(paramLoc);
		bookURL = bookURL.Substring(0, paramLoc);
	  }
      String[] terms = bookURL.Split(URL_DELIM);
	  openURL(terms, param);
    }

    /// <summary>
    /// Attempts to open a book by it's book path name.
    /// </summary>
    public virtual void openURL (String[] terms, String param)
    {
      startCreate();

	  String nextBook = string.Empty;
      if(terms.Length > 0)
        nextBook = terms[0];
      else return;

      UnityEngine.Debug.Log(getSessionLogUID()+" cauBook.openURL goto ["+nextBook+"]");
      // .. climbs one level and continues with the remaining terms at the parent; at the root it
      // does nothing.
      if(nextBook == "..")
      {
        if(parentBook != null)
          parentBook.openURL(removeFirst(terms), param);
      }
      else if(hasBook(nextBook))
      {
        // This book opens itself first if its window is hidden, so a child is never shown inside a
        // closed parent.
        if(topWindow.Show == false)
          gotoOpen();
        // A page of the child is passed to showBook with the parameter as the page string for the
        // child; any other next term is walked from the child, once it is shown.
        if(terms.Length > 1 && !bookDict[nextBook].hasPage(terms[1]))
        {
          showBook(nextBook);
          bookDict[nextBook].openURL(removeFirst(terms), param);
        }
        else if(terms.Length > 1)
          showBook(nextBook, String.Join(URL_DELIM.ToString(), removeFirst(terms))+param);
        else showBook(nextBook);
      }
      else if(hasPage(nextBook))
      {
        showPage(nextBook+param);
      }
      else if(parentBook != null)
      {
        parentBook.openURL(terms, param);
      }
      //Bubble up
      else if(terms.Length > 1)
      {
        //Opening the book directly below us now.
        openURL(String.Join(URL_DELIM.ToString(), removeFirst(terms))+param);
      }
    }
    #endregion Basic ftp like commands

    public void ShowCurrentPage(Boolean show)
    {
		startCreate();
		if (pageDict.ContainsKey(currentPage))
		{
			pageDict[currentPage].Show = show;
		}
    }

    public cauBook getBook(String bookName)
    {
		startCreate();
		return bookDict[bookName];
    }

    /// <summary>
    /// Looks in the BookDict ONLY!
    /// </summary>
    protected virtual bool hasBook(String bookName)
    {
		startCreate();
		return bookDict.ContainsKey(bookName);
    }

    public virtual cauPage getPage(String pageName)
    {
		startCreate();
		cauPage page = null;
		//This bothered me, so program defensively.
		if (pageDict.TryGetValue(pageName, out page) == false)
		{
	        return null;
		}
		return page;
    }

     /// <summary>
     /// Looks in the PageDict ONLY!
     /// Used just to determine if a page has a key in a Book.
     /// </summary>
     protected virtual bool hasPage(String pageName)
     {
       return pageDict.ContainsKey(pageName);
     }

    static String[] removeFirst(String[] array)
    {
      // Callers reach this only with at least one term; an empty array would make the new array's
      // size negative.
      String[] newArray = new String[array.Length - 1];
      for(int i = 1; i < array.Length; i++)
        newArray[i-1] = array[i];
      return newArray;
    }

    public String getCurrentBook()
    {
		startCreate();
		return currentBook;

    }

    public float getCurrentBookAndPage()
    {
	UnityEngine.Debug.Log("CurrentBook: "+ this.getBookURL());
	string bookOnly = this.getBookURL().Substring(19);

	UnityEngine.Debug.Log("CurrentPage: "+ this.getCurrentPage());
	string pageOnly = this.getCurrentPage().Substring(4);

	float bookAndPage = 0.0f;
	// float.TryParse leaves 0 when the combined text does not parse, so 0 is returned in that
	// case.
	float.TryParse(bookOnly+"."+pageOnly, out bookAndPage);
	return bookAndPage;
    }

     public cauBook getCurrentBookObject()
     {
		startCreate();

		try
		{
			// Returns null instead of throwing when no child book exists at currentBookIndex.
			return bookDict[currentBookIndex];
		}
		catch (Exception e)
		{
			return null;
		}
    }

    public String getCurrentPage()
    {
		startCreate();
		return currentPage;
    }

	public cauPage getCurrentPageObject()
	{
		startCreate();
		return currentPageIndex >= 0 ? pageDict[currentPageIndex] : null;
	}

    public String getPreviousPage()
    {
		startCreate();
		return previousPage;
    }

    public int PageCount
    {
		get
		{
			return pageDict.Count;
		}
    }

    public ICollection<String> PageNames
    {
		get
		{
			startCreate();
			return pageDict.Keys;
		}
    }
    public cauBook ParentBook
    {
		get
		{
			return parentBook;
		}
    }
    public bool BookOpen
    {
		get
		{
			return bookOpen;
		}
    }

    public bool Created
    {
		get{return this.created;}
    }

    /// <summary>
    /// Ensures that actual creation is done exactly once.
    /// </summary>
    protected void startCreate()
    {
		if (!this.created)
		{
			UnityEngine.Debug.LogWarning(getSessionLogUID()+ " Create");
			this.created = true;
			create();
		}
    }

    public void registerSessionLog()
    {
        SessionLogManager.register(this);
    }

    public virtual String getSessionLogUID()
    {
      return getThisBookName();
    }

    
    public bool CloseCurrentBookOnSwitch
    {
		get
		{
			return closeCurrentBookOnSwitch;
		}
		set
		{
			closeCurrentBookOnSwitch = value;
		}
    }

    public virtual SessionLogData getSessionData()
    {
      SessionLogData data = new SessionLogData(this);
      // These keys must match the ones read back in setSessionData.
      data.data["currentPage"] = currentPage;
      data.data["previousPage"] = previousPage;
	  data.data["firstOpen"] = firstOpen.ToString();
      data.data["currentBook"]  = currentBook;
      return data;
    }

    public virtual void setSessionData(SessionLogData data)
    {
      // Only the names are restored. currentPageIndex, currentBookIndex and window visibility keep
      // their old values until the next showPage or showBook.
      previousPage = data.data["previousPage"];
      firstOpen = Boolean.Parse(data.data["firstOpen"]);
      currentBook = data.data["currentBook"];
      currentPage = data.data["currentPage"];
    }

  #region cURLAddressable implementation

  public cURLAddressable Parent
  {
    get
    {
      return parentBook;
    }
    set
    {
      // Only a different cauBook is accepted; any other cURLAddressable is ignored and raises no
      // event.
      if(value is cauBook && parentBook != value)
      {
        parentBook = (cauBook) value;
        if(OnParentEvent!=null)
          OnParentEvent(this);
      }
    }
  }

  public virtual List<cURLAddressable> getChildren ()
  {
    List <cURLAddressable> children = new List<cURLAddressable>();

    // Child books come first, then pages, each in insertion order.
    foreach(cauBook book in bookDict.Values)
          children.Add(book);
    foreach(cauPage page in pageDict.Values)
          children.Add(page);

    return children;
  }

  public cURL getURL()
  {
    return new cURL(this);
  }

  public string getURLElement()
  {
    return getThisBookName();
  }

  public event cURLAddressableEvent OnParentEvent;
  
	#endregion

  }
}
