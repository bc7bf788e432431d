/*
 * Holds a window that shows a camera view, with platform subclasses created through the factories
 * according to Defines.UseCastleImpl. Size, position and show changes do not act at once. Instead
 * they queue updatePixelRect or updateShow on the window manager's OnUpdateOnce event, and the
 * subclass applies them during a later update. The base class keeps the camera name and field of
 * view and saves and restores both as window data attributes.
 */
namespace Castle
{
    using System.Collections.Generic;
    using System.Globalization;
    using UnityEngine;
    public class cuiCameraWindow : cuiWindow
    {
        /// <summary>
        /// A public delegate field rather than an event, so outside code can replace or clear it;
        /// subclasses raise it through distributeOnCameraChange.
        /// </summary>
        public Defines.BasicWindowDelegate onCameraChange;

        /// <summary>
        /// The value -1 marks a field of view that was never set; it is still written out as -1
        /// when saving.
        /// </summary>
        protected float fov = -1;

        protected string cameraName = string.Empty;

        protected cuiCameraWindow(cuiWindow parent, string name) : base(parent, name)
        {
            // All three subscriptions are made in the constructor, so any window built through
            // these factories defers its updates.
            this.OnSizeEvent += this.change;
            this.OnPosEvent += this.change;
            this.onWindowShowEvent += this.changeShow;
        }


        public static cuiCameraWindow makeCameraWindow(cuiWindow parent, string name = "")
        {
            if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D)
            {
                 // Any setting other than UNITY3D, including UNITY, gets the plain Unity camera
                 // window.
                 return cuiCameraWindow_Unity3DOrtho.makeCameraWindow_Unity3DOrtho(parent, null, name);
            }
            else
            {
                 return cuiCameraWindow_Unity.makeCameraWindow_Unity(parent, null, name);
            }
        }

        public static cuiCameraWindow makeCameraWindow(cuiWindow parent, Camera camera, string name = "")
        {
            if (Defines.UseCastleImpl == Defines.CastleImplementation.UNITY3D)
            {
                return cuiCameraWindow_Unity3DOrtho.makeCameraWindow_Unity3DOrtho(parent, camera, name);
            }
            else
            {
                return cuiCameraWindow_Unity.makeCameraWindow_Unity(parent, camera, name);
            }
        }

        public virtual void setCamera(string cameraName)
        {
            this.cameraName = cameraName;
        }

        protected void change(cuiWindow sender = null)
        {
            // Without a window manager nothing is queued, so that size or position change produces
            // no pixel-rect update.
            if (WindowManager != null)
                WindowManager.OnUpdateOnce += updatePixelRect;
        }

        protected void changeShow(cuiWindow sender = null, bool show = false)
        {
            if (WindowManager != null)
                WindowManager.OnUpdateOnce += updateShow;
        }

        /// <summary>
        /// Empty here; subclasses apply the new size and position to their camera.
        /// </summary>
        protected virtual void updatePixelRect()
        {
        }

        protected virtual void updateShow()
        {
        }

        public virtual object Camera
        {
            // The base class has no camera: the getter returns null and assignments are ignored.
            get { return null; }
            set { }
        }

        protected void distributeOnCameraChange()
        {
            if (onCameraChange != null)
                onCameraChange.Invoke(this);
        }

        public virtual float FOV
        {
            set
            {
                // The comparison only skips a redundant store; overrides can use the same check to
                // react to real changes.
                if (fov != value)
                {
                    fov = value;
                }
            }
            get { return fov; }
        }

        public string CameraName
        {
            get { return cameraName; }
            set { setCamera(value); }
        }

        public override List<cuiAttributePair> getWindowDataAttributes()
        {
            List<cuiAttributePair> list = base.getWindowDataAttributes();            
            // Invariant culture keeps the decimal point, e.g. 60.5 is written as 60.5 and not 60,5
            // under a comma locale, matching the parse below.
            list.Add(new cuiAttributePair("FOV", FOV.ToString(CultureInfo.InvariantCulture)));
            list.Add(new cuiAttributePair("Camera", cameraName));
            return list;
        }

        public override void setWindowDataAttributes(List<cuiAttributePair> attributes)
        {
            base.setWindowDataAttributes(attributes);
            foreach (cuiAttributePair pair in attributes)
            {
                string key = pair.Key;
                if (key == null)
                {
                    continue;
                }
                if (!(key == "FOV"))
                {
                    if (key == "Camera")
                    {
                        // Goes through setCamera, so overrides that look up the camera by name run
                        // during loading.
                        setCamera(pair.Value);
                    }
                }
                else
                {
                    // float.Parse throws on a malformed value, which stops the remaining
                    // attributes from being applied.
                    FOV = float.Parse(pair.Value, CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
