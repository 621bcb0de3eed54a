/*
 * Sets Lobi recording to full microphone volume and game sound at 0.2, then starts or stops
 * capturing.
 */
using UnityEngine;
using Kayac.Lobi.SDK;

public class RecWrapper
{
	void StartRecoding()
	{
		LobiRecBridge.SetMicEnable(true);
	
		LobiRecBridge.SetMicVolume(1);
	
		LobiRecBridge.SetGameSoundVolume(0.2f);
	
		LobiRecBridge.SetCapturePerFrame(3);
	
		LobiRecBridge.StartCapturing();
	}
	
	void StopRecoding()
	{
		LobiRecBridge.StopCapturing ();
	}
}
