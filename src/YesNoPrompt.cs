/*
 * Each enable copies title and message into the text meshes and wraps the message, so both must be
 * set before the prompt is activated.
 */
using UnityEngine;

public class YesNoPrompt : MonoBehaviour
{
	public string title;
	public string message;
	public TextMesh titleText3D;
	public TextMesh messageText3D;
	public DVDMenuItem yesDMI;
	public DVDMenuItem noDMI;
    public WrapText messageWrapText;
	
	void OnEnable()
	{
		titleText3D.text = title;
		messageText3D.text = message;
        messageWrapText.WrapMyTextMesh();
	}
}
