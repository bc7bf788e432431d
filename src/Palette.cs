/*
 * Copies inspector colors onto the shared materials, then sets the scene ambient light once no
 * level transition splash renderer is enabled. It also runs in edit mode, so color edits show up
 * in the editor.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class Palette : MonoBehaviour {
    public Material rockMaterial;
    public Material edgeCrystalMaterial;
    public Material deathCrystalMaterial;
    public Material movableCrystalMaterial;
    public Material waterMaterial;

    public Color rockTint;
    public Color edgeCrystalColor;
    public Color deathCrystalColor;
    public Color movableCrystalColor;
    public Color waterColor;

    public Color ambientLightColor = new Color(0.0f, 0.0f, 0.0f);

    private void Update() {
        if (Application.isEditor) {
            // A single MoveNext on a fresh enumerator runs only up to the first yield. Materials
            // are always recolored, but ambient light is set only if no splash is showing at that
            // moment.
            ApplyColors().MoveNext();

        }
    }

    private void Start() {
        StartCoroutine(ApplyColors());
    }
    public IEnumerator ApplyColors() {
        if (rockMaterial != null) {
            rockMaterial.color = rockTint;
        }
        if (edgeCrystalMaterial != null) {
            edgeCrystalMaterial.color = edgeCrystalColor;
        }
        if (deathCrystalMaterial != null) {
            deathCrystalMaterial.color = deathCrystalColor;
        }
        if (movableCrystalMaterial != null) {
            movableCrystalMaterial.color = movableCrystalColor;
        }
        if (waterMaterial != null) {
            waterMaterial.color = waterColor;
        }

        // Ambient light is held back one frame at a time for as long as the splash renderer stays
        // enabled.
        while (Global.levelTransitionSplash != null && Global.levelTransitionSplash.renderer.enabled) {
            yield return null;
        }
        RenderSettings.ambientLight = ambientLightColor;
    }
}
