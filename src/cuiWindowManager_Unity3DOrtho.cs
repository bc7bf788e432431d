/*
 * A window manager that draws its windows with its own orthographic camera, restricted to a Unity
 * layer of its own. At _Start it claims a layer and builds a pooled hierarchy of objects: a home
 * object, the camera and a GUITop object under which the top window's anchor is placed. Update
 * calls the top anchor's update, which walks the whole anchor tree, only when UpdateRequest has
 * been called since the last pass. Layers are handed out counting down from 31 and returned to a
 * static stack when a manager is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using Castle;
using Castle.Units;

public class cuiWindowManager_Unity3DOrtho : cuiWindowManager_Unity
{
    private float castleCameraDepth = 0;
    public float InitialCastleCameraDepth = 0;

    private GameObject guiHome = null;
    private GameObject guiTop = null;
    private GameObject guiCamera = null;
    protected Castle.cuiAnchoredWindow topAnchor = null;

    
    /// <summary>
    /// Initialised from the static counter; the real layer is assigned in _Start.
    /// </summary>
    protected int castle_layer = castle_layer_counter;
    
    /// <summary>
    /// Depth step between window orders; 5e-03 is 0.005 units per order step.
    /// </summary>
    public float CASTLE_DEPTH_INCREMENT = 5e-03f;
    public int InitCastleGameObjectPool = 100;
    private Vector3 upperLeft = new Vector3(0, 0, 0);

    private bool updateRequest_Ortho3D = true;

    /// <summary>
    /// The first getNewCastleLayer call decrements this to 31, the highest of Unity's 32 layers;
    /// later managers get 30, 29 and so on.
    /// </summary>
    private static int castle_layer_counter = 32;
    /// <summary>
    /// Layers of destroyed managers are reused first, e.g. after the layer-31 manager is destroyed,
    /// the next manager gets 31 again.
    /// </summary>
    private static Stack<int> castle_layers_freed = new Stack<int>();
    public static void make()
    {
        GameObject go = new GameObject("Castle.Instance");              

        // The manager component is added by type name to a new GameObject.
        go.AddComponent("cuiWindowManager_Unity3DOrtho");
    }
    public override float CastleCameraDepth
    {
        get
        {
            return castleCameraDepth;
        }
        set
        {
            castleCameraDepth = value;
            // The initial value is written too, so checkCameraDepth sees them equal and does not
            // undo this assignment.
            this.InitialCastleCameraDepth = value;
            this.guiCamera.camera.depth = value;
            
        }
    }

    /// <summary>
    /// Layer 31 gives 1 &lt;&lt; 31, the sign bit, which is still the correct single-layer mask.
    /// </summary>
    protected int CullingMask { get { return 1 << castle_layer; } }
    protected static int getNewCastleLayer() { if (castle_layers_freed.Count > 0) return castle_layers_freed.Pop(); castle_layer_counter--; return castle_layer_counter; }
    
    public override int CASTLE_LAYER{get { return castle_layer; }}    
    public override float CastleDepthIncrement { get { return CASTLE_DEPTH_INCREMENT; } }

    public override UnityEngine.GameObject GuiHome
    {
        get
        {
            // Calls Start when the home object has not been created yet.
            if (guiHome == null)
                Start();
            return guiHome;
        }
    }
    public override UnityEngine.Camera GUICamera
    {
        get
        {
            if (this.guiCamera == null) Start();
            return this.guiCamera.camera;
        }
    }
    public override UnityEngine.Ray createRayCast(Vector2i screenPt)
    {        
        // The ray starts at the given screen point, with z 0.
        return GUICamera.ScreenPointToRay(new Vector3(screenPt.x, screenPt.y, 0));
    }
    protected override void _Start()
    {
        cuiWindowManager_Unity.instances.Add(this);
        this.castle_layer = cuiWindowManager_Unity3DOrtho.getNewCastleLayer();
        // Pre-fills the object pool, 100 objects by default.
        cauGameObjectPool.Reserve(this.InitCastleGameObjectPool);
        if (this.InputCollector == null) this.InputCollector = new cuiInputCollector_Unity();


        //init gui objects
        this.guiHome = cauGameObjectPool.Withdraw("Castle.Home.Layer" + this.CASTLE_LAYER.ToString());
        this.guiHome.layer = this.CASTLE_LAYER;
        this.guiHome.transform.position = this.transform.position;
        this.guiHome.transform.parent = this.gameObject.transform;

        this.guiCamera = cauGameObjectPool.Withdraw("Castle.Camera");
        this.guiCamera.AddComponent(typeof(Camera));
        // An orthographicSize of 0.5 shows one world unit vertically, matching the -0.5..0.5 range
        // that the anchor's PointTo3D produces.
        this.guiCamera.camera.orthographic = true;
        this.guiCamera.camera.orthographicSize = 0.5f;
        this.guiCamera.camera.farClipPlane = 50;
        this.guiCamera.camera.nearClipPlane = 1;
        this.guiCamera.camera.rect = new Rect(0,0, 1, 1);
        // Only depth is cleared, so the picture drawn by earlier cameras stays under the GUI.
        this.guiCamera.camera.clearFlags = CameraClearFlags.Depth;
        this.guiCamera.camera.cullingMask = this.CullingMask;

        this.guiCamera.camera.depth = this.CastleCameraDepth;
        this.guiCamera.transform.parent = this.guiHome.transform;
        // Starting position only; updateCameraDistanceToWindowStack moves the camera according to
        // the window depth.
        this.guiCamera.transform.localPosition = new Vector3(0, 0, -50);
        this.guiCamera.layer = this.CASTLE_LAYER;

        this.guiTop = cauGameObjectPool.Withdraw("Castle.GUITop");
        this.guiTop.transform.parent = this.guiHome.transform;
        this.guiTop.transform.localEulerAngles = new Vector3(0,0,0);
        this.guiTop.transform.localPosition = Vector3.zero;
        this.guiTop.layer = this.CASTLE_LAYER;
        
        
        this.Viewport = new cuiViewport_Unity();


        // When enabled, resolution and screen size both start at the current screen size, so their
        // aspect ratios match.
        if (AutoResizeViewportToWindowSize)
        {
            this.Viewport.Resolution = new Vector2i(Screen.width, Screen.height);
            this.Viewport.ScreenSize = new Vector2i(Screen.width, Screen.height);
        }
        
        this.Viewport.UseUnityDPI = AutoDPI;
            
        this.Viewport.update();
        Defines.UseCastleImpl = Defines.CastleImplementation.UNITY3D;
    }

    override public void Update()
    {
        base.Update();
        this.checkCameraDepth();
        // updateRequest_Ortho3D starts true, so the first Update with a top anchor always runs a
        // pass; later passes need a new UpdateRequest.
        if (topAnchor != null && this.updateRequest_Ortho3D)
        {
            this.updateRequest_Ortho3D = false;
            this.topAnchor.Anchor.update();
        }

    }
    
	override public void draw()
	{
        base.draw();
        
	}
    public override void OnDestroy()
    {
        this.destroyAllWindows();
        cuiWindowManager_Unity.instances.Remove(this);
        // A layer is taken at start, with guiHome: a child, which already reads as destroyed here.
        if (!object.ReferenceEquals(this.guiHome, null))
            castle_layers_freed.Push(this.castle_layer);
        cauGameObjectPool.DestroyThis(this.guiCamera);
        cauGameObjectPool.DestroyThis(this.guiTop);
        cauGameObjectPool.DestroyThis(this.guiHome);                
    }

    public override void UpdateRequest()
    {
        base.UpdateRequest();
        this.updateRequest_Ortho3D = true;
    }
    protected void checkCameraDepth()
    {
        // Code outside this class can change the public InitialCastleCameraDepth field; on the
        // next Update, Update applies it to the camera through the property.
        if(this.InitialCastleCameraDepth!=this.CastleCameraDepth)
            CastleCameraDepth = this.InitialCastleCameraDepth;
    }
    protected override void updateCameraDistanceToWindowStack()
    {
        // The camera moves back by 5 units plus the stack depth, e.g. a TotalWindowDepth of 100
        // gives local z -5 - 100*0.005 = -5.5.
        this.guiCamera.transform.localPosition =  new Vector3(0, 0, -5 + -1 * this.TotalWindowDepth * CASTLE_DEPTH_INCREMENT);
    }
    
    #region setTopWindow:
    /// <summary>
    /// Chooses the overload by runtime type, so an anchored window passed as cuiWindow still gets
    /// its anchor placed.
    /// </summary>
    public override void setTopWindow(cuiWindow window) { if (window is cuiAnchoredWindow) setTopWindow(((cuiAnchoredWindow)window)); else base.setTopWindow(window); }
    public virtual void setTopWindow(cuiAnchoredWindow window)
    {
        this.topAnchor = window;

        if (window != null)
        {
            // The anchor tree is hung under guiTop before the base class sees the window.
            this.topAnchor.WindowManager = this;
            this.topAnchor.Anchor.setParentTransform(this.guiTop.transform);
            base.setTopWindow(window.getWindow());
        }
        else
        {
            base.setTopWindow(null);
        }
    }
    #endregion

    public override void destroyAllWindows()
    {
        if (this.topAnchor != null)
        {
            cuiWindowManager_Unity3DOrtho.destroyWindowAnchor(this.topAnchor.Anchor);
        }
        // Clears topAnchor and the base top window once the anchors have been queued for teardown.
        this.setTopWindow((cuiAnchoredWindow)null);
        
    }

    protected static void destroyWindowAnchor(cuiWindowAnchor window)
    {
        // Depth-first: every sub anchor is torn down before its parent anchor.
        foreach (cuiWindowAnchor w in window.getSubAnchor())
        {
            cuiWindowManager_Unity3DOrtho.destroyWindowAnchor(w);
        }

        window.destroyAnchor();
    }
}
