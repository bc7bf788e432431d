using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security;
using System.Threading;

public class cuiWindowManager_Unity : MonoBehaviour, Castle.cuiWindowManager
{
	public bool DebugWindows = false;
	// used to indicate whether or not the virutal resolution should change
	// when new devices are used
	public bool AutoDPI = false;
	public bool EnableMultitouch = false;
	private bool started = false;

	public bool autoResizeViewportToWindowSize = true;
	private int updateThreadID = -1;
	private bool updateRequest = true;

	private int totalDepth = 0;
	protected DateTime last;
	protected float elapsedTime = 0;
	
	protected Castle.cuiWindow topWindow = null;
	protected bool windowOrderChanged = true;
	protected LinkedList<Castle.cuiWindow> orderList = new LinkedList<Castle.cuiWindow>();
	
	private Castle.cuiViewport viewport = null;
	private Castle.cuiInputCollector inputCollector = null;

	public cuiWindowManager_Unity()
	{
	}
	
	//-----------------------------------------------------------------------
	// static access
	//-----------------------------------------------------------------------
	protected static List<cuiWindowManager_Unity> instances = new List<cuiWindowManager_Unity>();

    /// <summary>
    /// Called when the top window changes.
    /// </summary>
    public event Castle.Defines.BasicWindowDelegate OnSetTopWindow;

    /// <summary>
    /// Called when the focused window changes.
    /// </summary>
    public event Castle.Defines.BasicWindowDelegate OnFocusWindow;
    
    /// <summary>
    /// Called to update the state of the UI every frame.
    /// </summary>
    public event Castle.Defines.OnWindowUpdate OnUpdate;

    /// <summary>
    /// Called for one frame to perform some initailization.
    /// </summary>
    private event Castle.Defines.OnWindowUpdate _onUpdateOnce;
    public event Castle.Defines.OnWindowUpdate OnUpdateOnce
    {
        add
        {
            if (_onUpdateOnce == null || Array.IndexOf(_onUpdateOnce.GetInvocationList(), value) < 0)
            {
                _onUpdateOnce += value;
            }
        }
        remove
        {
            _onUpdateOnce -= value;
        }
    }
    public event Castle.Defines.MouseEventDelegate OnMouseEvent;
    public event Castle.Defines.KeyEventDelegate OnKeyEvent;
    public event Castle.Defines.TouchGroupEventDelegate OnTouchEvent;

	public static cuiWindowManager_Unity get()
	{
		if(instances.Count > 0) {
			return instances[0];
		}
		return null;
	}

	public static List<cuiWindowManager_Unity> getAll()
	{
		return instances;
	}
	
	//-----------------------------------------------------------------------
	// basically this should translate the reversed z buffer stack to the
	// forward z buffer stack that unity uses for drawing items
	// NOTE: make sure that the unity scene being rendered has no z items
	//			currently at the depth between zero and windowDepth
	//-----------------------------------------------------------------------
    public virtual float CastleDepthIncrement { get { return 0; } }
    public virtual float CastleCameraDepth { get { return 0; } set { } }
    public virtual int CASTLE_LAYER { get { return 0; } }
	public virtual GameObject GuiHome { get { return gameObject; } }
	new public Camera camera { get { return GUICamera; } }
	public virtual Camera GUICamera
	{
		get
		{
			try
			{
				return base.camera;
			}
			catch (Exception)
			{
				return null;
			}
		}
	}

    public static void make()
    {
        GameObject wm = new GameObject("Castle.Instance");
        wm.AddComponent("cuiWindowManager_Unity");
    }
	
	public virtual Ray createRayCast(Castle.Units.Vector2i screenPt)
	{
		return camera.ScreenPointToRay(new Vector3(screenPt.x, screenPt.y, 0));
	}

	public bool AutoResizeViewportToWindowSize 
	{ 
		get { return autoResizeViewportToWindowSize; } 
		set { autoResizeViewportToWindowSize = value; }
	}

	public void Start ()
	{
		if (started) {
			Debug.Log("WindowManager already started");
			return;
		}
		started = true;
		_Start ();
	}

	///<summary>
	/// if you want to implement your own start, inherit and override
	/// SHOULD call this method somewhere in it.
	///</summary>
	protected virtual void _Start ()
	{
		instances.Add(this);

		Castle.SessionLogManager.get().CUIMgr = this;
		Castle.Defines.UseCastleImpl = Castle.Defines.CastleImplementation.UNITY_GUI;

		if(Viewport == null) {
			// create a default viewport
			Viewport = new Castle.cuiViewport_Unity();
			Viewport.WindowManager = this;
			if (AutoResizeViewportToWindowSize) {
				Viewport.Resolution = new Castle.Units.Vector2i (Screen.width, Screen.height);
				Viewport.ScreenSize = new Castle.Units.Vector2i (Screen.width, Screen.height);
			}
			Viewport.UseUnityDPI = AutoDPI;
			Viewport.update ();
		}

		if(InputCollector == null) {
			InputCollector = new Castle.cuiInputCollector_Unity();
		}
	}
	
	public virtual void setViewport(Castle.cuiViewport viewport)
	{
		this.viewport = viewport;
	}

	public Castle.cuiViewport getViewport()
	{
		return viewport;
	}
	
