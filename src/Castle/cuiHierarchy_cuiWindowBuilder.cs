/*
 * Rebuilds a tree of cuiHierarchy nodes from one or more top windows and their SubWindows, keeping
 * each node's foldout state from the previous tree by matching nodes on their window object. Each
 * public builder looks up the old top node for its window before clearing TopNodes, then calls
 * buildHierarchyData. That method creates a node and recurses into every sub window, searching the
 * old node's children for the matching old child. The restricted builder passes a selected window
 * at which the recursion stops descending.
 */
using System.Collections.Generic;
using Castle;


namespace Castle
{
    public class cuiHierarchy_cuiWindowBuilder
    {
        public static void buildHierarchy(cuiHierarchy hierarchy, cuiWindow topwindow)
        {
            cuiHierarchy.Node oldNode = null;
            // There is no break here, so if several top nodes hold the same window, the last one
            // found supplies the foldout state.
            foreach (cuiHierarchy.Node node in hierarchy.TopNodes)
                if (node.obj == topwindow)
                    oldNode = node;
                
            // The old node was captured above, so clearing loses nothing the rebuild needs, and
            // the result is a single top node.
            hierarchy.TopNodes.Clear();
            hierarchy.TopNodes.Add(cuiHierarchy_cuiWindowBuilder.buildHierarchyData(oldNode, topwindow, 0));

        }
        public static void buildHierarchy(cuiHierarchy hierarchy, List<cuiWindow> topwindows)
        {

            List<cuiHierarchy.Node> newNodes = new List<cuiHierarchy.Node>();

            foreach (cuiWindow topwindow in topwindows)
            {
                cuiHierarchy.Node oldNode = null;
                foreach (cuiHierarchy.Node node in hierarchy.TopNodes)
                    if (node.obj == topwindow)
                        oldNode = node;

                newNodes.Add(cuiHierarchy_cuiWindowBuilder.buildHierarchyData(oldNode, topwindow, 0));
            }
            hierarchy.TopNodes.Clear();
            // Unlike the single-window overload, this replaces the list object rather than
            // refilling the existing one.
            hierarchy.TopNodes = newNodes;

        }

        public static void buildRestrictedHierarchy(cuiHierarchy hierarchy, cuiWindow topwindow, cuiWindow selectedWindow)
        {
            cuiHierarchy.Node oldNode = null;
            foreach (cuiHierarchy.Node node in hierarchy.TopNodes)
                if (node.obj == topwindow)
                    oldNode = node;

            hierarchy.TopNodes.Clear();
            hierarchy.TopNodes.Add(cuiHierarchy_cuiWindowBuilder.buildHierarchyData(oldNode, topwindow, 0, selectedWindow));
        }
        protected static cuiHierarchy.Node buildHierarchyData(cuiHierarchy.Node oldNode, cuiWindow parentWindow, int level, cuiWindow selectedWindow = null)
        {
            // A null window yields a null node, and that null is still added to the caller's
            // children or top list.
            if (parentWindow == null)
                return null;

            cuiHierarchy.Node rootNode = new cuiHierarchy.Node();
            rootNode.name = parentWindow.Name;
            rootNode.obj = parentWindow;
            if (oldNode != null)
                rootNode.foldout = oldNode.foldout;
            else
                rootNode.foldout = false;
            rootNode.level = level;
            // With the default null selection this always holds, so the whole tree is built; in
            // the restricted build the selected window gets a node but no children.
            if (parentWindow != selectedWindow)
            {
                foreach (cuiWindow subWindow in parentWindow.SubWindows)
                {
                    cuiHierarchy.Node oldChildNode = null;
                    if (oldNode != null)
                    {
                        foreach (cuiHierarchy.Node node in oldNode.children)
                        {
                            if (node.obj == subWindow)
                            {
                                oldChildNode = node;
                                break;
                            }
                        }
                    }
                    // Old children are matched by window object, so each sub window keeps its own
                    // foldout state and a new one starts folded (false); level grows by one per
                    // step, e.g. a grandchild of the top window gets level 2.
                    rootNode.children.Add(buildHierarchyData(oldChildNode, subWindow, level + 1, selectedWindow));

                }
            }
            return rootNode;
        }
    }
}
