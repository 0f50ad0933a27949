/*
 * Drives one calendar button: it shows a sprite chosen by a numeric code and raises pressed-down
 * and pressed-up events that carry its num. The navigation codes 100, -100 and 111 always use the
 * plain pressed and normal sprites, while day cells choose theirs from SpriteIndex. A button with
 * IsEnabled false ignores presses only when CanDisabled is set.
 */
using UnityEngine;
using System;

/// <summary>
/// Controller for concrete day button
/// </summary>
public class CalendarDayButton : MonoBehaviour {
  /// <summary>
  /// Sent with both events; Calendar reads it as a navigation code or as the cell position of a
  /// day.
  /// </summary>
  public Int32 num = 0;

  private SoundScript soundScript;
  private SpriteRenderer spriteRenderer;

  public Sprite DisabledBtn;
  public Sprite ClosedBtn;
  public Sprite NormalBtn;
  public Sprite PressedBtn;
  public Sprite NormalPassedBtn;
  public Sprite PressedPassedBtn;

  private Boolean isEnabled;
  private Int32 spriteIndex;

  public event MonthChangeButtonPressed eventButtonPressedDown;
  public event MonthChangeButtonPressed eventButtonPressedUp;

  public Boolean IsEnabled {
    get;
    set;
  }
  public Int32 SpriteIndex {
    get {
      return spriteIndex;
    }
    set {
      // Before Awake has found the renderer, only the value is stored and no sprite changes.
      if(spriteRenderer != null) {
        switch(value) {
          case 1: // --day level is not passed yet
            spriteRenderer.sprite = NormalBtn;
            break;
          case 2: // --day level is passed
            spriteRenderer.sprite = NormalPassedBtn;
            break;
          case 3: // --don't accessible
            spriteRenderer.sprite = ClosedBtn;
            break;
          case 0: // --doesn't exist
          default:
            spriteRenderer.sprite = DisabledBtn;
            break;
        }
      }

      spriteIndex = value;
    }
  }

  public Boolean CanDisabled;

  void Awake() {
    spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
    soundScript = SoundScript.GetInstance();
    IsEnabled = false;
    spriteIndex = 0;
  }

  void OnMouseDown() {
    soundScript.Play("click");
    // The click sound plays even on a disabled button.
    if(IsEnabled || CanDisabled == false) {
      spriteRenderer.sprite = GetDownSprite();
      if(eventButtonPressedDown != null) {
        eventButtonPressedDown(num);
      }
    }
  }

  void OnMouseUp() {
    if(IsEnabled || CanDisabled == false) {
      spriteRenderer.sprite = GetUpSprite();
      // Releasing outside the collider cancels the up event, and in that case also skips the
      // purchase check below.
      if(Utils.CheckHitThisCollider(this) == false)
        return;
      if(eventButtonPressedUp != null) {
        eventButtonPressedUp(num);
      }
    }

    // A locked day (code 3) opens the purchase scene on release even when the button is disabled.
    if(SpriteIndex == 3) {
      SceneChange.FromCalendarToPurchaseCalendar();
    }
  }

  private Sprite GetDownSprite() {
    if(num == 100 || num == - 100 || num == 111) {
      return PressedBtn;
    }

    // Codes 0, 3 and -1 fall to the disabled sprite, so those cells show no pressed state.
    switch(SpriteIndex) {
      case 1:
        return PressedBtn;
      case 2:
        return PressedPassedBtn;
      default:
        return DisabledBtn;
    }
  }

  private Sprite GetUpSprite() {
    if(num == 100 || num == - 100 || num == 111) {
      return NormalBtn;
    }

    switch(SpriteIndex) {
      case 1:
        return NormalBtn;
      case 2:
        return NormalPassedBtn;
      default:
        return DisabledBtn;
    }
  }

}
