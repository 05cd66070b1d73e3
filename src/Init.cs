/*
 * Sets up the scene at start and handles input each frame. Start places the camera and builds the
 * background and the sprites; only the backspace and question sprites get colliders, so only they
 * can be clicked. Update runs a short press animation, and turns a touch or mouse press into
 * either a button click by raycast or a camera drag. It then maps keys to quitting, the two button
 * actions and arrow-key panning, and moves the camera. Errors in Start or Update show a coloured
 * marker bar instead of being thrown, the Update one only once.
 */
using System;
using UnityEngine;

public class Init : MonoBehaviour
{
	void Awake()
	{
	}

	void Start()
	{
		try
		{
            // This must run first: it sets cameraGO, which Update and CameraMove dereference, and
            // it throws if no camera is found.
            InitCamera();

            // The background sits at z 90, far behind the other sprites near z 0 to 1, and is
            // scaled up to fill the view.
            GO.CreateSprite("bg", Res.bg_jpg, new Vector3(0, 0, 90f), new Vector3(69f, 76f, 0), false);
            GO.CreateSprite("np", Res.np, new Vector3(0, 5f, 1f), new Vector3(2f, 2f, 0), false);
            // Only this sprite and the question sprite pass true for a collider, so they are the
            // only objects OnClick can receive.
            GO.CreateSprite("backspace", Res.backspace, new Vector3(-3f, 2.5f, 0), new Vector3(2f, 2f, 0), true);
            GO.CreateSprite("question", Res.question, new Vector3(0, 2.5f, 0), new Vector3(2f, 2f, 0), true);
            GO.CreateSprite("under", Res.under, new Vector3(0f, 3.5f, 1f), new Vector3(1.5f, 1.5f, 0), false);
            GO.CreateSprite("ver2", Res.c1, new Vector3(3f, 2.5f, 0f), new Vector3(.9f, .9f, 0), false);
            GO.CreateSprite("ver1", Res.point, new Vector3(3.1f, 2.5f, 0f), new Vector3(.9f, .9f, 0), false);
            GO.CreateSprite("ver0", Res.c0, new Vector3(3.2f, 2.5f, 0f), new Vector3(.9f, .9f, 0), false);
        }
        catch
		{
			// Any failure during setup shows the red start marker instead of propagating, and the
			// sprites after the failing step are not built.
			GO.ONrepStart();
		}
    }

