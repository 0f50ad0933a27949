/*
 * Plays a completion effect. While rotate is true, Update orbits firstFire around this object
 * until its z angle wraps, then plays a sound, stops, and starts nextFire and nextFire2 at the
 * center. After activateTime seconds it hides every sprite under the parent and shows
 * activateSprite. LazerLogic sets rotate on a receiver's FinalFireEffect child when the level is
 * won.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour
{
    private SoundScript _soundScript;
    public float speed = 500f;
    public ParticleSystem firstFire;
    public ParticleSystem nextFire;
    public ParticleSystem nextFire2;
    public float activateTime = 0.5F;
    /// <summary>
    /// Zero means no reveal is pending; set to Time.time when the orbit ends.
    /// </summary>
    protected float startTime = 0f;
    public SpriteRenderer activateSprite;
    protected bool _rotate = false;
    protected Vector3 axis = new Vector3(0, 0, 1);
    /// <summary>
    /// Unity reports localEulerAngles in [0, 360), so the -1 start can never trip the wrap test on
    /// the first frame.
    /// </summary>
    protected float zLastAngle = -1f;

    // Use this for initialization
    void Start()
    {
        _soundScript = SoundScript.GetInstance();

        if (firstFire != null)
        {
            // Each particle system is moved to the Foreground sorting layer and hidden until the
            // sequence needs it.
            firstFire.renderer.sortingLayerName = "Foreground";
            firstFire.gameObject.SetActive(false);
        }
        if (nextFire != null)
        {
            nextFire.renderer.sortingLayerName = "Foreground";
            nextFire.gameObject.SetActive(false);
        }
        if (nextFire2 != null)
        {
            nextFire2.renderer.sortingLayerName = "Foreground";
            nextFire2.gameObject.SetActive(false);
        }
        activateSprite.enabled = false;
    }

    public bool rotate
    {
        get
        {
            return _rotate;
        }
        // Turning on activates and plays firstFire; turning off only stops it and leaves its
        // object active.
        set
        {
            _rotate = value;
            if (firstFire != null && value)
            {
                firstFire.gameObject.SetActive(true);
                firstFire.Play();
            }
            else if (firstFire != null)
                firstFire.Stop();
        }
    }


    public void Update()
    {
        if (rotate)
        {
            Transform parent = transform;
            if(parent != null)
                firstFire.transform.RotateAround(parent.position, axis, speed * Time.deltaTime);
            // One full turn shows as the angle dropping, e.g. 350 then 10 after crossing 360.
            // Example: speed 500 at 60 fps moves about 8.3 degrees a frame, so a turn takes about
            // 0.72 s.
            if (firstFire.transform.localEulerAngles.z < zLastAngle)
            {
                _soundScript.Play("bomb");
                this.rotate = false;
                zLastAngle = -1f;

                // Follow-up particles restart at this object's center and only when stopped.
                if (nextFire != null && nextFire.isStopped)
                {
                    nextFire.transform.localPosition = new Vector3(0f, 0f, nextFire.transform.localPosition.z);
                    nextFire.gameObject.SetActive(true);
                    nextFire.Play();
                }
                if (nextFire2 != null && nextFire2.isStopped)
                {
                    nextFire2.transform.localPosition = new Vector3(0f, 0f, nextFire2.transform.localPosition.z);
                    nextFire2.gameObject.SetActive(true);
                    nextFire2.Play();
                }
                startTime = Time.time;
            }
            else
            {
                zLastAngle = firstFire.transform.localEulerAngles.z;
            }
        }
        // Fires once, activateTime after the wrap; resetting startTime to 0 stops it repeating.
        // activateSprite is enabled after the hide so it stays visible even if it sits under the
        // parent.
        if (startTime > 0 && Time.time - startTime > activateTime)
        {
            HideParentSprites();
            activateSprite.enabled = true;
            startTime = 0f;
        }
    }

    protected void HideParentSprites()
    {
        // GetComponentsInChildren includes the parent's own renderer and those of its active
        // descendants.
        SpriteRenderer[] sss = transform.parent.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sr in sss)
        {
            sr.enabled = false;
        }
    }
}
