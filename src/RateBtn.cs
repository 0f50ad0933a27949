/*
 * Yes/no button of the rating screen: numberOfButton 0 is No, 1 is Yes, and the default -1 ignores
 * input. Pressing swaps to the pressed sprite and clicks. Releasing restores the sprite and, when
 * the pointer is still over this collider, passes the number to RateScene.Process, which gives it
 * meaning from the current dialogue state.
 */
using UnityEngine;

public class RateBtn : MonoBehaviour {
        private SpriteRenderer spriteRenderer;
        private SoundScript _soundScript;
        public int numberOfButton = -1;

        void Start() {
            spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
            _soundScript = SoundScript.GetInstance();
        }

        void OnMouseDown() {
            if (numberOfButton == -1) { return; }
            
            if (numberOfButton == 0) { Utils.ChangeSprite(spriteRenderer, RateSpritesEnum.no_button_e);}
            if (numberOfButton == 1) { Utils.ChangeSprite(spriteRenderer, RateSpritesEnum.yes_button_e); }
            _soundScript.Play("click");
        }

        void OnMouseUp() {
            if (numberOfButton == -1) { return; }

            if (numberOfButton == 0) { Utils.ChangeSprite(spriteRenderer, RateSpritesEnum.no_button); }
            if (numberOfButton == 1) { Utils.ChangeSprite(spriteRenderer, RateSpritesEnum.yes_button); }

            if (!Utils.CheckHitThisCollider(this)) { return; }
            RateScene.Process(numberOfButton);
        }
    }
