/*
 * Puts a GUIText label at the viewport position of a target plus offset and sizes its font each
 * frame from how tall textHeightInLocal looks on screen. The target is lifted and restored within
 * the frame for that measurement.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class ObjectLabel : MonoBehaviour
{
	public Transform target;
	public float     textHeightInLocal;
	public Camera    cameraToUse;

    public Vector3 offset = Vector3.up;

    public bool useMainCamera = true;

    private Camera cam;
    private Transform thisTransform;
    private Transform camTransform;

    protected GUIText text;

    private float        pixelRatio;

    void Start()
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
	}

    protected virtual void SetText() { }

    void Update()
	{
		if (target == null)
		{
			return;
		}

		thisTransform.position = cam.WorldToViewportPoint(target.position + offset);

		target.localPosition = target.localPosition + new Vector3(0,textHeightInLocal,0);            
		Vector3 screenPos1 = cam.WorldToViewportPoint(target.position + offset);
		target.localPosition = target.localPosition - new Vector3(0,textHeightInLocal,0);            

		// Distance between the anchor and the lifted anchor, both as viewport points.
		float  pixelDistance = Vector3.Distance(thisTransform.position, screenPos1);

		// e.g. a distance of 0.05 with pixelRatio 0.01 gives font size 10; heights of 11 or more
		// keep the current size.
		if (textHeightInLocal < 11)		
		{
			int needFontSize = (int)(pixelDistance * 2.0f / pixelRatio);
			text.fontSize = needFontSize;
		}
	}
}
