using Assets.Scripts.Common;
using UnityEngine;

/// <summary>
/// Play button for one level; indexes outside zero to twenty are hidden and ignore input.
/// </summary>
public class LevelMenuScript : MonoBehaviour
{
    private SoundScript _soundScript;
    /// <summary>
    /// Static sprites are read once from named scene objects and shared by all instances, even
    /// across scene loads.
    /// </summary>
    private static Sprite spritePlay = null;
    private static Sprite spritePlayPressed = null;
    private static Sprite spritePlayNext = null;
    private static Sprite spritePlayNextPressed = null;
    private static Sprite spriteLock = null;

    public int btnNumLevel = 0;
    public GameObject conn = null;

    private Level _level;
    private bool _isLocked;
    void Start()
    {
        // Only a button in range (0 to 20) has a level; one in range past the level list still fails here.
        if (IsValidLevelIndex())
        {
            _level = LevelsManager.Instance.GetLevels(SceneSharingInfo.CurrentChapter)[btnNumLevel];
            _isLocked = LevelsManager.Instance.IsLevelLocked(_level);
        }
        _soundScript = SoundScript.GetInstance();

        GameObject go;
        SpriteRenderer sr;
        if (spriteLock == null)
        {
            // Find returns null if the object is missing, which then throws on the next line.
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
            this.renderer.enabled = false;
            // Unlike the branch above, conn is not checked for null here.
            conn.renderer.enabled = false;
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

        if (!Utils.CheckHitThisCollider(this))
            return;

        SceneChange.FromLevelMenuToGame(_level);
    }

    void Update()
    {

    }

    private bool IsValidLevelIndex()
    {
        // Valid range is 0 to 20 inclusive.
        return !(btnNumLevel < 0 || btnNumLevel > 20);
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
