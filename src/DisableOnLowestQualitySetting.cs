/*
 * Deactivates the whole object on load when quality level 0 is active.
 */
using UnityEngine;

public class DisableOnLowestQualitySetting : MonoBehaviour{

    void Awake(){
        if (QualitySettings.GetQualityLevel() == 0){
            gameObject.SetActive(false);
        }
    }
}
