/*
 * A coroutine started in Start samples the frame count and real time every frequency seconds. It
 * writes the rounded rate to the UILabel, so 30 frames in 0.5 seconds shows "60 fps".
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class FPSCounter : MonoBehaviour
{
	public float frequency = 0.5f;
	public int FramesPerSec{ get; protected set; }

	void Start() 
	{
		StartCoroutine(FPS());
	}
	
	IEnumerator FPS() 
	{
		// Infinite loop executed every "frequency" secs.
		while (true) 
		{
			// Update the FPS
			int lastFrameCount = Time.frameCount;
			float lastTime = Time.realtimeSinceStartup;
			yield return new WaitForSeconds(frequency);
			
			float timeSpan = Time.realtimeSinceStartup - lastTime;
			int frameCount = Time.frameCount - lastFrameCount;
			
			// Display it
			FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
			GetComponent<UILabel>().text = FramesPerSec.ToString() + " fps";
		}
	}
}
