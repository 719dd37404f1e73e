using UnityEngine;
using UnityEngine.UI;

public class MachineWriter : MonoBehaviour {

    public float typingSpeed;

    private string text;

    private new Text target1;
    private new TextMesh target2;
    private float typed;

    // Use this for initialization
    void Start () {
        target1 = GetComponent<Text>();
        target2 = GetComponent<TextMesh>();
	}
	
	/// <summary>
	/// Typing restarts from an empty string on every call.
	/// </summary>
	public void SetText(string value)
    {
        text = value;
        typed = 0;
        if(target1)
        {
            target1.text = string.Empty;
        }
        else if(target2)
        {
            target2.text = string.Empty;
        }
    }

    // Update is called once per frame
    void Update () {
        if(text != null && typed < text.Length)
        {
            // typed is fractional and truncated when cut. At 20 chars/s, a 0.05 s frame reveals
            // one character.
            typed += Time.deltaTime * typingSpeed;
            if(typed >= text.Length)
            {
                typed = text.Length;
            }

            // UI Text is preferred; otherwise a TextMesh must be present.
            if(target1)
            {
                target1.text = text.Substring(0, (int)typed);
            }
            else
            {
                target2.text = text.Substring(0, (int)typed);
            }
        }
	}
}
