/*
 * Binds one cuiAnchoredWindow to two pooled Unity GameObjects: an outer object that sits in the
 * anchor tree, and an inner ".GEO" object carrying a MeshRenderer. It keeps their position, scale,
 * depth, layer, name and visibility in step with the window. Setting Target subscribes to the
 * window's events; the handlers mostly raise flags (runUpdatePose, UpdateShow) and ask the window
 * manager for an update instead of acting at once. update() later applies visibility, recurses
 * into sub anchors, then recomputes this anchor's position and size. Parent and sub anchors form a
 * tree mirrored in the transform hierarchy, and teardown is put off until the manager's next
 * OnUpdateOnce.
 */
using System.Collections.Generic;
using UnityEngine;
using Castle;
using Castle.Units;

namespace Castle
{
    public class cuiWindowAnchor_Unity3DOrtho : cuiWindowAnchor
    {
        /// <summary>
        /// Outer object: sub anchors are parented to its transform, so scaling the geometry never
        /// scales child windows.
        /// </summary>
        protected GameObject windowObject;
        /// <summary>
        /// Child of windowObject; it alone is moved, scaled and shown or hidden for this window.
        /// </summary>
        protected GameObject windowGeometry;
        /// <summary>
        /// Remembers the manager whose viewport resolution event this anchor subscribed to, so the
        /// handler can be removed when the manager changes.
        /// </summary>
        protected cuiWindowManager cache_windowManager = null;

        //target
        protected cuiAnchoredWindow aw = null;
        /// <summary>
        /// Set from the negated window order in onDepthChange, and turned into a z value by
        /// GeoLocalZ.
        /// </summary>
        private float depth = 0;
        protected cuiWindowAnchor parent = null;


        /// <summary>
        /// Last visibility pushed to the renderer and to sub anchors; updateWindowActiveRec
        /// compares against it.
        /// </summary>
        private bool renderEnabled = true;
        /// <summary>
        /// Starts true, so the first update() places and sizes the geometry.
        /// </summary>
        private bool runUpdatePose = true;
        protected LinkedList<cuiWindowAnchor> subAnchor = new LinkedList<cuiWindowAnchor>();
        /// <summary>
        /// Starts true, so the UpdateShow setter does not register an update callback until a false
        /// value has been stored first.
        /// </summary>
        private bool updateShow = true;



        public cuiWindowAnchor_Unity3DOrtho(cuiAnchoredWindow target)
        {
            // Both objects must exist before Target is set, because the Target setter reaches
            // setLocalToCastleLayer, which writes windowObject.layer.
            this.windowObject = cauGameObjectPool.Withdraw(target.Name);
            this.windowObject.transform.localPosition = new Vector3(0, 0, 0);
            this.windowObject.transform.localEulerAngles = new Vector3(0, 0, 0);

            this.windowGeometry = cauGameObjectPool.Withdraw(target.Name + ".GEO");
            this.windowGeometry.transform.parent = this.windowObject.transform;
            this.windowGeometry.transform.localEulerAngles = new Vector3(0, 0, 0);

            this.windowGeometry.AddComponent(typeof(MeshRenderer));
            this.Target = target;
            // The renderer starts enabled only for a shown window that already has an anchored
            // parent.
            this.windowGeometry.renderer.enabled = target.Show && target.Parent != null;
            this.UpdateShow = true;
            // Hides and detaches the anchor if the window has no anchored parent, otherwise takes
            // visibility from the parent window's WindowShow, then applies the depth.
            this.nullParent();
        }

