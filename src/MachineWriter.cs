/*
 * Reveals text gradually, typewriter style, on a UI Text or TextMesh found on the same object in
 * Start. SetText stores the full string, clears the display and resets the counter. Update then
 * advances the count by typingSpeed characters per second and shows that many leading characters.
 */
using UnityEngine;
using UnityEngine.UI;

public class MachineWriter : MonoBehaviour {

    public float typingSpeed;

    private string text;

    private Text uiText;
    private TextMesh textMesh;
    private float typed;

    // Use this for initialization
    void Start () {
        uiText = GetComponent<Text>();
        textMesh = GetComponent<TextMesh>();
	}
	
	public void SetText(string value)
    {
        text = value;
        typed = 0;
        if(uiText)
        {
            uiText.text = string.Empty;
        }
        else if(textMesh)
        {
            textMesh.text = string.Empty;
        }
    }

    // Update is called once per frame
    void Update () {
        if(text != null && typed < text.Length)
        {
            typed += Time.deltaTime * typingSpeed;
            if(typed >= text.Length)
            {
                typed = text.Length;
            }

            if(uiText)
            {
                // The fractional count is truncated: at 20 characters per second, typed is 2.6
                // after 0.13 s and two characters show.
                uiText.text = text.Substring(0, (int)typed);
            }
            else
            {
                textMesh.text = text.Substring(0, (int)typed);
            }
        }
	}
}
