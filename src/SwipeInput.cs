/*
 * Runs a carousel menu for choosing a car or, with isStageSelect set, a stage, by moving the
 * camera toward the selected child of this object. The selection lives in MenuManager's static
 * selectedCar or selectedStage. Touch swipes and the Horizontal input axis change it within 0 to
 * itemsTotal - 1. Each frame, Update reads the selection back to pick the target, refresh the
 * counter text, slide the camera and swing the target. Swipe and axis input are ignored while
 * panelSettings is active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwipeInput : MonoBehaviour
{
    public Transform cam;
    /// <summary>
    /// Start fills this from the children in hierarchy order, so a child's index equals its
    /// selection index.
    /// </summary>
    public Transform[] contentItems;
    public int itemsTotal;
    public Text textCarsTotal;

    private Transform target;
    private float xVelocity=0.0f;

    public bool debugWithArrowKeys = true;

    /// <summary>
    /// A touch held longer than this many seconds counts as a press and is ignored.
    /// </summary>
    public const float MAX_SWIPE_TIME = 0.5f; 
    /// <summary>
    /// Measured as a fraction of screen width, for example about 76 pixels on a screen 1080 pixels
    /// wide.
    /// </summary>
    public const float MIN_SWIPE_DISTANCE = 0.07f;

    public float smoothTime = 0.3f;

    /// <summary>
    /// Upper bound, in degrees, of the selected item's idle yaw swing; zero or less turns the swing
    /// off.
    /// </summary>
    public float rotFl = 15f;

    private bool swipedRight = false;
    private bool swipedLeft = false;
    private bool swipedUp = false;
    private bool swipedDown = false;

    float startTime;
    Vector2 startPos;

    /// <summary>
    /// Cooldown for the Horizontal axis: while it is above zero, holding the axis does not step the
    /// selection again.
    /// </summary>
    float pressDelay;

    public bool isStageSelect;

    public GameObject panelSettings;

    public MenuManager menuMan;

    // Use this for initialization
    void Start()
    {
        contentItems = new Transform[transform.childCount];

        for (int i = 0; i < transform.childCount; ++i)
        {
            contentItems[i] = transform.GetChild(i);
            }


            itemsTotal = contentItems.Length;
            }

    public void Update()
    {
            // The swipe flags describe only this frame, so they are cleared before any input is
            // read.
            swipedRight = false;
            swipedLeft = false;
            swipedUp = false;
            swipedDown = false;

            if(isStageSelect)
            {
                // The static index must already be within 0 to itemsTotal - 1; only the input code
                // below keeps it in that range.
                target = contentItems[MenuManager.selectedStage];
                // Shows the position counting from one, for example index 1 of 5 items reads
                // "2/5".
                textCarsTotal.text = (MenuManager.selectedStage+1).ToString()+"/"+itemsTotal.ToString();
            }
            else
            {
            target = contentItems[MenuManager.selectedCar];
            textCarsTotal.text = (MenuManager.selectedCar+1).ToString()+"/"+itemsTotal.ToString();
            }

            // Only x is smoothed. xVelocity is SmoothDamp's velocity state and has to persist
            // between frames.
            float newPosition = Mathf.SmoothDamp(cam.position.x, target.position.x, ref xVelocity, smoothTime);
            cam.position = new Vector3(newPosition, cam.position.y, cam.position.z);

            if(rotFl>0)
            {
            // PingPong swings the yaw between 0 and rotFl at 10 degrees per second. With rotFl at
            // 15 and Time.time at 2, the value 20 folds back to 10 degrees.
            target.localEulerAngles = new Vector3(0, Mathf.PingPong(Time.time * 10, rotFl), 0f);
            }

        
            if (Input.touches.Length > 0 && !panelSettings.activeInHierarchy)
            {
                Touch t = Input.GetTouch(0);
                if (t.phase == TouchPhase.Began)
                {
                    // Both coordinates are divided by Screen.width, so the swipe length is
                    // measured on one scale along both axes.
                    startPos = new Vector2(t.position.x / Screen.width, t.position.y / Screen.width);
                    startTime = Time.time;
                }
                if (t.phase == TouchPhase.Ended)
                {
                    // Returning here ends Update for the frame, so the axis and arrow-key handling
                    // below is also skipped.
                    if (Time.time - startTime > MAX_SWIPE_TIME) // press too long
                        return;

                    Vector2 endPos = new Vector2(t.position.x / Screen.width, t.position.y / Screen.width);

                    Vector2 swipe = new Vector2(endPos.x - startPos.x, endPos.y - startPos.y);

                    if (swipe.magnitude < MIN_SWIPE_DISTANCE) // Too short swipe
                        return;

                    // Only the larger component counts, and a vertical swipe changes no selection.
                    if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y))
                    { // Horizontal swipe
                        // A rightward swipe moves to the previous item and a leftward swipe to the
                        // next one.
                        if (swipe.x > 0)
                        {
                            swipedRight = true;

                            if (isStageSelect)
                            {
                                if(MenuManager.selectedStage > 0)
                                {
                                    MenuManager.selectedStage --;

                                    // Clearing every item's rotation brings the item that was
                                    // swinging back to rest when the target changes.
                                    for(int i=0; i<contentItems.Length; i++)
                                         contentItems[i].eulerAngles = Vector3.zero;
                                }
                            }
                            else
                            {
                                if(MenuManager.selectedCar > 0)
                                {
                                MenuManager.selectedCar --;

                                    for(int i=0; i<contentItems.Length; i++)
                                         contentItems[i].eulerAngles = Vector3.zero;
                                } 
                            }
                        }
                        else
                        {
                            swipedLeft = true;

                            if (isStageSelect)
                            {
                                if(MenuManager.selectedStage < itemsTotal-1)
                                {
                                   MenuManager.selectedStage ++;

                                    for(int i=0; i<contentItems.Length; i++)
                                         contentItems[i].eulerAngles = Vector3.zero;
                                }
                            }
                            else
                            {
                                if(MenuManager.selectedCar < itemsTotal-1)
                                {
                                MenuManager.selectedCar ++;

                                    for(int i=0; i<contentItems.Length; i++)
                                         contentItems[i].eulerAngles = Vector3.zero;
                                }
                            }

                        }
                    }

                }
            }
        if(pressDelay > 0f)
        {
        // Drains at three units per second, so after a step the axis can repeat after about a
        // third of a second, which is 20 frames at 60 fps.
        pressDelay -= Time.deltaTime * 3f;
        }

        if(!panelSettings.activeInHierarchy)
        {
            // The 0.4 threshold ignores small axis values. Pushing right steps forward, the
            // opposite of a rightward swipe.
            if(Input.GetAxis("Horizontal") > 0.4f && pressDelay <= 0f)
            {
                pressDelay = 1f;
                swipedRight = true;

                if (isStageSelect)
                            {
                                if(MenuManager.selectedStage < itemsTotal-1)
                                {
                                    MenuManager.selectedStage ++;
                                }
                            }
                            else
                            {
                                if(MenuManager.selectedCar < itemsTotal-1)
                                {
                                MenuManager.selectedCar ++;

                                    for(int i=0; i<contentItems.Length; i++)
                                         contentItems[i].eulerAngles = Vector3.zero;
                                }
                            }
            }
            if(Input.GetAxis("Horizontal") < -0.4f && pressDelay <= 0f)
            {
                pressDelay = 1f;
                swipedLeft = true;

                if (isStageSelect)
                            {
                                if(MenuManager.selectedStage > 0)
                                {
                                    MenuManager.selectedStage --;
                                }
                            }
                            else
                            {
                                if(MenuManager.selectedCar > 0)
                                {
                                MenuManager.selectedCar --;

                                    for(int i=0; i<contentItems.Length; i++)
                                         contentItems[i].eulerAngles = Vector3.zero;
                                }
                            }
            }

           
            if (debugWithArrowKeys)
            {
               
                // Each flag is ORed with what touch or the axis already set this frame, so the
                // arrow keys never clear them.
                swipedDown = swipedDown || Input.GetKeyDown(KeyCode.DownArrow);
                swipedUp = swipedUp || Input.GetKeyDown(KeyCode.UpArrow);
                swipedRight = swipedRight || Input.GetKeyDown(KeyCode.RightArrow);
                swipedLeft = swipedLeft || Input.GetKeyDown(KeyCode.LeftArrow);

           }
        }
    }
}
