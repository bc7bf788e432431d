/*
 * Anchored window contract that hosts a Unity GameObject, with horizontal and vertical alignment
 * and a flag for compressing the Z axis, each raising its own change event.
 */
using UnityEngine;

namespace Castle {

    public interface cuiAnchoredGameObjectWindow : cuiAnchoredWindow {
        event Defines.GameObjectWindowDelegate OnObjectChange;
        event Defines.AlignmentDelegate OnAlignmentChange;
        event Defines.BasicWindowDelegate OnCompressZChange;

        GameObject UnityGameObject { get; set; }
        Defines.AlignmentHorizontal AlignHorz { get; set; }
        Defines.AlignmentVertical AlignVert { get; set; }
        bool CompressZAxis { get; set; }
    }
}
