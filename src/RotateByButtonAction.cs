using System.Timers;
using UnityEngine;

/// <summary>
/// Rotates this piece by 90 degrees when the matching button index fires, then updates the laser
/// piece's rotation.
/// </summary>
public class RotateByButtonAction : MonoBehaviour
{
    public int ButtonIndex;
    public bool RotateClockwise;
    public int CurrentAngle = 0;
    protected bool isRotated;
    ParticleSystem fire;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnButtonAction(int buttonActionIndex)
    {
        if (buttonActionIndex == ButtonIndex)
        {
            int add = RotateClockwise ? 90 : -90;
            CurrentAngle += add;

            // Negated so that a positive CurrentAngle turns the piece clockwise on screen.
            // Example: two clockwise presses give a z angle of -180.
            transform.eulerAngles = new Vector3(0, 0, -CurrentAngle);
            
            GameField.UpdateGameObjectSpritesByAngle(gameObject, CurrentAngle);
            //Вращаем неподвижные составляющие элемента
            Transform notRotatedElements = transform.FindChild("NotRotatedElements");
            if (notRotatedElements != null)
            {
                // Counter-rotates the children that should stay still, cancelling the parent's
                // turn.
                notRotatedElements.RotateAround(transform.position, new Vector3(0, 0, 1), add);
            }

            //Анимационный эффект
            Transform rotateEffect = transform.FindChild("RotateEffect");
            if (rotateEffect != null)
            {
                ParticleSystem psm = rotateEffect.gameObject.GetComponent<ParticleSystem>();
                if (psm != null)
                {
                    psm.Play();
                }
            }

            LazerGameObj lo = GetComponent<LazerGameObj>();
            if (lo != null)
            {
                lo.Rotation = CurrentAngle;
                lo.UpdateByRotation();
            }

        }
    }
}
