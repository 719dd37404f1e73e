/*
 * Pulses a Text's alpha along a sine wave while keeping its original RGB colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkingText : MonoBehaviour {
    public Text text;
    public float cycleTime = 1f;
    private float lifeTime;
    private Color color;
    
    void Start () {
        // This replaces whatever was assigned to text in the Inspector with this object's own
        // Text.
        text = GetComponent<Text> ();
        color = text.color;
    }
    
    void Update () {
        lifeTime += Time.deltaTime;
        // Alpha runs from 0 to 1 once per cycleTime; with cycleTime 1 it is 0.5 at the start, 1 at
        // 0.25 s and 0 at 0.75 s.
        float alpha = Mathf.Sin (lifeTime / cycleTime * 2.0f * Mathf.PI) * 0.5f + 0.5f;
        text.color = new Color (color.r, color.g, color.b, alpha);
    }
}
