/*
 * Small menu button next to a chapter button that opens that chapter's level list. For an
 * unavailable chapter, Start turns off both this script and its sprite.
 */
using Assets.Scripts.Common;
using UnityEngine;
public class LevelsBtnMenu : MonoBehaviour
{
    private SoundScript soundScript;

    public ChapterId ChapterId;

    private bool levelChapterEnabled;
    private SpriteRenderer spriteRenderer;

    public ChapterId GetChapterId()
    {
        return ChapterId;
    }

    void Awake()
    {
        soundScript = SoundScript.GetInstance();
        spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
    }

    void Start()
    {
        levelChapterEnabled = LevelsManager.Instance.IsChapterAvailable(ChapterId);
        if (!levelChapterEnabled)
        {
            // The mouse handlers also check levelChapterEnabled, so presses on a locked chapter do
            // nothing.
            enabled = false;
            spriteRenderer.enabled = false;
        }
    }

    void OnMouseDown()
    {
        if (!levelChapterEnabled)
            return;

        soundScript.Play("click");
        Utils.ChangeSprite(spriteRenderer, MainMenuSpritesEnum.main_button_menu_e);
    }

    void OnMouseUp()
    {
        if (!levelChapterEnabled)
            return;

        // The sprite is restored before the hit test, so a release dragged off the button still
        // resets it.
        Utils.ChangeSprite(spriteRenderer, MainMenuSpritesEnum.main_button_menu);

        if (Utils.CheckHitThisCollider(this))
            SceneChange.FromMainMenuToLevelMenu(ChapterId);
    }
}
