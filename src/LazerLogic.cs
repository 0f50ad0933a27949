/*
 * Traces laser beams across a field of LazerGameObj pieces and decides when a level is won. When a
 * moveable piece raises PositionChanged, UpdateLazerLogic clears receiver counts, active flags and
 * port beams, then Init traces again from every LaserSource and BlasterX piece. Tracing is
 * recursive: Activate fires each non-input port, ActivatePort finds the nearest piece along that
 * row or column, and OnGameObjLazerEnter counts a receiver hit, passes the beam through the
 * teleport pair, or makes the facing port an input and activates that piece. Afterwards each
 * ReceiverState redraws its sprites, and if every receiver's requirement is met the completion
 * effect starts and LevelCompletedAction is notified.
 */
using System;
using System.Linq;
using UnityEngine;

public class LazerLogic
{
    /// <summary>
    /// All pieces on the field; GetCrossObject searches this whole array for the first piece a beam
    /// meets.
    /// </summary>
    private readonly LazerGameObj[] _objects;
    /// <summary>
    /// One ReceiverState per Receiver piece, kept between traces so each can compare its new hit
    /// count with the previous one.
    /// </summary>
    private readonly ReceiverState[] _receivers;
    /// <summary>
    /// Teleport pieces; the constructor lets through only zero or exactly two, so a beam entering
    /// one can leave from the other.
    /// </summary>
    private readonly LazerGameObj[] _teleports;

    /// <summary>
    /// Builds the receiver states, subscribes to moves of moveable pieces and checks the teleport
    /// count. No tracing happens here, so Init or UpdateLazerLogic must be called to draw the first
    /// beams.
    /// </summary>
    public LazerLogic(LazerGameObj[] objects)
    {
        _objects = objects;
        _receivers = objects
            .Where(x => x.Type == GameObjType.Receiver)
            .Select(x => new ReceiverState(x))
            .ToArray();

        foreach (var obj in _objects.Where(o => o.IsMoveable))
        {
            obj.PositionChanged += OnObjOnMoved;
        }

        _teleports = objects.Where(x => x.Type == GameObjType.Teleport).ToArray();
        // Example: one teleport gives Any true and Count 1, so it throws; three also throw; none
        // passes.
        if (_teleports.Any() && _teleports.Count() != 2)
        {
            throw new ApplicationException("На уровне может быть не более 2х телепортов");
        }
    }

    /// <summary>
    /// Name of a receiver child sprite that ReceiverState.Update keeps enabled whatever the hit
    /// count.
    /// </summary>
    private static string ReceiverFinalSelectionAnimationName = "ReceiverFinalSelection";

    /// <summary>
    /// Every move of a moveable piece triggers a full re-trace of all beams.
    /// </summary>
    private void OnObjOnMoved(object sender, EventArgs e)
    {
        UpdateLazerLogic();
    }

    /// <summary>
    /// Resets all beam state before re-tracing: receiver hit counts go to zero, every piece becomes
    /// inactive and every port is switched off, so Init starts from an empty field.
    /// </summary>
    public void UpdateLazerLogic()
    {
        foreach (var receiverState in _receivers)
        {
            receiverState.Receiver.IncomigLazers = 0;
        }

        foreach (var gameObj in _objects)
        {
            // Must be cleared here because OnGameObjLazerEnter activates a mirror-like piece only
            // while it is inactive.
            gameObj.IsActive = false;
            foreach (var port in gameObj.Ports)
            {
                port.Off();
            }
        }

        Init();
    }

