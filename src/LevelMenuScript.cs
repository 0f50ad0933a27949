/*
 * Drives one Play button of the level menu, chosen by position in the current chapter's level
 * list. Start resolves the level and its lock state once and loads shared sprites from template
 * objects in the scene. It then shows a lock or play sprite, or hides the button and its
 * connector. The mouse handlers swap between pressed and normal sprites and start the level on a
 * release over the button.
 */
using Assets.Scripts.Common;
using UnityEngine;

/// <summary>
/// Play button for one level; indexes outside zero to twenty or past the chapter's levels are hidden
/// and ignore input.
/// </summary>
public class LevelMenuScript : MonoBehaviour
{
    private SoundScript _soundScript;
    /// <summary>
    /// These are static, so the first Start in the process fills them from scene objects, and later
    /// instances and scene loads reuse them.
    /// </summary>
    private static Sprite spritePlay = null;
    private static Sprite spritePlayPressed = null;
    private static Sprite spritePlayNext = null;
    private static Sprite spritePlayNextPressed = null;
    private static Sprite spriteLock = null;

    public int btnNumLevel = 0;
    /// <summary>
    /// Connector object whose renderer is shown only for an in-range, unlocked level. It may be
    /// left null.
    /// </summary>
    public GameObject conn = null;

    private Level _level;
    private bool _isLocked;
    void Start()
    {
        // Only a button in range has a level.
        if (IsValidLevelIndex())
        {
            // Indexes the level list by position, not by a level's Index property.
            _level = LevelsManager.Instance.GetLevels(SceneSharingInfo.CurrentChapter)[btnNumLevel];
            // The lock state is read only here, so later changes take effect only when a new
            // instance starts.
            _isLocked = LevelsManager.Instance.IsLevelLocked(_level);
        }
        _soundScript = SoundScript.GetInstance();

        GameObject go;
        SpriteRenderer sr;
        if (spriteLock == null)
        {
            // Each template object must exist in the scene the first time this runs. Otherwise
            // GameObject.Find returns null and the next line throws.
            go = GameObject.Find("SpriteLock");
            sr = go.transform.GetComponent<SpriteRenderer>();
            spriteLock = sr.sprite;
        }

        if (spritePlay == null)
        {
            go = GameObject.Find("SpritePlay");
            sr = go.transform.GetComponent<SpriteRenderer>();
            spritePlay = sr.sprite;
        }

        if (spritePlayPressed == null)
        {
            go = GameObject.Find("SpritePlayPressed");
            sr = go.transform.GetComponent<SpriteRenderer>();
            spritePlayPressed = sr.sprite;
        }

        if (spritePlayNext == null)
        {
            go = GameObject.Find("SpritePlayNext");
            sr = go.transform.GetComponent<SpriteRenderer>();
            spritePlayNext = sr.sprite;
        }

        if (spritePlayNextPressed == null)
        {
            go = GameObject.Find("SpritePlayNextPressed");
            sr = go.transform.GetComponent<SpriteRenderer>();
            spritePlayNextPressed = sr.sprite;
        }

        if (IsValidLevelIndex())
        {
            sr = transform.GetComponent<SpriteRenderer>();
            sr.sprite = _isLocked ? spriteLock : GetPlaySprite(false);

            if (conn != null)
            {
                conn.renderer.enabled = !_isLocked;
            }
        }
        else
        {
            // Out-of-range buttons have no level, so they are hidden together with their
            // connector.
            this.renderer.enabled = false;
            if (conn != null)
            {
                conn.renderer.enabled = false;
            }
        }
    }

    void OnMouseDown()
    {
        if (!IsValidLevelIndex())
            return;

        if (_isLocked)
            return;

        _soundScript.Play("click");
        SpriteRenderer sr = transform.GetComponent<SpriteRenderer>();
        sr.sprite = GetPlaySprite(true);
    }

    void OnMouseUp()
    {
        if (!IsValidLevelIndex())
            return;

        if (_isLocked)
            return;

        SpriteRenderer sr = transform.GetComponent<SpriteRenderer>();
        sr.sprite = GetPlaySprite(false);

        // A release away from the button restores the sprite but starts nothing.
        if (!Utils.CheckHitThisCollider(this))
            return;

        SceneChange.FromLevelMenuToGame(_level);
    }

    void Update()
    {

    }

    /// <summary>
    /// For example, with 12 levels in the chapter, btnNumLevel 15 is invalid. With 30 levels, 21 is
    /// invalid because of the cap at 20.
    /// </summary>
    private bool IsValidLevelIndex()
    {
        // Valid range is 0 to 20 inclusive, within the chapter's level list.
        return !(btnNumLevel < 0 || btnNumLevel > 20) && btnNumLevel < LevelsManager.Instance.GetLevels(SceneSharingInfo.CurrentChapter).Length;
    }

    Sprite GetPlaySprite(bool isPressed)
    {
        if (!isPressed)
            return spritePlay;

        if (isPressed)
            return spritePlayPressed;

        return spritePlay;
    }
}
