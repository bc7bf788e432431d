/*
 * A foldout tree for display: top nodes, each with a name, the object it stands for, its foldout
 * state, its depth and its child nodes. Builders such as cuiHierarchy_cuiWindowBuilder fill it.
 */
using System.Collections.Generic;

namespace Castle {
    public class cuiHierarchy {
        public class Node {
            public string name = string.Empty;
            public object obj = null;
            public bool foldout = false;
            public int level = 0;
            public List<Node> children = new List<Node>();

            public Node() {
            }
        }

        private List<Node> topNodes = new List<Node>();

        public List<Node> TopNodes {
            get { return topNodes; }
            set { topNodes = value; }
        }
    }
}