	public Castle.cuiViewport Viewport 
	{ 
		get { return viewport; } 
		set { viewport = value; }
	}
	
	public virtual void setTopWindow(Castle.cuiWindow window)
	{
		topWindow = window;
		if(window != null) {
			topWindow.WindowManager = this;
		}
        if (OnSetTopWindow != null)
        {
            OnSetTopWindow(window);
        }
		notifyWindowOrderChange ();
	}

	public Castle.cuiWindow getTopWindow()
	{
		return topWindow;
	}
	
	public virtual bool isTopWindow(Castle.cuiWindow window)
	{
		return window == topWindow;
	}
	
	public virtual void destroy()
	{
		destroyAllWindows();
		instances.Remove(this);
		cauGameObjectPool.DestroyThis(gameObject);
	}
	
	public virtual void destroyAllWindows()
	{
		setTopWindow(null);
	}

    public virtual void draw()
    {
        if (viewport != null)
        {
            // ensure this doesn't go out...
            viewport.preDraw();
        }
        else
        {
            Debug.LogError("cuiWindowManager.draw Error - No Viewport Assigned");
        }
        if (topWindow != null)
        {
            topWindow.draw();
        }
    }
	
	public void input()
	{
		Castle.cuiTouchGroupEvent touchEv = null;
		if (EnableMultitouch) {
			touchEv = InputCollector.getTouchEvents ();
		}
		Castle.cuiMouseEvent mouseEv = new Castle.cuiMouseEvent(InputCollector.getMouseEvents(), InputCollector.getMousePos(viewport));
		Castle.cuiKeyEvent keyEv = new Castle.cuiKeyEvent(InputCollector.getKeyEvents(), InputCollector.getRawKeyStroke());
		
		List<Castle.cuiInputEvent> inputEvents = new List<Castle.cuiInputEvent>();
		if (EnableMultitouch) {
			inputEvents.Add(touchEv);
		}
		inputEvents.Add(mouseEv);
		inputEvents.Add(keyEv);

		distributeInput(inputEvents);
	}

	public void distributeInput(List<Castle.cuiInputEvent> inputEvents)
	{
		// distribute the events to the windows
		LinkedListNode<Castle.cuiWindow> c = orderList.Last;
		while(c != null) {
			c.Value.handleInput(inputEvents);
			c = c.Previous;
		}

        // provide the events to anyone who is listening directly
        foreach (Castle.cuiInputEvent ev in inputEvents)
        {
            if (ev is Castle.cuiTouchGroupEvent && OnTouchEvent != null)
            {
                OnTouchEvent((Castle.cuiTouchGroupEvent)ev);
            }
            else if (ev is Castle.cuiMouseEvent && OnMouseEvent != null)
            {
                OnMouseEvent((Castle.cuiMouseEvent)ev);
            }
            else if (ev is Castle.cuiKeyEvent && OnKeyEvent != null)
            {
                OnKeyEvent((Castle.cuiKeyEvent)ev);
            }
        }
	}
	
	public virtual void Update()
	{
		updateThreadID = Thread.CurrentThread.ManagedThreadId;
		elapsedTime = Time.deltaTime;
		if (windowOrderChanged) {
			windowOrderChanged = false;
			calculateWindowOrder();
			updateCameraDistanceToWindowStack();
		}
		input();
		if (topWindow != null) {
			topWindow.update();
		}

        // tell anyone watching the update when appropriate
        if (OnUpdate != null)
        {
            OnUpdate();
        }

        // because it is an event we need to singal just once; taken off in one step, so that a
        // handler added meanwhile from another thread waits for the next frame instead of being lost
        Castle.Defines.OnWindowUpdate once = Interlocked.Exchange(ref _onUpdateOnce, null);
        if (once != null)
        {
            once();
        }
	}

	public void OnGUI()
	{
		draw();
	}

    /// <summary>
    /// Called if the object is destroyed.  Deletes any desired objects.
    /// </summary>
    public virtual void OnDestroy()
    {
        instances.Remove(this);
        if (topWindow != null)
        {
            topWindow.destroy();
        }
    }

	public bool InUpdateLoop
	{
		get { return System.Threading.Thread.CurrentThread.ManagedThreadId == updateThreadID; }
	}
	
	public int TotalWindowDepth
	{
		get { return totalDepth; }
	}
	
	protected virtual void calculateWindowOrder()
	{
		orderList.Clear ();
		if (topWindow != null) {
			topWindow.calculateHierarchyOrder(0, out totalDepth, orderList);
		}
	}

	protected virtual void updateCameraDistanceToWindowStack()
    {
    }
    
    public float getElapsedTime()
    {
        return elapsedTime;
    }

	public void setWindowFocus(Castle.cuiWindow focusedWindow)
	{
		if (topWindow != null) {
			topWindow.setFocusOnWindow(focusedWindow);
	        if (OnFocusWindow != null)
	        {
	            OnFocusWindow(focusedWindow);
	        }
		}
	}
	
	public void notifyWindowOrderChange()
	{
		windowOrderChanged = true;
	}
	
	public virtual void UpdateRequest()
	{
		updateRequest = true;
	}

	public Castle.cuiInputCollector InputCollector 
	{ 
		get { return inputCollector; } 
		set { inputCollector = value; }
	}
}