    void Update()
	{
		try
		{
            // A press animation is pending: n counts down the remaining seconds, k is the pressed
            // object and l its original scale, which is restored when the time runs out. For
            // example, 0.3 seconds at 60 frames per second lasts about 18 frames.
            if (CClick != null)
            {
                float n = (float)CClick.n;
                n-= Time.deltaTime;
                if (n > 0) CClick.n = n;
                else 
                {
                    ((GameObject)CClick.k).transform.localScale = (Vector3)CClick.l;
                    CClick = null;
                }
            }

            // Touch takes priority; mouse input is checked only when there are no touches.
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);

                if (touch.phase == TouchPhase.Began)
                {
                    startPositionTouch = Input.GetTouch(0).position;
                    RaycastHit hit; //ray shooting out of the camera from where the touch occurred
                    // A hit means a collider sprite was pressed; a miss starts a camera drag from
                    // the current camera position.
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(startPositionTouch), out hit))
                        OnClick(hit.collider.gameObject);
                    else
                    {
                        fTouch = true;
                        startPositionCamera = cameraGO.transform.position;
                    }
                }
                else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    // Ending the touch stops the drag, and the camera stays where the drag left
                    // it.
                    fTouch = false;
                }
            }
            else
            if (Input.GetMouseButtonDown(0))
            {
                startPositionDown = Input.mousePosition;
                RaycastHit hit;
                // The same choice as for touch: a hit is a click, a miss starts a mouse drag.
                if (Physics.Raycast(Camera.main.ScreenPointToRay(startPositionDown), out hit))
                    OnClick(hit.collider.gameObject);
                else
                {
                    fMouseButtonDown = true;
                    startPositionCamera = cameraGO.transform.position;
                }
            }
            else
            if (Input.GetMouseButtonUp(0))
            {
                fMouseButtonDown = false;
            }



            // Keys are checked in an else-if chain, so at most one key press is handled per frame.
            // Key releases are checked one by one, so keys released together are all handled.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Escape();
            }
            else if (Input.GetKeyDown(KeyCode.Q))
            {
                Quit();
            }
            else if (Input.GetKeyDown(KeyCode.Backspace))
            {
                Backspace();
            }
            else if (Input.GetKeyDown(KeyCode.H))
            {
                Question();
            }
            else
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                fRight = true;
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                fLeft = true;
            }
            else
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                fUp = true;
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                fDown = true;
            }

            if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                fRight = false;
            }
            if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                fLeft = false;
            }
            if (Input.GetKeyUp(KeyCode.UpArrow))
            {
                fUp = false;
            }
            if (Input.GetKeyUp(KeyCode.DownArrow))
            {
                fDown = false;
            }

            // This runs every frame, so drags follow the pointer and held arrow keys keep panning.
            CameraMove();
        }
        catch
		{
            // Only the first failure shows the violet marker; the flag is never reset, so later
            // failures are silent.
            if (!fErrorUpdate)
            {
                GO.ONrepUpdate();
                fErrorUpdate = true;
            }
        }
	}

    static GameObject cameraGO = null;
    static Vector3 beginCamera = new Vector3(0, 0, -10f);
    /// <summary>
    /// CameraMove overwrites this with the frame time before each keyboard step.
    /// </summary>
    static float delta = 0.1f;
    static bool fRight = false;
    static bool fLeft = false;
    static bool fUp = false;
    static bool fDown = false;
    /// <summary>
    /// These are the bounds for the camera's x and y while panning.
    /// </summary>
    static float minX= -5f;
    static float maxX = 5f;
    static float minY = -5f;
    static float maxY = 3f;
    /// <summary>
    /// Holds the pending press animation; while it is not null, further clicks are ignored.
    /// </summary>
    static ACL CClick = null;
    static bool fErrorUpdate = false;
    static bool fMouseButtonDown = false;
    static Vector3 startPositionDown = new Vector3(0, 0, 0);
    static bool fTouch = false;
    static Vector2 startPositionTouch = new Vector2(0, 0);
    static Vector3 startPositionCamera = new Vector3(0, 0, 0);

    static void OnClick(GameObject goClick)
    {
        // Only one button animation runs at a time, so clicks are dropped until Update clears
        // CClick.
        if (CClick != null) return;

        if (goClick.name == "backspace")
        {
            if (CClick == null)
            {
                OnClickSetScale(goClick);
                Backspace();
            }
        }
        else
        if (goClick.name == "question")
        {
            if (CClick == null)
            {
                OnClickSetScale(goClick);
                Question();
            }
        }
    }

    static void OnClickSetScale(GameObject goClick)
    {
        Vector3 pOld = goClick.transform.localScale;
        // Shrinks x and y by a factor of 1.1 for a pressed look, so a scale of 2 becomes about
        // 1.82; z is kept.
        goClick.transform.localScale = new Vector3(pOld.x / 1.1f, pOld.y / 1.1f, pOld.z);
        ACL c = new ACL();
        c.k = goClick;
        // The number of seconds until Update restores the saved scale. It is stored boxed as an
        // object, so Update casts it back to float.
        c.n = 0.3f;
        c.l = pOld;
        CClick = c;
    }

    static void CameraMove()
    {
        if (fTouch)
        {
            Vector3 pCurrent = Input.GetTouch(0).position;
            // Pointer movement is converted at 50 screen pixels per world unit and subtracted, so
            // the scene follows the finger. Dragging 100 pixels right from camera x 0 gives x -2,
            // and the result is then clamped to the x and y bounds.
            Vector2 pDelta = new Vector2((pCurrent.x - startPositionTouch.x) / 50f, (pCurrent.y - startPositionTouch.y) / 50f);
            Vector2 pNew = new Vector2(startPositionCamera.x - pDelta.x, startPositionCamera.y - pDelta.y);
            if (pNew.x < minX) pNew.x = minX;
            else if (pNew.x > maxX) pNew.x = maxX;
            if (pNew.y < minY) pNew.y = minY;
            else if (pNew.y > maxY) pNew.y = maxY;
            // z is kept from the drag start, so the camera's distance to the sprites does not
            // change.
            cameraGO.transform.position = new Vector3(pNew.x, pNew.y, startPositionCamera.z);
        }
        else
        if (fMouseButtonDown)
        {
            Vector3 pCurrent = Input.mousePosition;
            // This uses the same mapping as touch, based on the mouse position saved at button
            // down.
            Vector2 pDelta = new Vector2((pCurrent.x - startPositionDown.x)/50f, (pCurrent.y - startPositionDown.y) / 50f);
            Vector2 pNew = new Vector2(startPositionCamera.x - pDelta.x, startPositionCamera.y - pDelta.y);
            if (pNew.x < minX) pNew.x = minX;
            else if (pNew.x > maxX) pNew.x = maxX;
            if (pNew.y < minY) pNew.y = minY;
            else if (pNew.y > maxY) pNew.y = maxY;
            cameraGO.transform.position = new Vector3(pNew.x, pNew.y, startPositionCamera.z);
        }
        else
        if (fRight || fLeft || fUp || fDown)
        {
            // Keyboard panning moves one world unit per second, using the frame time.
            delta = Time.deltaTime;
            Vector3 newPosition = cameraGO.transform.position;
            // Right and Up move the camera toward minX and minY, so the scene appears to shift the
            // named way. A step that would reach a bound is skipped, so the camera stops just
            // inside the bound instead of being clamped to it.
            if (fRight) if (newPosition.x - delta > minX) newPosition.x = newPosition.x - delta;
            if (fLeft) if (newPosition.x + delta < maxX) newPosition.x = newPosition.x + delta;
            if (fUp) if (newPosition.y - delta > minY) newPosition.y = newPosition.y - delta;
            if (fDown) if (newPosition.y + delta < maxY) newPosition.y = newPosition.y + delta;
            cameraGO.transform.position = newPosition;
        }
    }

    /// <summary>
    /// Escape and Q both end the application.
    /// </summary>
    static void Escape()
    {
        Application.Quit();
    }

    static void Quit()
    {
        Application.Quit();
    }

    static void Backspace()
    {
        // Opens a web page in the system browser; Question opens a different page.
        Application.OpenURL("https://portal.example");
    }

    static void Question()
    {
        Application.OpenURL("https://portal.example/Pg/Index/PgF-PgFNP_NeuroPortalAbout-GP");
    }

    static void InitCamera()
    {
        //Camera
        cameraGO = GameObject.Find("Main Camera");
        // Throwing here lets Start's catch show the start marker and skip building the sprites.
        if (cameraGO == null)
        {
            throw new Exception("Camera is absent");
        }
        cameraGO.isStatic = true;
        // The camera starts at z -10, with the sprites placed at z 0 and above.
        cameraGO.transform.position = beginCamera;
        Camera cameraComponent = cameraGO.GetComponent<Camera>();
        // A perspective projection means each sprite's z position affects its size on screen.
        cameraComponent.orthographic = false;
        // The camera clears to the cloud colour wherever no sprite covers the view.
        cameraComponent.clearFlags = CameraClearFlags.SolidColor;
        cameraComponent.backgroundColor = GO.ColorCloud;
    }


}
