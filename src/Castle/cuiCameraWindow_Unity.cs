/*
 * Binds a Unity Camera to a window. The camera's pixel rectangle follows the window's screen
 * rectangle, and the camera is enabled exactly when the window is shown. The Camera setter is the
 * central path: it stores the camera, records its GameObject name, syncs the enabled flag, applies
 * the field of view and notifies listeners. FOV uses -1 to mean "not set yet". In that case the
 * camera's own field of view is adopted; after that, the window's value is pushed to the camera.
 */
using System;
using Castle;
using Castle.Units;
using Castle.Utilities;
using UnityEngine;

namespace Castle
{
    public class cuiCameraWindow_Unity : cuiCameraWindow
    {
        Camera camera;

        /// <summary>
        /// Assigning through the Camera property, rather than the field, runs the name, enabled and
        /// FOV sync.
        /// </summary>
        protected cuiCameraWindow_Unity(cuiWindow parent, Camera camera, String name)
            : base(parent, name)
        {
            this.Camera = camera;
        }

        /// <summary>
        /// The setter does nothing here, because null already equals the empty camera field, so no
        /// change events fire.
        /// </summary>
        public static cuiCameraWindow_Unity makeCameraWindow_Unity(cuiWindow parent, String name = "")
        {
            cuiCameraWindow_Unity newUICameraWindow = new cuiCameraWindow_Unity(parent, null, name);
            return newUICameraWindow;
        }

        public static cuiCameraWindow_Unity makeCameraWindow_Unity(cuiWindow parent, Camera camera, String name = "")
        {
            cuiCameraWindow_Unity newUICameraWindow = new cuiCameraWindow_Unity(parent, camera, name);
            return newUICameraWindow;
        }

        /// <summary>
        /// If no GameObject has this name, only cameraName changes. If the object exists but has no
        /// Camera component, the setter receives null and clears the camera.
        /// </summary>
        public override void setCamera(String cameraName)
        {
            this.cameraName = cameraName;
            GameObject camOb = GameObject.Find(cameraName);
            if (camOb != null)
            {
                this.Camera = camOb.GetComponent<Camera>();
            }
        }

        protected override void updatePixelRect()
        {
            if (this.camera != null)
            {
                Vector2i corner = this.getScreenPos();
                // Window y is measured from the top of the screen, while pixelRect y is measured
                // from the bottom. For example, screen height 600, corner y 100 and height 200
                // give 600 - 300 = 300.
                this.camera.pixelRect = new Rect(
                    corner.x,
                    /*dif in origin*/ WindowManager.getViewport().ScreenSize.y - (corner.y + Size.y),
                    Size.x, Size.y);
            }
        }

        protected override void updateShow()
        {
            if (this.camera != null)
            {
                //hack for multi layers
                this.camera.enabled = WindowShow;
                if (WindowShow)
                {
                    updatePixelRect();
                    initFOV();
                }
            }
        }

        public override object Camera
        {
            get
            {
                return camera;
            }
            set
            {
                if (value != this.camera)
                {
                    // Unity's implicit bool on Object is false for null, for destroyed cameras and
                    // for any non-Camera value, so all of these take the clearing branch.
                    if (value as Camera)
                    {
                        this.camera = (Camera)value;
                        if (this.camera != null)
                        {
                            this.cameraName = this.camera.gameObject.name;
                            this.camera.enabled = WindowShow;
                            initFOV();
                        }
                        distributeOnCameraChange();
                        this.change(null);
                    }
                    else
                    {
                        this.camera = null;
                        this.cameraName = String.Empty;
                        distributeOnCameraChange();
                    }
                }
            }
        }

        /// <summary>
        /// Dereferences camera, so callers must ensure it is not null.
        /// </summary>
        private void initFOV()
        {
            if (FOV == -1f)
            {
                FOV = camera.fieldOfView;
            }
            else
            {
                camera.fieldOfView = FOV;
            }
        }

        /// <summary>
        /// Pushes the value to the camera only when it changes, and only if a camera is bound.
        /// </summary>
        public override float FOV
        {
            set
            {
                if (this.fov != value)
                {
                    this.fov = value;
                    if (this.camera != null)
                        this.camera.fieldOfView = value;
                }
            }
        }
    }
}
