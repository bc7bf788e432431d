/*
 * Anchored window contract that supplies a Unity Texture, exposes its TexturePath and raises
 * OnChangeTexture.
 */
using UnityEngine;

namespace Castle {

    public interface cuiAnchoredTexturedWindow : cuiAnchoredWindow {
        event Defines.OnWindowUpdate OnChangeTexture;

        Texture getTexture();
        string TexturePath { get; }
    }
}
