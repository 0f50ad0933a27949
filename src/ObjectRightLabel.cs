/*
 * Shows a GUIText label whose right edge sits at a target's position plus offset, and sizes its
 * font from the target's on-screen height. Setup runs in Awake, which also runs Update once so the
 * label is placed at once. Each frame the target is lifted by textHeightInLocal and put back to
 * measure that height, then the text rect shifts the label left by its full width.
 * RightUpCornerOffsetWorld exposes the world point one text width left of the anchor.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class ObjectRightLabel : MonoBehaviour
{
    public Transform target;
    public float     textHeightInLocal;
    public Camera    cameraToUse;

    public Vector3 RightUpCornerOffsetWorld;

    public Vector3 offset = Vector3.up;

    public bool useMainCamera = true;

    private Camera cam;
    private Transform thisTransform;
    private Transform camTransform;

    protected GUIText text;

    private float        pixelRatio;

    void Awake()
    {
        text = Utils.GetComponentChecked<GUIText>(this);
        SetText();
        thisTransform = transform;
        if (useMainCamera)
            cam = Camera.main;
        else
            cam = cameraToUse;

        camTransform = cam.transform;
        // World units per screen pixel of an orthographic camera, e.g. size 5 over 1000 px gives
        // 0.01.
        pixelRatio = (cam.orthographicSize * 2.0f) / cam.pixelHeight;

        Update();
    }

    protected virtual void SetText() { }

    private Vector2 RotateAngle(float x, float y, float angle)
    {
        return new Vector2(x * Mathf.Cos(angle * Mathf.Deg2Rad) + y * Mathf.Sin(angle * Mathf.Deg2Rad),
                           -x * Mathf.Sin(angle * Mathf.Deg2Rad) + y * Mathf.Cos(angle * Mathf.Deg2Rad));
    }

    void Update()
    {
        if (target == null)
        {
            return;
        }

        // The target is moved up, measured and moved back within this frame, so it ends where it
        // started.
        target.localPosition = target.localPosition + new Vector3(0,textHeightInLocal,0);            
        Vector3 screenPos1 = cam.WorldToViewportPoint(target.position);
        target.localPosition = target.localPosition - new Vector3(0,textHeightInLocal,0);            
        Vector3 screenPos2 = cam.WorldToViewportPoint(target.position);

        float  pixelDistance = Vector3.Distance(screenPos2,screenPos1);
        if (textHeightInLocal < 11)
        {
            // e.g. a distance of 0.05 with pixelRatio 0.01 gives font size 10; heights of 11 or
            // more leave the font size as set.
            int needFontSize = (int)(pixelDistance * 2.0f / pixelRatio);
            text.fontSize = needFontSize;
        }

        Rect rect = text.GetScreenRect();

        // A full text width left and half its height up, as a viewport offset, so the text ends at
        // the anchor.
        Vector3 TextOffset = cam.ScreenToViewportPoint(new Vector3(-rect.width, rect.height/2.0f , 0));
        TextOffset = new Vector3(TextOffset.x, TextOffset.y, 0);

        RightUpCornerOffsetWorld = cam.ScreenToViewportPoint(new Vector3(-rect.width, 0 , 0));
        RightUpCornerOffsetWorld = new Vector3(RightUpCornerOffsetWorld.x, RightUpCornerOffsetWorld.y, 0);

        RightUpCornerOffsetWorld = cam.ViewportToWorldPoint(cam.WorldToViewportPoint(target.position + offset) + RightUpCornerOffsetWorld);

        Vector3 pos = cam.WorldToViewportPoint(target.position + offset);
        thisTransform.position = pos + TextOffset;
    }
}
