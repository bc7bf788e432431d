/*
 * Inserts line breaks so that lines stay near lineLength characters. It wraps the TextMesh on
 * enable if wrapMyTextMeshOnEnable is set. It wraps every editor frame when not playing and
 * wrapMyTextMeshInEditor is set, or on demand through WrapMyTextMesh. WrapThisText can also wrap
 * any string.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WrapText : MonoBehaviour
{
    public bool wrapMyTextMeshOnEnable;
    public TextMesh textMesh;
    public int lineLength = 60;
    public bool wrapMyTextMeshInEditor = true;
	int returnSpot;

    void OnEnable()
    {
        if (wrapMyTextMeshOnEnable)
        {
            Find.ComponentIfNull<TextMesh>(ref textMesh, gameObject);
            textMesh.text = WrapThisText(textMesh.text);
        }
    }

    void Update()
    {
        if (Application.isPlaying == false && wrapMyTextMeshInEditor)
        {
            Find.ComponentIfNull<TextMesh>(ref textMesh, gameObject);
            textMesh.text = WrapThisText(textMesh.text);
        }
    }

    public void WrapMyTextMesh()
    {
        textMesh.text = WrapThisText(textMesh.text);
    }

    public string WrapThisText(string text)
    {
        int count = lineLength;
        while (count < text.Length)
        {
            // A newline found within the last lineLength characters starts the next line.
            // Otherwise the last space at or before count becomes "\n". Example, lineLength 10: in
            // "aaaa bbbbb cccc" the space at index 10 is replaced, giving "aaaa bbbbb\ncccc".
            // count then reaches 20, past the end, and the loop stops.
            returnSpot = text.LastIndexOf("\n", count);
            if (returnSpot > count - lineLength)
            {
                count = returnSpot;
            }
            else
            {
                //Check for white space
                returnSpot = text.LastIndexOf(" ", count);
                //Remove white space and replace with a \n
                if (returnSpot > 0)
                {
                    text = text.Remove(returnSpot, 1);
                    text = text.Insert(returnSpot, "\n");
                    count = returnSpot;
                }
            }
            count += lineLength;
        }
        return text;
    }
}
