/*
 * Animation event handlers: StartBlick starts the step animation, while StopBlick does nothing.
 */
using UnityEngine;

public class StepEvents : MonoBehaviour {
	public StepEvents()
	{}
	
	public void StartBlick(float time)
	{
		MainSceneScript.startStepAnimation();
	}
	
	public void StopBlick(float time)
	{
	}
}
