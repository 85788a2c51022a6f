using UnityEngine;

/// <summary>
/// Script that starts taking a screenshot when the player passes
/// </summary>
public class ScreenshotTrigger : MonoBehaviour
{
     public GameManager gManage;

     void Start()
    {
        gManage = GameObject.Find("GameplayManager").GetComponent<GameManager>();
    }
    /// <summary>
    /// Checks for the player on the trigger and starts the screenshot coroutine
    /// </summary>
    /// <param name="target">Player that's impacting this gameObject</param>
   void OnTriggerEnter(Collider target)
   {
       // Unity sends trigger messages to disabled scripts too, so enabled is checked here.
       if(enabled && target.tag == "Player")
       {
            // Started by name on the GameManager found at Start, so the coroutine runs on that
            // object rather than on this trigger.
            gManage.StartCoroutine("TakeScreenshot");
            this.enabled = false;
       }
   }

   
}
