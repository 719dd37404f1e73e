/*
 * Shows the average frame rate over each span of at least one second, plus the managed memory in
 * kilobytes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour {
	
	private int frames;
	private float timeAccum;
	
	private Text text;


	private void Start()
	{
		text = this.GetComponent<Text>();
	}

	private void Update()
	{
		timeAccum += Time.deltaTime;
		frames ++;
		
		long memory = GC.GetTotalMemory(true);
		memory /= 1024;
		
		if(timeAccum >= 1)
		{
			// For example, 61 frames over 1.02 s shows about 59.8 FPS.
			text.text = String.Empty + (frames / timeAccum) + "FPS\nMemory ussage: " + memory + "KB";
			frames = 0;
			timeAccum = 0;
		}
	}
}
