/*
 * Drives one button of the level-completed menu, chosen by numberOfButton: 0 next level, 1 exit, 2
 * replay. Start copies the normal and pressed sprites from six named scene objects into static
 * fields shared by all instances. Pressing plays a click and shows the pressed sprite; releasing
 * restores the normal sprite and runs the action only if the pointer is still over this collider.
 * Each instance also polls Escape to return to the level menu.
 */
using UnityEngine;
using Assets.Scripts.Common;

public class LevelCompletedMenu : MonoBehaviour
{
    public int numberOfButton;
    /// <summary>
    /// Static, so every button instance writes and reads the same six sprites; each instance's
    /// Start loads all of them again.
    /// </summary>
    static Sprite spriteButtonExit = null;
    static Sprite spriteButtonExitPressed;
    static Sprite spriteButtonNextLevel;
    static Sprite spriteButtonNextLevelPressed;
    static Sprite spriteButtonReplay;
    static Sprite spriteButtonReplayPressed;
    private SoundScript _soundScript;

    // Use this for initialization
    void Start()
    {
        _soundScript = SoundScript.GetInstance();
        // GameObject.Find returns only active objects, so all six sprite holders must exist and be
        // active when Start runs.
        GameObject go = GameObject.Find("SpriteButtonExit");
        SpriteRenderer sr = go.transform.GetComponent<SpriteRenderer>();
        spriteButtonExit = sr.sprite;
        go = GameObject.Find("SpriteButtonExitPressed");
        sr = go.transform.GetComponent<SpriteRenderer>();
        spriteButtonExitPressed = sr.sprite;

        go = GameObject.Find("SpriteButtonNextLevel");
        sr = go.transform.GetComponent<SpriteRenderer>();
        spriteButtonNextLevel = sr.sprite;
        go = GameObject.Find("SpriteButtonNextLevelPressed");
        sr = go.transform.GetComponent<SpriteRenderer>();
        spriteButtonNextLevelPressed = sr.sprite;

        go = GameObject.Find("SpriteButtonReplay");
        sr = go.transform.GetComponent<SpriteRenderer>();
        spriteButtonReplay = sr.sprite;
        go = GameObject.Find("SpriteButtonReplayPressed");
        sr = go.transform.GetComponent<SpriteRenderer>();
        spriteButtonReplayPressed = sr.sprite;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneChange.FromWinMenuToLevelMenu();
        }

    }

    private void OnMouseDown()
    {
        _soundScript.Play("click");
        SpriteRenderer sr = transform.GetComponent<SpriteRenderer>();
        sr.sprite = GetSpriteAtNum(numberOfButton, true);
    }

    private void OnMouseUp()
    {
        SpriteRenderer sr = transform.GetComponent<SpriteRenderer>();
        sr.sprite = GetSpriteAtNum(numberOfButton, false);
        // Releasing outside the button cancels: the sprite still resets, but no action runs.
        if (!Utils.CheckHitThisCollider(this))
            return;
        // Any number other than 0, 1 or 2 triggers nothing.
        switch (numberOfButton)
        {
            case 0:
                LevelCompletedAction.NextLevel();
                break;
            case 1:
                LevelCompletedAction.Exit();
                break;
            case 2:
                LevelCompletedAction.Replay();
                break;
        }

    }

    /// <summary>
    /// Returns null for an unknown number, which leaves the renderer with no sprite.
    /// </summary>
    private Sprite GetSpriteAtNum(int num, bool isPressed)
    {
        switch (num)
        {
            case 0:
                return isPressed ? spriteButtonNextLevelPressed : spriteButtonNextLevel;
            case 1:
                return isPressed ? spriteButtonExitPressed : spriteButtonExit;
            case 2:
                return isPressed ? spriteButtonReplayPressed : spriteButtonReplay;
        }
        return null;
    }
}
