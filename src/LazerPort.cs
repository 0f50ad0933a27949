/*
 * Wraps one "Laser" child of a piece as a port with an axis-aligned direction and three child
 * sprites. On stretches the ray sprite from the port to a target and moves the collision sprite
 * there. On2 does the same with a second ray and collision sprite, cloned once and starting at the
 * board edge behind the port. Off hides the port and destroys those clones. X-ray levels use other
 * textures and a doubled ray width.
 */
using System;
using UnityEngine;

public class LazerPort
{
	private readonly GameObject 	_lazerObj;
	private readonly GameObject 	_ray;
	private readonly GameObject 	_rayCollision;
    private readonly GameObject 	_rayEmit;
    private readonly LazerGameObj   _ownObj;

	private readonly Vector3		_defScale;

    // добавочный луч
    public GameObject _ray2;
    // добавочный луч коллизии 
    private GameObject  _rayCollision2;

    public LazerPort(GameObject obj, Vector3 direction, LazerGameObj ownObj, bool isXRayPresent)
    {
        if (obj == null)
        {
            throw new ArgumentNullException("obj");
        }
        _lazerObj = obj;
		// A zero scale hides the port and its child sprites until On is called.
		_lazerObj.transform.localScale = Vector3.zero;

		// Each component is rounded, then reduced to −1, 0 or 1, so (0.7, 0.7) becomes (1, 1) and
		// (0.4, 0.9) becomes (0, 1).
		Direction = new Vector2(DirectionValue(Math.Round(direction.normalized.x)), 
                        DirectionValue(Math.Round(direction.normalized.y)));
        if ((Direction.x != 0 && Math.Abs(Direction.x) != 1) ||
            (Direction.y != 0 && Math.Abs(Direction.y) != 1))
		{
            throw new ArgumentException("Direction");
        }

        State = PortState.Inactive;
        _ownObj = ownObj;

		// FindChild returns null for a missing child, so the port object must have children named
		// "ray", "rayCollision" and "rayEmit" or .gameObject throws.
		_ray = obj.transform.FindChild("ray").gameObject;
		_rayCollision = obj.transform.FindChild("rayCollision").gameObject;
		_rayEmit = obj.transform.FindChild("rayEmit").gameObject;

        _ray.transform.localScale = new Vector3(0.5f, 1);
		// This half-width scale is the base that On and On2 multiply by RayWidth.
		_defScale = _ray.transform.localScale;

        _ray.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
        _rayCollision.GetComponent<SpriteRenderer>().sortingLayerName = "Default";

        _ray.GetComponent<SpriteRenderer>().sortingOrder = 5;
        _rayCollision.GetComponent<SpriteRenderer>().sortingOrder = 8;

        PostCreate(isXRayPresent);
	}

	public Vector3 GlobalPos
	{
		get
		{
			return _ray.transform.position;
		}
	}
	public Vector3 GlobalPosTo
	{
		get
		{
		    return _ray.transform.position + new Vector3(Direction.x, Direction.y) * 10;	
		}
	}
	
	private float DirectionValue(double value)
	{
		return value == 0 ? 0 : (value > 0 ? 1 : -1);
	}
	
    public void PostCreate(bool isXRayPresent)
    {
        // Only clones that already exist are retextured here. Clones made later by On2 copy the
        // current ray, so they carry its x-ray sprite.
        if (isXRayPresent)
        {
            _ray.GetComponent<SpriteRenderer>().sprite = Resources.Load("Textures/Levels/ray_rentgen", typeof(Sprite)) as Sprite;
            _rayCollision.GetComponent<SpriteRenderer>().sprite = Resources.Load("Textures/Levels/rayCollision_rentgen", typeof(Sprite)) as Sprite;
            _rayEmit.GetComponent<SpriteRenderer>().sprite = Resources.Load("Textures/Levels/rayEmit_rentgen", typeof(Sprite)) as Sprite;

            if (_ray2)
            {
                _ray2.GetComponent<SpriteRenderer>().sprite = Resources.Load("Textures/Levels/ray_rentgen", typeof(Sprite)) as Sprite;
                
            }

            if (_rayCollision2)
            {
                _rayCollision2.GetComponent<SpriteRenderer>().sprite = Resources.Load("Textures/Levels/rayCollision_rentgen", typeof(Sprite)) as Sprite;
            }
        }
    }

