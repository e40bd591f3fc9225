/*
 * Toggles an assigned AudioSource between playing and stopped, and updates an optional button
 * label so it names the next action.
 */
using UnityEngine;
using TMPro;

public class AudioTalent : MonoBehaviour
{
    public AudioSource audioSource;
    public TMP_Text buttonText; 

    public void ToggleMusic()
    {
        if (audioSource != null)
        {
            // isPlaying decides the direction, so a clip that ended on its own counts as stopped
            // and the next call starts it again.
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
                if (buttonText != null)
                {
                    buttonText.text = "Play"; 
                }
            }
            else
            {
                audioSource.Play();
                if (buttonText != null)
                {
                    buttonText.text = "Stop"; 
                }
            }
        }
        else
        {
            Debug.LogWarning("AudioSource ei ole asetettu.");
        }
    }
}
