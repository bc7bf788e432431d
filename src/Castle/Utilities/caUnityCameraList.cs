using System.Collections.Generic;
using UnityEngine;

namespace Castle.Utilities
{
    public class caUnityCameraList
    {
        protected LinkedList<Camera> cameraList = new LinkedList<Camera>();
        protected caUnityCameraList()
        {
        }

        private static caUnityCameraList inst = null;

        /// <summary>
        /// Get the instance of the caUnityCameraList Singleton.
        /// </summary>
        /// <returns></returns>
        public static caUnityCameraList Get()
        {
            if (inst == null)
            {
                inst = new caUnityCameraList();
            }

            inst.grabAllCameras();

            return inst;
        }

        /// <summary>
        /// Debug, print all the cameras in the caUnityCameraList instance.
        /// </summary>
        public static void Print()
        {
            Debug.Log(ToString());
        }
        /// <summary>
        /// Debug, print all the cameras in the caUnityCameraList instance to string.
        /// </summary>
        /// <returns></returns>
        public static string ToString()
        {
            string s = string.Empty;
            foreach (Camera c in Get().cameraList)
            {
                s += string.Format("{0}: {1}\n", c.depth, c.name);
            }

            return s;
        }
        /// <summary>
        /// Set the specified camera to be at the front of the stack.
        /// 
        /// This will simply set the depth for the camera to be one less than 
        /// the previously front camera.
        /// Assumes the caUnityCameraList is sorted.
        /// </summary>
        /// <param name="camera"></param>
        public static void SortCameraFirst(Camera camera)
        {
            caUnityCameraList list = Get(); ;
            if (list.cameraList.First.Value != camera)
            {
                camera.depth = list.cameraList.First.Value.depth - 1f;
            }
        }
        /// <summary>
        /// Set the specified camera to be at the end of the stack.
        /// 
        /// This will simply set the depth for the camera to be one more than
        /// the camera that is currently last
        /// Assumes the caUnityCameraList is sorted.
        /// </summary>
        /// <param name="camera"></param>
        public static void SortCameraLast(Camera camera)
        {
            caUnityCameraList list = Get(); ;

            if (list.cameraList.Last.Value != camera)
            {
                camera.depth = list.cameraList.Last.Value.depth + 1f;
            }
        }
        /// <summary>
        /// Sorts the camera before a certain camera in the stack. If the camera A is currently
        /// ahead of the camera B, it will be pushed behind B. This is equivalent
        /// to setting A's depth to be lower than B. 
        /// 
        /// This is only a direct depth change if A is already in the same depth range
        /// as B, e.g. range [1,2)
        /// 
        /// If A is not in the same depth range as B, then A's depth is set to be 1 lower 
        /// than B's.
        /// 
        /// Assumes the caUnityCameraList is sorted.
        /// </summary>
        /// <param name="toSort"></param>
        /// <param name="beforeThis"></param>
        public static void SortCameraBefore(Camera toSort, Camera beforeThis)
        {
            caUnityCameraList list = Get();
            if (toSort == null || beforeThis == null)
            {
                throw new System.Exception("caUnityCameraList.SortCameraBefore Exception: Invalid Parameter. Input == null");
            }
            LinkedListNode<Camera> beforeCamera = list.cameraList.Find(beforeThis);
            LinkedListNode<Camera> toSortPrevious = beforeCamera.Previous;
            while (toSortPrevious != null &&
                 toSortPrevious.Value.depth == beforeCamera.Value.depth)
            {
                toSortPrevious = toSortPrevious.Previous;
            }
            if (toSortPrevious != null)
            {
                toSort.depth = (toSortPrevious.Value.depth + beforeCamera.Value.depth) / 2f;
            }
            else
            {
                toSort.depth = beforeCamera.Value.depth - 1;
            }
        }
        /// <summary>
        /// Sorts a camera after a certain camera in the stack. The reverse of SortCameraBefore.
        /// 
        /// If A is currently behind B, A will be pushed in front of B. This is equivalent
        /// to setting A's depth to be higher than B.
        /// 
        /// This is only a direct depth change if A is already in the same depth range
        /// as B, e.g. range [1,2)
        /// 
        /// If A is not in the same depth range as B, then A's depth is set to be 1 higher 
        /// than B's.
        /// 
        /// Assumes the caUnityCameraList is sorted.
        /// </summary>
        /// <param name="toSort"></param>
        /// <param name="afterThis"></param>
        public static void SortCameraAfter(Camera toSort, Camera afterThis)
        {
            caUnityCameraList list = Get();
            if (toSort == null || afterThis == null)
            {
                throw new System.Exception("caUnityCameraList.SortCameraBefore Exception: Invalid Parameter. Input == null");
            }
            LinkedListNode<Camera> afterCamera = list.cameraList.Find(afterThis);
            LinkedListNode<Camera> toSortNext = afterCamera.Next;

            Print();
            while (toSortNext != null &&
                afterCamera.Value.depth == toSortNext.Value.depth)
            {
                toSortNext = toSortNext.Next;
            }
            if (toSortNext != null)
            {
                toSort.depth = (afterCamera.Value.depth + toSortNext.Value.depth) / 2f; ;
            }
            else
            {
                toSort.depth = afterCamera.Value.depth + 1;
            }
        }
        /// <summary>
        /// Gets all the cameras in the scene and sort them by depth, 
        /// with the lowest depth Camera being less than the highest depth Camera.
        /// </summary>
        protected void grabAllCameras()
        {
            Camera[] cams = GameObject.FindObjectsOfType<Camera>();
            cameraList.Clear();

            foreach (Camera c in cams)
            {
                if (cameraList.Count == 0)
                {
                    cameraList.AddFirst(c);
                }
                else
                {
                    bool added = false;
                    LinkedListNode<Camera> node = cameraList.First;
                    while (node != null && !added)
                    {
                        if (node.Value.depth >= c.depth)
                        {
                            cameraList.AddBefore(node, c);
                            added = true;
                        }
                        else
                        {
                            node = node.Next;
                        }
                    }

                    if (!added)
                    {
                        cameraList.AddLast(c);
                    }
                }
            }
        }
    }
}
