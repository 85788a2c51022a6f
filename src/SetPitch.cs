/*
 * Each new instance raises the shared GameManager.coinPitch by 0.1 while it is below 1.4, then
 * gives its AudioSource that pitch.
 */
using UnityEngine;

public class SetPitch : MonoBehaviour
{
private AudioSource audioSource;

private void Awake()
{
    audioSource = GetComponent<AudioSource>();

    if(GameManager.coinPitch < 1.4f)
    {
        GameManager.coinPitch += 0.1f;
    }

    audioSource.pitch = GameManager.coinPitch;
}
}