        public virtual void setParentTransform(Transform transform)
        {
            // After reparenting, the object is moved to the parent's world position with unit
            // scale and zero rotation, so a child anchor's origin coincides with its parent's. A
            // null transform detaches the object and leaves its position unchanged.
            if (this.windowObject != null)
            {
                this.windowObject.transform.parent = transform;
                if (transform != null)
                    this.windowObject.transform.position = transform.position;

                this.windowObject.transform.localScale = new Vector3(1, 1, 1);
                this.windowObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }

        #region ParentChildCommunication:
        /// <summary>
        /// The anchor is first removed from any previous parent, so it is never in two sub anchor
        /// lists. The Parent setter calls this and then records the parent itself.
        /// </summary>
        public virtual void addSubAnchor(cuiWindowAnchor anchor)
        {
            if (anchor != null)
            {
                anchor.removeFromParentAnchor();
                anchor.setParentTransform(this.windowObject.transform);
                subAnchor.AddLast(anchor);
            }
        }
        public virtual void removeSubAnchor(cuiWindowAnchor anchor)
        {
            // An anchor whose Parent is some other anchor is ignored, so one anchor cannot pull
            // another out of a third anchor's list.
            if (anchor != null && anchor.Parent == this)
            {
                anchor.setParentTransform(null);
                subAnchor.Remove(anchor);
            }
        }
        public virtual void removeFromParentAnchor()
        {
            // The parent field is cleared only after this call, because removeSubAnchor checks
            // that this anchor's Parent is still the caller.
            if (this.Parent != null)
                this.Parent.removeSubAnchor(this);
            this.parent = null;
        }
        #endregion

        public LinkedList<cuiWindowAnchor> getSubAnchor() { return subAnchor; }
        public void destroyAnchor()
        {
            // Teardown is put off to the next OnUpdateOnce of the manager from
            // cuiWindowManager_Unity.get(), not the target's own manager.
            cuiWindowManager_Unity.get().OnUpdateOnce += _destroyAnchor;
        }

        protected virtual void _destroyAnchor()
        {
            cauGameObjectPool.DestroyThis(this.windowObject);
            cauGameObjectPool.DestroyThis(this.windowGeometry);
        }
        protected bool RenderEnable { get { return this.renderEnabled; } }
        public void updateWindowActiveRec(bool parentActive)
        {
            // Clearing the flag first means the next true assignment to UpdateShow schedules
            // update() again.
            this.UpdateShow = false;
            // Returns early only when the renderer is on, the window is shown and the stored flag
            // already equals parentActive. In every other case the flag is recomputed and pushed
            // to the whole subtree, so hiding a parent hides all of its descendants.
            if (renderEnabled == parentActive && aw.Show  && this.isAnchorActive())
                return;

            renderEnabled = parentActive && aw.Show;
            this.setAnchorActive(renderEnabled);
            foreach (cuiWindowAnchor subAnchor in this.subAnchor)
            {
                subAnchor.updateWindowActiveRec(renderEnabled);
            }
        }

        protected virtual void setAnchorActive(bool enabled) {
            // Only the geometry's renderer is toggled; windowObject stays active, which is why sub
            // anchors are updated by recursion instead.
            if(this.windowGeometry!=null)
                this.windowGeometry.renderer.enabled = enabled;
        }

        protected virtual bool isAnchorActive()
        {
            if (this.windowGeometry != null)
                return (this.windowGeometry.renderer.enabled);
            return false;
        }

        #region CallBacks
        protected void onResolutionChange(Vector2i resolution) { this.RunUpdatePose(); }
        protected void onPosChange(cuiWindow sender)
        {
            this.RunUpdatePose();
        }

        /// <summary>
        /// Attaching to a new anchored parent happens at once. Detaching is done at once only
        /// inside the manager's update loop, and otherwise deferred to the next OnUpdateOnce.
        /// </summary>
        protected virtual void onParentChange(cuiWindow sender)
        {
            if (aw.Parent != null)
            {
                Parent = ((cuiAnchoredWindow)aw.Parent).Anchor;
                this.RunUpdatePose();
                UpdateShow = true;
            }
            else
            {
                if (cuiWindowManager_Unity.get().InUpdateLoop)
                {
                    this.nullParent();
                }
                else
                {
                    cuiWindowManager_Unity.get().OnUpdateOnce += nullParent;
                }
            }
        }
        /// <summary>
        /// Also used as a deferred callback, so it checks the window's parent again at the time it
        /// runs.
        /// </summary>
        protected void nullParent()
        {
            if (aw.Parent == null)
            {
                updateWindowActiveRec(false);
                removeFromParentAnchor();
            }
            else
            {
                updateWindowActiveRec(((cuiAnchoredWindow)(aw.Parent)).WindowShow);
            }
            updateGameObjectDepth();
        }
        protected virtual void onDepthChange(cuiWindow sender)
        {
            // The window order is negated, e.g. WindowOrder 3 gives Depth -3, so a higher order
            // gets a more negative z, nearer the camera the manager places at negative local z.
            Depth = -1 * sender.WindowOrder;
        }
        protected virtual void onWindowManagerChange(cuiManagedObject sender)
        {
            if (aw != null)
            {

                // Moves the resolution subscription and the layer to the new manager, then
                // requests a new pose and visibility pass.
                WindowManager = aw.WindowManager;
                RunUpdatePose();
                onShowChange(aw.getWindow(), aw.Show);
            }
            else
            {
                UpdateShow = true;
            }
        }

        public virtual void update()
        {
            // The order matters: visibility first, then every sub anchor, then this anchor's own
            // position and size.
            if (UpdateShow)
                updateWindowActiveRec(aw.WindowShow);

            foreach (cuiWindowAnchor anchor in subAnchor)
            {
                anchor.update();
            }

            if (runUpdatePose)
            {
                // The flag is cleared before the update; with no manager nothing moves, but a
                // later manager change calls RunUpdatePose again.
                runUpdatePose = false;
                updatePosition3D();
                updateSize();
            }
        }
        protected void RunUpdatePose()
        {
            runUpdatePose = true;
            sendUpdateRequest();
        }

        protected void sendUpdateRequest()
        {
            // Without a target or a manager the flag stays set and is only acted on at the next
            // update() call.
            if (aw != null && aw.WindowManager != null)
                aw.WindowManager.UpdateRequest();
        }

        protected virtual void updatePosition3D()
        {
            if (this.aw.WindowManager != null)
            {
                Vector2f finalWindowPos = PointTo3D(new Vector2f(aw.getScreenPos()));
                windowGeometry.transform.localPosition = new Vector3(finalWindowPos.x, finalWindowPos.y, this.GeoLocalZ);
            }
        }
        protected virtual void updateSize()
        {
            if (this.aw.WindowManager != null)
            {
                cuiViewport vp = this.aw.WindowManager.getViewport();
                // The width is a fraction of resolution times the aspect ratio and the height a
                // fraction of resolution, so a full-screen window is 1 unit high. For example,
                // with resolution and screen size both 800x600, a 400x300 window scales to about
                // 0.667 by 0.5.
                float WIDTH = ((float)aw.Size.x / vp.Resolution.x) * ((float)vp.ScreenSize.x / vp.ScreenSize.y);
                float HEIGHT = (float)aw.Size.y / vp.Resolution.y;
                windowGeometry.transform.localScale = new Vector3(WIDTH, HEIGHT, 1);
            }
        }
        protected virtual void onSizeChange(cuiWindow sender)
        {
            this.RunUpdatePose();
        }
        protected virtual void onNameChange(cuiWindow sender)
        {
            if (this.windowObject != null && this.windowGeometry != null && sender != null)
            {
                this.windowObject.name = sender.Name;
                this.windowGeometry.name = sender.Name + ".GEO";
            }
        }
        /// <summary>
        /// Only raises the flag; the setter schedules update(), which applies the change.
        /// </summary>
        protected virtual void onShowChange(cuiWindow sender, bool show) {
            UpdateShow = true;
        }

        #endregion

        #region Helper
        protected Vector2f PointTo3D(Vector2f screenPoint)
        {
            Vector2f finalPos = new Vector2f();
            // Without a target or a manager, the zero vector is returned.
            if (aw != null && aw.WindowManager != null)
            {
                cuiViewport viewp = aw.WindowManager.getViewport();
                // x maps 0..resolution to -0.5..0.5 and is scaled by the aspect ratio; y is
                // flipped, so screen y 0 is +0.5. For example, with resolution and screen size
                // both 800x600, the point (400,150) gives x 0 and y (600-150)/600-0.5 = 0.25.
                finalPos.x = ((screenPoint.x / viewp.Resolution.x) - 0.5f) * ((float)viewp.ScreenSize.x / viewp.ScreenSize.y);
                finalPos.y = ((viewp.Resolution.y - screenPoint.y) / viewp.Resolution.y) - 0.5f;

            }
            return finalPos;
        }
        #endregion



        #region Accessors:
        public GameObject WindowObject { get { return windowObject; } }

        /// <summary>
        /// The getter reads the target's current manager, while the setter records
        /// cache_windowManager only to keep the event subscription and layer in step.
        /// </summary>
        protected cuiWindowManager WindowManager
        {
            get
            {
                return aw.WindowManager;
            }
            set
            {
                if (cache_windowManager != null && cache_windowManager.getViewport() != null)
                    cache_windowManager.getViewport().OnResolutionChange -= onResolutionChange;

                cache_windowManager = value;

                if (cache_windowManager != null)
                    this.setLocalToCastleLayer(cache_windowManager.CASTLE_LAYER);

                if (cache_windowManager != null && cache_windowManager.getViewport() != null)
                    cache_windowManager.getViewport().OnResolutionChange += onResolutionChange;
            }
        }

        /// <summary>
        /// windowObject's own layer is set without recursion, so sub anchor objects under it keep
        /// their own layer; only the geometry subtree is walked.
        /// </summary>
        protected virtual void setLocalToCastleLayer(int layer)
        {
            this.windowObject.layer = layer;
            this.setToCastleLayer(this.windowGeometry, layer);
        }

        protected void setToCastleLayer(GameObject go, int layer)
        {
            if (go != null)
            {
                go.layer = layer;
                foreach (Transform tr in go.transform)
                    this.setToCastleLayer(tr.gameObject, layer);
            }
        }

        public cuiAnchoredWindow Target
        {
            get
            {
                return aw;
            }
            set
            {
                // Old handlers are removed first so the anchor never reacts to two windows at
                // once.
                if (aw != null)
                {
                    aw.OnPosEvent -= onPosChange;
                    aw.OnSizeEvent -= onSizeChange;
                    aw.OnParentEvent -= onParentChange;
                    aw.OnWindowOrderChange -= onDepthChange;
                    aw.OnWindowManagerChange -= onWindowManagerChange;
                    aw.OnNameEvent -= onNameChange;
                    aw.OnShowEvent -= onShowChange;
                }

                aw = value;

                if (aw != null)
                {
                    aw.OnPosEvent += onPosChange;
                    aw.OnSizeEvent += onSizeChange;
                    aw.OnParentEvent += onParentChange;
                    aw.OnWindowOrderChange += onDepthChange;
                    aw.OnWindowManagerChange += onWindowManagerChange;
                    aw.OnNameEvent += onNameChange;
                    aw.OnShowEvent += onShowChange;

                    // Joins the parent window's anchor, which also reparents windowObject under
                    // that anchor's transform.
                    if (aw.Parent != null)
                        this.Parent = ((cuiAnchoredWindow)aw.Parent).Anchor;
                }


                // A null target also drops the manager subscription through the setter.
                this.WindowManager = aw != null ? aw.WindowManager : null;
                this.RunUpdatePose();

            }
        }
        public virtual float Depth
        {
            get { return depth; }
            set { depth = value; updateGameObjectDepth(); }
        }
        protected virtual void updateGameObjectDepth()
        {
            if (windowGeometry == null)
                return;
            Vector3 vec = windowGeometry.transform.localPosition;
            vec.z = this.GeoLocalZ;
            windowGeometry.transform.localPosition = vec;
        }
        /// <summary>
        /// The window object's world z is subtracted from the local z, so the geometry's world z
        /// equals Depth times the increment whatever the parent's depth. For example, object z 0.2,
        /// Depth -3 and increment 0.005 give local z -0.215 and world z -0.015.
        /// </summary>
        protected float GeoLocalZ { get { float winZ = 0; if(windowObject.transform!=null) winZ =  windowObject.transform.position.z; return Depth * cuiWindowManager_Unity.get().CastleDepthIncrement - winZ;} }

        /// <summary>
        /// addSubAnchor first runs removeFromParentAnchor on this anchor, which clears parent, and
        /// only then is the new value stored.
        /// </summary>
        public cuiWindowAnchor Parent { get { return parent; } set { if (value != null) { value.addSubAnchor(this); } else removeFromParentAnchor(); parent = value; } }
        protected bool UpdateShow { get { return updateShow; } set {
            // Only the false-to-true transition registers update() with the target's manager, so
            // repeated true assignments do not queue it twice.
            if (value && !updateShow && this.Target!=null && this.Target.WindowManager!=null)
                this.Target.WindowManager.OnUpdateOnce += update;

            updateShow = value; } }
        #endregion

    }
}