	public Vector2 Direction { get; private set; }

	protected int RayWidth
	{
		get
		{
			// The width multiplier is read anew on each On or On2 call.
			return GameField.IsXRayLevel ? 2 : 1;
		}
	}

	public PortState State { get; set; }

    public void On2(Vector3 target, bool showCoollision)
    {
        // The clones are made once and reused across calls until Off destroys them.
        if (_ray2 == null)
        {
            _ray2 = UnityEngine.Object.Instantiate(_ray, _ray.transform.position, _ray.transform.rotation) as GameObject;
        }
        _ray2.name = "ray2";
       
        if (_rayCollision2 == null) 
        {
            _rayCollision2 = UnityEngine.Object.Instantiate(_rayCollision) as GameObject;
        }
        _rayCollision2.name = "rayCollision2";
        _ray2.transform.parent = _ray.transform.parent;
        // The clone keeps its coordinate across the beam axis and starts at ±10 along it, on the
        // side opposite the direction. A port facing +x starts its second ray at x = −10.
        var x = Direction.y != 0 ? _ray2.transform.position.x : (Direction.x == 1 ? -10 : 10);
        var y = Direction.x != 0 ? _ray2.transform.position.y : (Direction.y == 1 ? -10 : 10);
        _ray2.transform.position = new Vector3(x, y, _ray2.transform.position.z);
        _rayCollision2.transform.parent = _rayCollision.transform.parent;
        _ray2.transform.localScale = _defScale*RayWidth;
        // This is the sprite height in world units, negated and scaled by the piece and its
        // parent's y scale, so the piece must have a parent. A height of 1 with scales 0.5 and 2
        // gives −1, so a target 3 units away yields a y scale of −3.
        var localHeight = -_ray2.GetComponent<SpriteRenderer>().sprite.bounds.size.y * _ownObj.transform.localScale.y * _ownObj.transform.parent.transform.localScale.y;
        var distRatio = (new Vector2(target.x, target.y) - new Vector2(_ray2.transform.position.x, _ray2.transform.position.y)).magnitude / localHeight;
        _ray2.transform.localScale = new Vector3(_ray2.transform.localScale.x, distRatio, _ray2.transform.localScale.z);
        _rayCollision2.GetComponent<SpriteRenderer>().enabled = showCoollision;
        _rayCollision2.transform.position = target;
    }
	
	public void On(Vector3 target, bool showCoollision)
	{
        // Marks the port as a laser source and restores the scale that the constructor and Off set
        // to zero.
        State = PortState.LaserSource;
        _lazerObj.transform.localScale = new Vector3(1, 1, 1);
		_ray.transform.localScale = _defScale*RayWidth;
		var localHeight = -_ray.GetComponent<SpriteRenderer>().sprite.bounds.size.y*_ownObj.transform.localScale.y* _ownObj.transform.parent.transform.localScale.y;
		var distRatio = (new Vector2(target.x, target.y) - new Vector2(_ray.transform.position.x, _ray.transform.position.y)).magnitude/localHeight;
		_ray.transform.localScale = new Vector3(_ray.transform.localScale.x, distRatio, _ray.transform.localScale.z);
        _rayCollision.GetComponent<SpriteRenderer>().enabled = showCoollision;
        _rayCollision.transform.position = target;
	}
	
    public void Off()
    {
        State = PortState.Inactive;
		_lazerObj.transform.localScale = Vector3.zero;
        // Only the clones are destroyed. The main ray objects persist, hidden by the zero scale.
        if (_ray2 != null)
        {
            UnityEngine.Object.Destroy(_ray2);
            _ray2 = null;
        }
        if (_rayCollision2 != null)
        {
            UnityEngine.Object.Destroy(_rayCollision2);
            _rayCollision2 = null;
        }
    }

    public LazerGameObj Owner
    {
        get
        {
            return _ownObj;
        }
    }
}
