/*
 * Binds a slider to SavesManager.bgmVolume. The slider shows the stored value whenever it is
 * enabled, SetBgmVolume copies changes into the static and AudioListener.volume, and OnDisable
 * stores the value under the key SavesManager loads.
 */
using UnityEngine;
using UnityEngine.UI;
using SecPlayerPrefs;

public class VolumeSet : MonoBehaviour
{

private Slider myslider;

#region start
void Start()
{        
    myslider = GetComponent<Slider>();
    myslider.value = (SavesManager.bgmVolume);
}

void OnEnable()
{        
    myslider = GetComponent<Slider>();
    myslider.value = (SavesManager.bgmVolume);
}
#endregion

public void SetBgmVolume()
{
    SavesManager.bgmVolume = myslider.value;

    //set the volume
    AudioListener.volume = SavesManager.bgmVolume;
}    

#region reset environment
    void OnDisable()
    {  
       SecurePlayerPrefs.SetFloat("BGMVOL", SavesManager.bgmVolume);
    }
#endregion
}