    public void Init()
    {
        foreach (var obj in _objects.Where(o => o.Type == GameObjType.LaserSource || o.Type == GameObjType.BlasterX))
        {
            Activate(obj);
        }

        foreach (var receiverState in _receivers)
        {
            receiverState.Update();
        }

        // A receiver is satisfied when it needs at least one laser and gets at least that many, or
        // needs none and gets none. Example: RequiresLasers 2 with 3 incoming passes;
        // RequiresLasers 0 with 1 incoming fails. With no receivers All returns true and the level
        // counts as completed.
        if (_receivers.All(x => (x.Receiver.RequiresLasers > 0 && x.Receiver.RequiresLasers <= x.Receiver.IncomigLazers) || (x.Receiver.RequiresLasers == 0 && x.Receiver.RequiresLasers == x.Receiver.IncomigLazers)))
        {
            foreach (LazerGameObj obj in _receivers.Select(rs => rs.Receiver))
            {
                // Setting rotate on the receiver's FinalFireEffect child starts RotateAround's
                // completion sequence.
                GameObject go = obj.transform.FindChild("FinalFireEffect").gameObject;
                go.GetComponent<RotateAround>().rotate = true;
            }
            // Reached on every trace that meets the condition, including traces after later moves.
            LevelCompletedAction.LevelCompleted();
        }
    }

    /// <summary>
    /// Marks the piece active and fires every port not marked LaserInput, so a beam never leaves
    /// through the port it entered by.
    /// </summary>
    private void Activate(LazerGameObj obj)
    {
        obj.IsActive = true;
        foreach (LazerPort port in obj.Ports.Where(x => x.State != PortState.LaserInput))
        {
            ActivatePort(port);
        }
    }

    /// <summary>
    /// Makes the port a source and looks for the first piece along its direction. With none, the
    /// beam is drawn to the port's GlobalPosTo point; on an X-ray level a second search that wraps
    /// round the line may still find a piece, which is entered through port.On2. Otherwise the hit
    /// piece is entered through port.On.
    /// </summary>
    private void ActivatePort(LazerPort port)
    {
        // Set before recursing, so a beam that loops back to this port finds it already a source
        // and stops instead of re-activating it.
        port.State = PortState.LaserSource;
        var crossObj = GetCrossObject(port.Owner.GamePosition, port.Direction, false);
        if (crossObj == null)
        {
            port.On(port.GlobalPosTo, false);

            if (GameField.IsXRayLevel)
            {
                LazerGameObj xRayCross = GetCrossObject(port.Owner.GamePosition, port.Direction, true);
                if (xRayCross != null)
                {
                    OnGameObjLazerEnter(xRayCross, port, true, port.On2);
                }
            }
        }
        else
        {
            OnGameObjLazerEnter(crossObj, port, false, port.On);
        }
    }


    /// <summary>
    /// Returns the point on the piece's collider edge facing the incoming beam: half the
    /// BoxCollider2D size, scaled by the piece's and its parent's local scale, is subtracted along
    /// the beam direction. Example: a 1x1 collider at x=5 with unit scales, hit by a beam moving
    /// right, gives x=4.5. z stays 0, and the piece needs a parent transform.
    /// </summary>
    private Vector3 GetBorderCoord(LazerGameObj obj, Vector2 direction)
    {
        Vector2 size = obj.GetComponent<BoxCollider2D>().size;
        float sx = size.x / 2;
        float sy = size.y / 2;
        Vector3 pos = obj.transform.position;
        return new Vector3
        {
            x = pos.x - sx * direction.x * obj.transform.localScale.x * obj.transform.parent.localScale.x,
            y = pos.y - sy * direction.y * obj.transform.localScale.y * obj.transform.parent.localScale.y
        };
    }

