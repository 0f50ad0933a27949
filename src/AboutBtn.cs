/*
 * Swaps the button sprite between normal and selected while it is held and plays a click on press.
 * Releasing it over its own collider switches to the About scene.
 */
using UnityEngine;

public class AboutBtn : MonoBehaviour {

  private SoundScript _soundScript;
  private SpriteRenderer spriteRenderer;
  public Sprite spriteNormal;
  public Sprite spriteSelected;

  void Awake() {
    spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
    spriteRenderer.sprite = spriteNormal;
    _soundScript = SoundScript.GetInstance();
  }

  void OnMouseDown() {
    spriteRenderer.sprite = spriteSelected;
    _soundScript.Play("click");
  }

  void OnMouseUp() {
    spriteRenderer.sprite = spriteNormal;

    // Releasing after dragging off the button only restores the sprite, so the scene change needs
    // both press and release on this collider.
    if(Utils.CheckHitThisCollider(this) == false)
      return;

    SceneChange.FromSomeSceneToAbout();
  }
}
