/*
 * On press, leaves the advert scene for the main menu and plays a click sound.
 */
using UnityEngine;

public class AdvertAppturboBigBtn : MonoBehaviour
{
    private SoundScript _soundScript;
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
