/*
 * Loads the background and fight music clips and switches the object's AudioSource between them.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour 
{

    AudioClip bgGround;
    AudioClip musicFight;
    AudioSource audioSource;

    void Awake()
    {

        audioSource = GetComponent<AudioSource>();
        musicFight = Resources.Load("Audio/music_fight") as AudioClip;
        bgGround = Resources.Load("Audio/bgSound") as AudioClip;
    }



    void StartMusic()
    {
        // Background music restarts only when another clip is playing, whereas fight music always
        // restarts.
        if (audioSource.clip != bgGround)
        {
            audioSource.clip = bgGround;
            audioSource.Play();
        }
    }

    
    void PlayFightingMusic()
    {
        audioSource.clip = musicFight;
        audioSource.Play();
    }
}
