/*
 * A board piece in the laser puzzle. It holds a grid position, rotation and hint flags, switches
 * between active and inactive foreground sprites, and wraps each direct child named "Laser" as a
 * LazerPort. Start reads the layer, the sprites and the collider size, then calls
 * UpdateByRotation. UpdateByRotation takes each port's direction from that child's current
 * position, so it must be called again after the piece turns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LazerGameObj : MonoBehaviour
{
    private Vector2 _gameFieldPos;

    private LazerPort[] _ownPorts;

    /// <summary>
    /// Looked up in Start, since the engine refuses NameToLayer while a component is constructed.
    /// </summary>
    public int LayerLaserMask;

    private SpriteRenderer _inactive;
    private SpriteRenderer _active;

    private bool _isActive;

    /// <summary>
    /// Collider size, copied once in Start; it stays zero until then.
    /// </summary>
    private Vector2 _bounds;

    public GameObjType Type;

    public event EventHandler PositionChanged;
    public int Rotation { get; set; }

    public ObjectType ObjectType { get; set; }

    public int IncomigLazers { get; set; }

    public Vector2 GamePosition
    {
        get
        {
            return _gameFieldPos;
        }
        set
        {
            if (value != _gameFieldPos)
            {
                _gameFieldPos = value;
                // Copying the handler to a local means a subscriber that detaches between the null
                // check and the call does not cause a null call; the event args are passed as
                // null.
                var hndlr = PositionChanged;
                if (hndlr != null)
                {
                    hndlr(this, null);
                }
            }
        }
    }

    public IEnumerable<LazerPort> Ports
    {
        get
        {
            return _ownPorts;
        }
    }

    public int RequiresLasers;

    public bool IsMoveable;


    public bool IsActive
    {
        get
        {
            return _isActive;
        }
        set
        {
            if (value != _isActive)
            {
                _isActive = value;

                // The sprites are only looked up in Start. A change before then, or on a piece
                // that lacks either child, updates only the flag.
                if (_inactive != null && _active != null)
                {
                    if (value)
                    {
                        _inactive.enabled = false;
                        _active.enabled = true;
                        _active.transform.localScale = new Vector3(1, 1, 1);
                    }
                    else
                    {
                        _inactive.enabled = true;
                        _active.enabled = false;
                        _inactive.transform.localScale = new Vector3(1, 1, 1);
                    }
                }
            }
        }
    }

    public Vector2 Bounds
    {
        get
        {
            return _bounds;
        }
    }

    // Use this for initialization
    void Start()
    {
        LayerLaserMask = LayerMask.NameToLayer("SpriteLazerAction");
        gameObject.layer = LayerLaserMask;
        _active = GetSpriteRenderer("NotRotatedElements/ElemForegroundActive");
        _inactive = GetSpriteRenderer("NotRotatedElements/ElemForegroundInactive");

        // The piece needs a BoxCollider2D; without one GetComponent returns null and this line
        // throws.
        _bounds = GetComponent<BoxCollider2D>().size;
        UpdateByRotation();
    }

    public void UpdateTextures()
    {
        foreach(var p in Ports)
        {
        }
    }

    public void UpdateByRotation()
    {
        // The old ports are switched off first. This hides their beams and destroys any extra ray
        // objects they made before the new wrappers replace them.
        if (_ownPorts != null)
            _ownPorts.ToList().ForEach(op => op.Off());
        // Each direct child named "Laser" becomes a port whose direction is the normalised offset
        // from the piece centre to that child, with z set to 0. A child straight to the right
        // gives (1, 0, 0).
        _ownPorts =
            (from Transform pos in transform
             where pos.gameObject.name == "Laser"
             select new LazerPort(pos.gameObject, new Vector3((pos.position - transform.position).normalized.x, (pos.position - transform.position).normalized.y, 0), this, GameField.IsXRayLevel)).ToArray();
        UpdateTextures();

        if(name.Contains("StacionarMirrorAngle"))
        {
            var shadow = gameObject.transform.FindChild("NotRotatedElements/ElemShadow").transform.GetComponent<SpriteRenderer>();
            // The C# remainder keeps the sign, so −90 % 360 is −90, which the next line maps to
            // 270. Any other normalised angle, including 0, falls to the default shadow.
            var rotationNorm = Rotation % 360;
            rotationNorm = rotationNorm < 0 ? 360 + rotationNorm : rotationNorm;
            switch (rotationNorm)
            {
                case 90:
                    shadow.sprite = Resources.Load("Textures/Levels/mirror_shadow_1", typeof(Sprite)) as Sprite;
                    break;
                case 180:
                    shadow.sprite = Resources.Load("Textures/Levels/mirror_shadow_2", typeof(Sprite)) as Sprite;
                    break;
                case 270:
                    shadow.sprite = Resources.Load("Textures/Levels/mirror_shadow_3", typeof(Sprite)) as Sprite;
                    break;
                default:
                    shadow.sprite = Resources.Load("Textures/Levels/mirror_shadow_default", typeof(Sprite)) as Sprite;
                    break;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    private SpriteRenderer GetSpriteRenderer(string path)
    {
        // Returns null when the child path is absent, which the IsActive setter tolerates.
        var transform = this.transform.FindChild(path);
        if (transform != null)
        {
            return transform.gameObject.GetComponent<SpriteRenderer>();
        }
        return null;
    }
}
