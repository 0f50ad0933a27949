/*
 * Lays out a grid game field of FieldCols × FieldRows cells over a background sprite, moves
 * objects step by step, and switches the target frame rate. InitScene reads the background's pixel
 * size and the screen size, then derives the cell size, the field offsets, the row direction
 * (YInversion) and a uniform scale for this object. Every later placement (DrawSpriteInCell,
 * DrawSpriteAsButton, FindCell, GetCellPosition) reads those values, so InitScene must run first,
 * as Awake does through Initialize. MoveInDirection and MoveToPoint queue MovingObject entries,
 * and Update advances each of them one step per frame. Static counters keyed by string decide
 * whether the frame rate is held at 25 or dropped to 10.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainSceneScript : MonoBehaviour
{
    /// <summary>
    /// Upper bound used by InitScene to treat screenRotation as zero.
    /// </summary>
    public const float   Epsilon = 0.000001f;

    protected float BackgroundSizeX;
    protected float BackgroundSizeY;
    protected float Gap;
    protected float CellImageScale;

    public enum BackgroundPlacement
    {
        Center = 1,
        Height = 2
    };

    /// <summary>
    /// Cell edge in background pixels; with Placement Height, InitScene overwrites it from the
    /// background and screen sizes, otherwise this value is used as set.
    /// </summary>
    public float        BackgroundCellSize = 157.5f;
    public int          FieldCols = 9;
    public int          FieldRows = 6;

    /// <summary>
    /// Divides pixel sizes into world units, e.g. a 157.5 px cell becomes 1.575 units.
    /// </summary>
    public float        PixelsPerUnit = 100;

    /// <summary>
    /// Margins around the field, measured in cells; InitScene adds them to the field size when
    /// fitting, and uses right minus left (and bottom minus top) to shift the field.
    /// </summary>
    public float        MinIndentLeft   = 0.25f;
    public float        MinIndentRight  = 0.25f;
    public float        MinIndentTop    = 0.25f;
    public float        MinIndentBottom = 0.25f;

    /// <summary>
    /// BackgroundCellSize / PixelsPerUnit, the cell edge in this object's local units, used by
    /// every placement method.
    /// </summary>
    protected float     CellSize;

    protected float     BackgroundLevelOffsetX;
    protected float     BackgroundLevelOffsetY;

    protected float     GameFieldSizeInUnitsX;
    protected float     GameFieldSizeInUnitsY;

    /// <summary>
    /// 1 or -1, set by InitScene; every row coordinate is multiplied by it, so rows run up or down
    /// the local y axis.
    /// </summary>
    public float        YInversion = 1;

    public GameObject   Background;

    public BackgroundPlacement  Placement = BackgroundPlacement.Height;

    /// <summary>
    /// Becomes true only after InitScene found a background with a SpriteRenderer; Initialize uses
    /// it to skip a repeat layout.
    /// </summary>
    private bool        initialize = false;

    /// <summary>
    /// screenRatio is width / height; mainSceneScale is this object's uniform local scale and the
    /// divisor that DrawSpriteInCell uses to bring parent-space values into local units.
    /// </summary>
    private float       screenRatio, mainSceneScale;


    public delegate void MoveEndedDelegate(bool isFinished);
    /// <summary>
    /// One queued movement: the remaining vector and a fixed per-step vector, both in the object's
    /// local space, plus an optional callback run when the entry ends.
    /// </summary>
    private class MovingObject
    {
        public GameObject gameObject { get; private set; }
        public bool MoveIsEnded { get; private set; }
        private Vector3 speedVector = new Vector3();
        private Vector3 targetDir;
        private MoveEndedDelegate moveEndedCallback;
        public MovingObject(GameObject gameObject, Vector3 direction, float speed):this(gameObject, direction, speed, null)
        {
        }
        public MovingObject(GameObject gameObject, Vector3 direction, float speed, MoveEndedDelegate moveEndedCallback)
        {
            this.gameObject = gameObject;
            // Translate below moves in local space by default, so the world direction is converted
            // to local here.
            this.targetDir = gameObject.transform.InverseTransformDirection(direction);
            // speedVector has length speed, so a move of length 10 at speed 3 takes four calls: 3,
            // 3, 3, then the remaining 1.
            speedVector = targetDir.normalized;
            speedVector *= speed;
            this.moveEndedCallback = moveEndedCallback;
            this.MoveIsEnded = false;
        }

        public void MoveToOneStep()
        {
            // Once what is left is no longer than one step, the exact remainder is applied, so the
            // object lands on the target without overshooting.
            if (targetDir.sqrMagnitude <= speedVector.sqrMagnitude && !MoveIsEnded) // слишком близко подошли, можно подогнать
            {
                gameObject.transform.Translate(targetDir);
                EndMoving(isFinished:true);
            }
            else
            {
                // The remaining vector shrinks by exactly the step just taken.
                targetDir -= speedVector;
                gameObject.transform.Translate(speedVector);
            }
        }
        /// <summary>
        /// isFinished is true when the target was reached and false when StopMoving interrupted the
        /// move.
        /// </summary>
        public void EndMoving(bool isFinished)
        {
            MoveIsEnded = true;
            if (moveEndedCallback != null)
                moveEndedCallback(isFinished);
        }
    }


    /// <summary>
    /// Entries stay here after ending until the next Update removes them.
    /// </summary>
    private List<MovingObject> movingObjects = new List<MovingObject>();

    public void InitScene(float screenWidth, float screenHeight)
    {
        // Without a Background carrying a SpriteRenderer the whole layout is skipped and
        // initialize stays false, so the next Initialize call tries again.
        if (Background != null && Background.transform.GetComponent<SpriteRenderer>() != null)
        {
            SpriteRenderer backgroundRenderer = Background.transform.GetComponent<SpriteRenderer>();
            float backgroundWidth = backgroundRenderer.sprite.textureRect.width;
            float backgroundHeight = backgroundRenderer.sprite.textureRect.height;

            float rotationAngle = Background.transform.localRotation.eulerAngles.z;

            // Size of the background's box after its z rotation; at 90 degrees width and height
            // swap, at 0 they stay as they are.
            float boxWidth  = Mathf.Abs((backgroundWidth * Mathf.Cos(rotationAngle * Mathf.Deg2Rad)) + (backgroundHeight * Mathf.Sin(rotationAngle * Mathf.Deg2Rad)));
            float boxHeight = Mathf.Abs((backgroundWidth * Mathf.Sin(rotationAngle * Mathf.Deg2Rad)) + (backgroundHeight * Mathf.Cos(rotationAngle * Mathf.Deg2Rad)));



            // 1 when the whole-degree angle is not a multiple of 180 (such as 90 or 270); the
            // ratio is then inverted back, so at right angles it is the unrotated picture's width
            // over height.
            int   debugShortSizeOriented = ((int)rotationAngle % 180)>0?1:0 ;
            float debugDevicePictureRatio = boxWidth / boxHeight;
            if (debugShortSizeOriented==1)
                debugDevicePictureRatio = 1f/debugDevicePictureRatio;

            // longSide is the box's larger side; shortSide holds the larger screen dimension and
            // midSide the smaller, so currentRatio is at least 1.
            float longSide  = boxWidth > boxHeight ? boxWidth : boxHeight;
            float shortSide = screenWidth < screenHeight ? screenHeight : screenWidth;
            float midSide   = screenWidth < screenHeight ? screenWidth : screenHeight;
            screenRatio = screenWidth/screenHeight;

            // Portrait screens (ratio below 1) count as 1 when the scene scale is computed.
            float screenRatioSized = screenRatio < 1f ? 1f : screenRatio;

            float currentRatio = shortSide / midSide;
            float screenRotation = 0;
            // -90 for a wide-or-square picture on a tall-or-square screen, 90 for a tall-or-square
            // picture on a wide-or-square screen, 0 otherwise; when both ratios are exactly 1 the
            // second test wins with 90.
            if ((debugDevicePictureRatio >= 1f && screenRatio <= 1f))
            screenRotation = -90;
            if ((debugDevicePictureRatio <= 1f && screenRatio >= 1f))
            screenRotation = 90;

            if(Placement == BackgroundPlacement.Height)
            {
                // The smaller of the two fits wins, e.g. longSide 2048 on a 1920×1080 screen with
                // a 9×6 field and 0.25 margins: 2048 / 1.7778 / 6.5 ≈ 177.2 against 2048 / 9.5 ≈
                // 215.6, so the cell is 177.2 px.
                float maxSizeY = longSide / currentRatio / (FieldRows + MinIndentTop + MinIndentBottom);
                float maxSizeX = longSide / (FieldCols + MinIndentLeft + MinIndentRight);
                BackgroundCellSize = maxSizeX<maxSizeY?maxSizeX:maxSizeY;
            }

            // Field size in pixels without margins; the offsets below start from half of it.
            BackgroundSizeX = BackgroundCellSize * FieldCols;
            BackgroundSizeY = BackgroundCellSize * FieldRows;

            CellSize = BackgroundCellSize / PixelsPerUnit;

            BackgroundLevelOffsetX = BackgroundSizeX / 2.0f;
            BackgroundLevelOffsetY = BackgroundSizeY / 2.0f;

            GameFieldSizeInUnitsX = BackgroundSizeX / PixelsPerUnit;
            GameFieldSizeInUnitsY = BackgroundSizeY / PixelsPerUnit;

            // With equal margins the offsets are half the field size; with right 0.5 and left
            // 0.25, xOffset grows by 0.25 × BackgroundCellSize.
            float xOffset = BackgroundLevelOffsetX + (MinIndentRight - MinIndentLeft) * BackgroundCellSize;
            float yOffset = BackgroundLevelOffsetY + (MinIndentBottom - MinIndentTop) * BackgroundCellSize;

            YInversion = 1;
            // When rotation is zero with a tall-or-square picture, or nonzero with a wide picture,
            // x and y offsets swap, y is negated and rows are flipped through YInversion.
            if ((screenRotation >= 0 && screenRotation < Epsilon && debugDevicePictureRatio <= 1) ||
                (!(screenRotation >= 0 && screenRotation < Epsilon) && debugDevicePictureRatio > 1))
            {
                float temp = yOffset;
                yOffset = -xOffset;
                xOffset = temp;
                YInversion = -1;
            }
            Camera mainCamera = Camera.main;

            if(Placement == BackgroundPlacement.Center)
            {
                #region Camera splacement
                /*
                       __________         
                      |          |      
                      | ________ |     
                      | |       | 
                      | |       |      
                      | |       |         
                      | |_______|
                      |          |
                      |__________|
                      
                      Относительное соотношение сторон бэкрграунда включая максимальные отступы в случае 9x6:
                      1,517857143 = 1+(0.25+0.25)/9  /  1+(0.25+0.25)/6
                      
                      1. Необходимо подогнать соотношение сторон экрана и высоту ортографической камеры в случае 9x6/
                */
                //1
                float boxRatio = (BackgroundSizeX + (MinIndentLeft+MinIndentRight) * BackgroundCellSize ) / (BackgroundSizeY + (MinIndentTop+MinIndentBottom) * BackgroundCellSize);
                // The field plus margins is fitted by width on narrower screens and by height
                // otherwise; e.g. 100 px cells, 9.5 × 6.5 cells and a 4:3 screen give 950 / (200 ×
                // 1.3333) = 3.5625.
                if (screenRatio < boxRatio)
                {
                    mainCamera.orthographicSize = (BackgroundSizeX + (MinIndentLeft+MinIndentRight) * BackgroundCellSize ) / ( 2f * PixelsPerUnit * screenRatio  );
                }
                else
                {
                    mainCamera.orthographicSize = (BackgroundSizeY + (MinIndentTop+MinIndentBottom) * BackgroundCellSize ) / ( 2f * PixelsPerUnit );
                }

                //Размеры в юнитах.
                #endregion
            }
            else
            {
                //Камера фиксированна, не двигается.
            }

            Background.transform.localPosition = new Vector3(0, 0, Background.transform.localPosition.z);
            // The background sits at the offsets converted to units.
            Background.transform.localPosition = new Vector3(xOffset / PixelsPerUnit, yOffset / PixelsPerUnit, Background.transform.localPosition.z);

            // чтобы текущая камера влезла целиком
            mainSceneScale = 1f / (longSide / (2f * screenRatioSized * PixelsPerUnit));

            // fix для того чтобы игровое поле было по центру, но правый нижний угол занимаемого пространства был в центре экрана
            transform.localPosition = 
                  new Vector3(-(xOffset / PixelsPerUnit) * mainSceneScale + mainCamera.transform.localPosition.x,
                              - yOffset / PixelsPerUnit * mainSceneScale + mainCamera.transform.localPosition.y, 
                              transform.localPosition.z);                     

            // mainSceneScale is 2 × screenRatioSized × PixelsPerUnit / longSide, so the
            // background's long side spans 2 × screenRatioSized units; e.g. longSide 2048, ratio
            // 1.7778 and 100 px per unit give 0.1736.
            transform.localScale = new Vector3(mainSceneScale, mainSceneScale, 1f);

            initialize = true;
        }
    }

    /// <summary>
    /// Places one sprite from its SpritePosition settings, using the texture's pixel size to
    /// compute scale; objects without a SpriteRenderer are left untouched.
    /// </summary>
    public void SetSpritePosition (SpritePosition spritePosition)
    {
        SpriteRenderer spriteRenderer = spritePosition.transform.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            float width = spriteRenderer.sprite.textureRect.width;
            float height = spriteRenderer.sprite.textureRect.height;
            DrawSpriteInCell(spritePosition.CellX, spritePosition.CellY, spritePosition.Angle, width, height, spritePosition.gameObject, spritePosition.CellSizeX, spritePosition.CellSizeY, false, spritePosition.Align, spritePosition.AlignPerecent);
        }
    }

    public void InitSpritesPosition ()
    {
        // GetComponentsInChildren also returns a SpritePosition on this object itself and leaves
        // out inactive ones.
        SpritePosition[] spritePosition = transform.GetComponentsInChildren<SpritePosition>();
        foreach (SpritePosition element in spritePosition) {
           SetSpritePosition (element);
        }

    }

    public void Initialize(float screenWidth, float screenHeight, bool refresh)
    {
        // Lays out the scene the first time, or again whenever refresh is true, such as after a
        // screen size change.
        if (!initialize || refresh)
        {
            InitScene(screenWidth, screenHeight);
            InitSpritesPosition();
        }
    }

    public void Awake()
    {
        // The frame-rate counters are cleared before the first layout.
        startFPSmanagement();
        Initialize(Screen.width, Screen.height, false);
    }

    private Vector2 RotateAngle(float x, float y, float angle)
    {
        // Size of the box around a rotated x × y rectangle; at 90 degrees (2, 1) becomes (1, 2).
        return new Vector2(Mathf.Abs(x * Mathf.Cos(angle * Mathf.Deg2Rad) + y * Mathf.Sin(angle * Mathf.Deg2Rad)), 
                           Mathf.Abs(x * Mathf.Sin(angle * Mathf.Deg2Rad) + y * Mathf.Cos(angle * Mathf.Deg2Rad)));
    }

    public void DrawSpriteInCell(int x, int y, float angle, float spriteWidthInPx, float spriteHeightInPx, GameObject sprite, int sizeX, int sizeY, bool resizeCollider, SpriteAlign spriteAlign, float alignPercent)
    {
        Vector2 rotatedSize = new Vector2(sizeX, sizeY);
        // Square spans and zero angles need no rotated size.
        if (sizeX != sizeY && angle != 0)
            rotatedSize = RotateAngle(sizeX, sizeY, angle);

        // Scale makes the sprite cover its span of cells, e.g. 2 cells of 177.2 px over a 256 px
        // wide sprite give 1.384.
        float m_ScaleX = BackgroundCellSize * rotatedSize.x / spriteWidthInPx;

        float m_ScaleY = BackgroundCellSize * rotatedSize.y / spriteHeightInPx;

        sprite.transform.eulerAngles = new Vector3(0, 0, angle);
        
        float positionX = 0, positionY = 0;
        
        // Left and Right ignore x; alignPercent 0 puts the sprite's edge at -1 or 1, and each
        // percent moves it 0.02 inward (25 gives -0.5 for Left); the value is converted to local
        // units by subtracting this object's position and dividing by mainSceneScale, then shifted
        // by half the span.
        if(spriteAlign==SpriteAlign.Left || spriteAlign==SpriteAlign.Right)
        {
            if(spriteAlign==SpriteAlign.Left)
            {
                positionX = ((-1 + (alignPercent/100f)*2)- this.transform.localPosition.x) / mainSceneScale + CellSize * sizeX / 2.0f; // аттач лефт
            }
            if(spriteAlign==SpriteAlign.Right)
            {
                positionX = ((1 - (alignPercent/100f)*2) - this.transform.localPosition.x) / mainSceneScale - CellSize * sizeX / 2.0f; // аттач райт
            }
        }
        else
        {
            // Centre of the span, e.g. CellSize 1.772, x 3 and sizeX 2 give 5.316 + 1.772 = 7.088.
            positionX = CellSize * x + CellSize * sizeX / 2.0f;  // Обычная расстановка
        }

        if(spriteAlign==SpriteAlign.Top || spriteAlign==SpriteAlign.Bottom)
        {
            if(spriteAlign==SpriteAlign.Top)
            {
                // Top and Bottom work like Left and Right but use ±screenRatio as the edge and
                // multiply it by YInversion, so they follow the row direction.
                positionY = ((screenRatio*YInversion - (alignPercent/100f)*2*YInversion*screenRatio) - this.transform.localPosition.y) / mainSceneScale - YInversion * CellSize * sizeY / 2.0f;            // аттач топ
            }
            if(spriteAlign==SpriteAlign.Bottom)
            {
                positionY = ((-1 * screenRatio * YInversion + (alignPercent/100f)*2*YInversion*screenRatio) - this.transform.localPosition.y) / mainSceneScale + YInversion * CellSize * sizeY / 2.0f; // аттач боттом
            }
        }
        else
        {
            // Rows run along YInversion, so with -1 the field grows downward.
            positionY = CellSize * YInversion * y + YInversion * CellSize * sizeY / 2.0f; // Обычная расстановка
        }
         
        sprite.transform.localPosition = new Vector3(positionX, positionY, sprite.transform.localPosition.z);

        sprite.transform.localScale = new Vector3(m_ScaleX, m_ScaleY, 1f);

        if (resizeCollider) {
           BoxCollider2D collider = sprite.transform.GetComponent<BoxCollider2D>();
           if (collider != null) {
              // CellSize × span / scale is the span in the sprite's own unscaled units; the
              // collider becomes a square on the larger of the two.
              float size1 = CellSize * sizeX / m_ScaleX;
              float size2 = CellSize * sizeY / m_ScaleY;

              float newValue = (size1 > size2) ? size1 : size2;
              newValue *= 1f;
              collider.size = new Vector2(newValue, newValue);
           }
        }
        
    }
    
    public GameObject LoadObjectAndSetParent(string loadPath)
    {
        // The new instance is parented to this object so it moves and scales with the field; a
        // null instance is reported with the path.
        GameObject newObject = (GameObject) Instantiate(Resources.Load<GameObject>(loadPath));
        if (newObject == null)
        {
            throw new ArgumentNullException("Can't find prefab " + loadPath);
        }
        newObject.transform.parent = transform;
        return newObject;
    }
    
    // Scale Sprite as Button
    public void DrawSpriteAsButton(int x, int y, float angle, int spriteSizeInPx, GameObject sprite)
    {
        // Uniform scale from one pixel size, so non-square sprites keep their proportions.
        float scale = BackgroundCellSize / spriteSizeInPx;
        
        // Each call lowers z by 5 from its current value, so calling twice moves it 10.
        sprite.transform.localPosition = new Vector3(CellSize * x + CellSize / 2.0f, YInversion * (CellSize * y + CellSize / 2.0f), sprite.transform.localPosition.z - 5);
        sprite.transform.eulerAngles = new Vector3(0, 0, angle);
        sprite.transform.localScale = new Vector3(scale, scale, 1f);
    }
    
    /// <summary>
    /// Returns the world-space centre of the cell under a world point, clamped into the field, e.g.
    /// (-1, 7) on a 9×6 field becomes (0, 5).
    /// </summary>
    public Vector3 GetCellPosition(Vector3 mousePos)
    {
        // Чтобы граничные ячейки тоже можно было нажимать
        Vector2 cell = FindCell(mousePos);
        if (cell.x < 0)
            cell.x = 0;
        else if (cell.x >= FieldCols)
            cell.x = FieldCols - 1;
        if (cell.y < 0)
            cell.y = 0;
        else if (cell.y >= FieldRows)
            cell.y = FieldRows - 1;
        
        Vector3 buttonPos = transform.TransformPoint(cell.x * CellSize + CellSize / 2f, YInversion * (cell.y * CellSize + CellSize / 2f), mousePos.z);
        return new Vector3(buttonPos.x, buttonPos.y, buttonPos.z);
    }
    
    /// <summary>
    /// Converts a world point to a column and row index, e.g. local x 5.4 with a 15.95-unit-wide
    /// 9-column field gives floor(3.05) = 3.
    /// </summary>
    public Vector2 FindCell(Vector3 screenPosition)
    {
        screenPosition = transform.InverseTransformPoint(screenPosition);  // Перевод из мировых координат в локальные
        // Uses Floor, so points before the first column or row give negative indices rather than 0;
        // rows run along YInversion, as DrawSpriteInCell places them.
        float cellX = Mathf.Floor(screenPosition.x * FieldCols / GameFieldSizeInUnitsX);
        float cellY = Mathf.Floor(YInversion * screenPosition.y * FieldRows / GameFieldSizeInUnitsY);
        return new Vector2(cellX, cellY);
    }

    public void MoveToPoint(GameObject gameObject, Vector3 point, float speed)
    {
        MoveToPoint(gameObject, point, speed, null);
    }
    public void MoveToPoint(GameObject gameObject, Vector3 point, float speed, MoveEndedDelegate moveEndedCallback)
    {
        // The direction is taken from the current world position once, so later motion of the
        // object is not followed.
        MoveInDirection(gameObject, point - gameObject.transform.position, speed, moveEndedCallback);
    }
    public void MoveInDirection(GameObject gameObject, Vector3 direction, float speed)
    {
        MoveInDirection(gameObject, direction, speed, null);
    }
    public void MoveInDirection(GameObject gameObject, Vector3 direction, float speed, MoveEndedDelegate moveEndedCallback)
    {
        // Any live movement of the same object is ended first, with its callback told isFinished
        // false.
        StopMoving(gameObject);
        MovingObject newMovingObject = new MovingObject(gameObject, direction, speed, moveEndedCallback);
        movingObjects.Add(newMovingObject);
    }
    public void StopMoving(GameObject gameObject)
    {
        foreach (MovingObject movingObject in movingObjects)
        {
            if (movingObject.gameObject == gameObject && !movingObject.MoveIsEnded)
            {
                // Only the first matching live entry is ended. It is removed from the list in the next
                // Update.
                movingObject.EndMoving(isFinished: false);
                return;
            }
        }
    }

    private void Update()
    {
        // Finished entries are collected and removed after the loop. The loop runs over a copy,
        // because a move-ended callback may start another movement.
        List<MovingObject> endedMoving = null;
        foreach (MovingObject movingObject in movingObjects.ToArray())
        {
            if (!movingObject.MoveIsEnded)
                movingObject.MoveToOneStep();
            // Checked again after the step so entries finished this frame, and those ended earlier
            // by StopMoving, are both removed.
            if (movingObject.MoveIsEnded)
            {
                if (endedMoving == null)
                    endedMoving = new List<MovingObject>(1);
                endedMoving.Add(movingObject);
            }
        }
        if (endedMoving != null)
        {
            foreach (MovingObject movingObject in endedMoving)
                movingObjects.Remove(movingObject);       
        }

        CheckFPS();
    }


    // FPS manager
    private static double AnimationDuration = 1.0/3.0;
    /// <summary>
    /// Seconds left of the current step animation; 0 means "Step" is not holding the frame rate up.
    /// </summary>
    private static double _duration = 0;
    /// <summary>
    /// Per key, the number of open requests for the faster rate; a count at or below zero holds
    /// nothing.
    /// </summary>
    protected static Dictionary <string, int> _dicCanSlowFPS = new Dictionary<string, int>();

    /// <summary>
    /// Counts the step timer down each frame; on the frame after it went negative it resets to 0
    /// and releases the "Step" hold.
    /// </summary>
    private static void CheckFPS()
    {
        // proccess duration
        if (_duration > 0) 
        {
            // subtract the amount of time since the last frame
            _duration -= Time.deltaTime;
        }
        else if (_duration < 0)
        {
            _duration = 0;
            canSlowFPS("Step");
        }
    }

    public static void startStepAnimation()
    {
        // The "Step" hold is taken only when no step animation runs, so repeated calls restart the
        // timer without stacking counts.
        if (_duration == 0) {
            canNotSlowFPS("Step");
        }
        _duration = AnimationDuration;
    }

    protected void startFPSmanagement()
    {
        _dicCanSlowFPS.Clear();
        updateFPSbyAllKeys();
    }

    /// <summary>
    /// 10 fps when no key has a positive count, including when the dictionary is empty; 25 fps
    /// otherwise.
    /// </summary>
    protected static void updateFPSbyAllKeys()
    {
        bool allCanSlowFPS = true;
        foreach (int countCanNotSlowFPS in _dicCanSlowFPS.Values)
        {
            if (countCanNotSlowFPS > 0) {
                allCanSlowFPS =false;
                break;
            }
        }       
        if (allCanSlowFPS) {
            Application.targetFrameRate = 10;
        }
        else {
            Application.targetFrameRate = 25;
        }
    }

    public static void canSlowFPS(string key)
    {
        // An unknown key is ignored, but the rate is still recomputed.
        if ( _dicCanSlowFPS.ContainsKey(key)){
            _dicCanSlowFPS[key]--;
        }
        updateFPSbyAllKeys();
    }

    public static void canNotSlowFPS(string key)
    {
        if ( _dicCanSlowFPS.ContainsKey(key)){
            _dicCanSlowFPS[key]++;
        } else {
            _dicCanSlowFPS[key]=1;
        }
        updateFPSbyAllKeys();
    }

    // Create prefab with fps counter if needed
    public void addFPSLabel()
    {
        // The label is named "FPS" and placed at a fixed local position under this object.
        GameObject newObject = (GameObject) Instantiate(Resources.Load<GameObject>("LevelElements/FPS"));
        if (newObject != null)
        {
            newObject.name = "FPS";
            newObject.transform.parent = transform;
            newObject.transform.localPosition = new Vector3(13f,15.5f,0f);
        }
    }
}
