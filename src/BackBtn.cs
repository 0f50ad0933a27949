/*
 * Back button that swaps between normal and pressed sprites and plays a click on press. On a
 * release over its own collider it calls whatever EndSceneFunc the current scene has assigned.
 */
using UnityEngine;

public class BackBtn : MonoBehaviour {
  public delegate void EndScene();

  private SoundScript _soundScript;
  private SpriteRenderer spriteRenderer;
  public Sprite NormalBtn;
  public Sprite PressedBtn;

  /// <summary>
  /// Left null, a release does nothing beyond restoring the sprite; scene controllers such as
  /// CalendarScene set it in Start.
  /// </summary>
  public EndScene EndSceneFunc {
    get;
    set;
  }

  void Start() {
    _soundScript = SoundScript.GetInstance();
  }

  void Awake() {
    spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
    spriteRenderer.sprite = NormalBtn;
  }

  void OnMouseDown() {
    spriteRenderer.sprite = PressedBtn;
    _soundScript.Play("click");
  }

  void OnMouseUp() {
    spriteRenderer.sprite = NormalBtn;

    if(Utils.CheckHitThisCollider(this) == false)
      return;

    if(EndSceneFunc != null) {
      EndSceneFunc();
    }
  }
}
