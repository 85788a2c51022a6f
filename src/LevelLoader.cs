/*
 * Loading screen that shows a random tip, then after two seconds loads the sceneNames entry at the
 * selected stage index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelLoader : MonoBehaviour
{
    public string[] sceneNames;
    public Text loadingText;
    public string[] loadTips;

    void Start()
    {
        StartCoroutine(ChangeScene());
        // loadTips must be non-empty.
        loadingText.text = "" + loadTips[Random.Range(0, loadTips.Length)];
    }

   
    IEnumerator ChangeScene()
    {
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene(sceneNames[SavesManager.SelectedStage]);
    }
}