    /// <summary>
    /// Handles a beam from remotePort reaching obj; fOn draws the beam to an end point, and its
    /// flag is passed as true for receivers, blocked sides and stationary mirrors.
    /// </summary>
    private void OnGameObjLazerEnter(LazerGameObj obj, LazerPort remotePort, bool isBackSide, Action<Vector3, bool> fOn)
    {
        if (obj.Type == GameObjType.Receiver)
        {
            // The receiver only counts the hit and is not activated, so the beam ends at its edge.
            obj.IncomigLazers++;
            Vector3 border = GetBorderCoord(obj, remotePort.Direction);
            fOn(border, true);
        }
        else if (obj.Type == GameObjType.Teleport)
        {
            obj.IsActive = true;
            // The beam ends at the entry port facing back along it, then the other teleport fires
            // from its port pointing the way the beam travelled. Example: a beam moving right
            // enters the left-facing port of one teleport and leaves the right-facing port of the
            // other.
            LazerPort port = obj.Ports.First(x => x.Direction == -remotePort.Direction);

            fOn(port.GlobalPos, false);

            LazerGameObj t = _teleports.First(x => x != obj);
            t.IsActive = true;
            LazerPort port2 = t.Ports.First(x => x.Direction == remotePort.Direction);

            // An exit port that is already a source is skipped, which stops a beam cycling through
            // the pair forever.
            if (port2.State != PortState.LaserSource)
            {
                ActivatePort(port2);
            }
        }
        else
        {
            // Other pieces accept a beam only on a port facing back along it; with no such port
            // the beam stops at the collider edge.
            var port = obj.Ports.FirstOrDefault(p => p.Direction == -remotePort.Direction);
            if (port != null)
            {
                bool isStationarMirror = obj.ObjectType == ObjectType.StacionarMirror;
                fOn(port.GlobalPos, isStationarMirror);
                // A port that is already emitting is left alone; otherwise it becomes an input and
                // the piece is activated if it was inactive, which fires its other ports.
                if (port.State != PortState.LaserSource)
                {
                    port.State = PortState.LaserInput;
                    if (!obj.IsActive)
                    {
                        Activate(obj);
                    }
                }
            }
            else
            {
                Vector3 border = GetBorderCoord(obj, remotePort.Direction);
                fOn(border, true);
            }
        }
    }


    /// <summary>
    /// Finds the nearest piece strictly ahead in the same row (horizontal direction) or column
    /// (vertical), matching coordinates by exact equality. Only the signs of direction matter; a
    /// nonzero x takes priority, and a zero vector is searched as upward.
    /// </summary>
    private LazerGameObj GetCrossObject(Vector2 fieldPosition, Vector2 direction, bool isBackSide)
    {
        if (direction.x != 0)
        {
            if (direction.x < 0)
            {
                
                LazerGameObj go2 = _objects.Where(o => o.GamePosition.x < fieldPosition.x && o.GamePosition.y == fieldPosition.y).
                    OrderBy(o => fieldPosition.x - o.GamePosition.x).FirstOrDefault();
                if (go2 != null)
                    return go2;
                // With nothing ahead and isBackSide set, the search wraps to the other side of the
                // line, including the same coordinate, and returns the farthest piece, so the
                // origin itself comes back when it is alone on the line.
                if (isBackSide)
                {
                    return _objects.Where(o => o.GamePosition.x >= fieldPosition.x && o.GamePosition.y == fieldPosition.y).
                        OrderBy(o => fieldPosition.x - o.GamePosition.x).FirstOrDefault();
                }
                return null;
            }
            else
            {
                // The key fieldPosition minus position is negative ahead, so the nearest piece
                // sorts last. Example: from (2,3) going right with pieces at (4,3) and (6,3), keys
                // are -2 and -4, ascending order is (6,3), (4,3), and (4,3) is returned.
                LazerGameObj go = _objects.Where(o => o.GamePosition.x > fieldPosition.x && o.GamePosition.y == fieldPosition.y).
                    OrderBy(o => fieldPosition.x - o.GamePosition.x).LastOrDefault();
                if (go != null)
                    return go;
                if (isBackSide)
                {
                    return _objects.Where(o => o.GamePosition.x <= fieldPosition.x && o.GamePosition.y == fieldPosition.y).
                        OrderBy(o => fieldPosition.x - o.GamePosition.x).LastOrDefault();
                }
                return null;
            }
        }
        if (direction.y < 0)
        {
            LazerGameObj go2 = _objects.Where(o => o.GamePosition.y < fieldPosition.y && o.GamePosition.x == fieldPosition.x).
                OrderBy(o => fieldPosition.y - o.GamePosition.y).FirstOrDefault();
            if (go2 != null)
                return go2;
            if (isBackSide)
            {
                return _objects.Where(o => o.GamePosition.y >= fieldPosition.y && o.GamePosition.x == fieldPosition.x).
                     OrderBy(o => fieldPosition.y - o.GamePosition.y).FirstOrDefault();
            }
            return null;
        }
        else
        {
            LazerGameObj go = _objects.Where(o => o.GamePosition.y > fieldPosition.y && o.GamePosition.x == fieldPosition.x).
                OrderBy(o => fieldPosition.y - o.GamePosition.y).LastOrDefault();
            if (go != null)
                return go;
            if (isBackSide)
            {
                return _objects.Where(o => o.GamePosition.y <= fieldPosition.y && o.GamePosition.x == fieldPosition.x).
                   OrderBy(o => fieldPosition.y - o.GamePosition.y).LastOrDefault();
            }
            return null;
        }
    }

