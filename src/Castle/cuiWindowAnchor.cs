/*
 * Contract for a node in a tree of anchors: each node has a settable parent, a linked list of
 * sub-anchors, a Unity GameObject and a depth. A node can be placed under a Unity Transform and
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Castle {

    public interface cuiWindowAnchor {
        cuiAnchoredWindow Target { get; set; }

        void setParentTransform( Transform transform );
        void addSubAnchor( cuiWindowAnchor anchor );
        void removeSubAnchor( cuiWindowAnchor anchor );
        void removeFromParentAnchor();
        LinkedList<cuiWindowAnchor> getSubAnchor();
        void destroyAnchor();

        cuiWindowAnchor Parent { get; set; }
        GameObject WindowObject { get; }

        void updateWindowActiveRec( bool parentActive );
        void update();

        float Depth { get; set; }
    }
}
