/*
 * StartBlick holds off the main scene's FPS slowing under the key "Blick", and StopBlick lifts
 * that hold.
 */
using UnityEngine;

public class BlickEvents : MonoBehaviour
{
    public void StartBlick(float time)
    {
        MainSceneScript.canNotSlowFPS("Blick");
    }

    public void StopBlick(float time)
    {
        MainSceneScript.canSlowFPS("Blick");
    }

    public void Dummy(float time)
    {
    }
}
