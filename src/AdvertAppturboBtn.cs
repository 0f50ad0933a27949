/*
 * Pressing this button returns from the advert scene to the main menu with a click sound.
 */
using UnityEngine;

public class AdvertAppturboBtn : MonoBehaviour
{
    private SoundScript _soundScript;
	// Use this for initialization
	void Start () 
    {
        _soundScript = SoundScript.GetInstance();
	}

    void OnMouseDown()
    {
        SceneChange.FromAdvertToMainMenu();

        _soundScript.Play("click");
    }
}
