/*
 * Shows "log in" on a TextMesh each time it is enabled, or the signed-in email.
 */
using UnityEngine;
public class SableLoginStateTextMesh : MonoBehaviour {

	public TextMesh text;
	void OnEnable () {
		if(text == null)
		{
			text = GetComponent<TextMesh>();
		}
		text.text = "log in";
        if (SableHelper.singleton.LoggedInToSable())
		{
			text.text = "logged in as\n"+SableHelper.singleton.sessionEmail;
		}
	
	}
}