    /// <summary>
    /// Remembers the hit count seen at the previous Update, so a receiver's sprites are redrawn
    /// only when its count changes and the fire effect plays only when it rises.
    /// </summary>
    private class ReceiverState
    {
        private int _incomingLazers = 0;
        public ReceiverState(LazerGameObj receiver)
        {
            if (receiver == null)
                throw new ArgumentNullException("receiver");
            this.Receiver = receiver;
            // -1 differs from any real count, so the first Update always redraws, while the >= 0
            // test keeps that first pass from playing the fire effect.
            _incomingLazers = -1;
        }

        public LazerGameObj Receiver { get; private set; }

        public void Update()
        {
            if (_incomingLazers != Receiver.IncomigLazers)
            {
                if (Receiver.IncomigLazers > _incomingLazers && _incomingLazers >= 0)
                {
                    Transform GetParticleSystem = Receiver.transform.FindChild("Fire");
                    if (GetParticleSystem != null)
                    {
                        ParticleSystem psm = GetParticleSystem.gameObject.GetComponent<ParticleSystem>();
                        if (psm != null)
                        {
                            psm.Play();
                        }
                    }
                }

                // Picks the Elem_N child that supplies the body sprite. When lasers are needed, N
                // is the hit count capped at the requirement, e.g. requirement 3 with 5 hits gives
                // Elem_3; when none are needed, N is 1 if any beam arrives, else 0.
                int activeElementNum = 0;
                if (Receiver.RequiresLasers > 0)
                {
                    activeElementNum = Receiver.IncomigLazers >= Receiver.RequiresLasers ?
                        Receiver.RequiresLasers :
                        Receiver.IncomigLazers;
                }

                if (Receiver.RequiresLasers == 0)
                {
                    activeElementNum = Receiver.IncomigLazers > Receiver.RequiresLasers ?
                        1 :
                        0;
                }

                // Without a matching Elem_N child the sprites stay as they are, but the count is
                // still stored below.
                var activeElTransform = Receiver.transform.Find("Elem_" + activeElementNum);
                if (activeElTransform != null)
                {
                    var parent = Receiver.transform.GetComponent<SpriteRenderer>();
                    var activeEl = activeElTransform.transform.GetComponent<SpriteRenderer>();
                    parent.sprite = activeEl.sprite;

                    
                    string showElName = "ElemShadow";
                    // True once N reaches the requirement; for a zero-requirement receiver that
                    // means no beam arrives.
                    bool isActivte = activeElementNum == Receiver.RequiresLasers;
                    if(isActivte) showElName = "ElemShadowActive";

                    
                    // Of the children with a SpriteRenderer, only the chosen shadow, the
                    // final-selection sprite, and Blick while unsatisfied stay enabled; the rest,
                    // including every Elem_N child, are hidden.
                    foreach (Transform childTransform in Receiver.transform)
                    {
                        var sprite = childTransform.transform.GetComponent<SpriteRenderer>();
                        if (sprite != null)
                        {
                            if (childTransform.gameObject.name == showElName ||
                                childTransform.gameObject.name == ReceiverFinalSelectionAnimationName ||
                                (childTransform.gameObject.name == "Blick" && !isActivte)
                                )
                                sprite.enabled = true;
                            else
                                sprite.enabled = false;
                        }
                    }
                }
            }
            _incomingLazers = Receiver.IncomigLazers;
        }
    }
}
