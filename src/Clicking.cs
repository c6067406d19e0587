/*
 * Plays a click sound through a shared audio source whenever the Button on this object is clicked.
 * Awake preloads the clip, and Start finds the source by name and registers the listener.
 * PlayClickSound swaps in this object's clip only when overriding or when the source has none.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Clicking : MonoBehaviour
{
    public AudioClip audioClip;
    public AudioSource source;
    public bool overrideSound;
    private float VOLUME = 0.8f;

    void Awake()
    {
        if (audioClip != null)
        {
            audioClip.LoadAudioData();
        }
        else
        {
            Debug.Log("Warning: no audio set for " + gameObject.name);

        }
    }

    void Start()
    {
        try
        {
            // Needs an object named "Audio Source_Clicks". If Find returns null, the next line
            // throws NullReferenceException, and the warning below is logged.
            GameObject audioObject = GameObject.Find("Audio Source_Clicks");
            source = audioObject.GetComponent<AudioSource>();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
            Debug.Log("Warning: no audio source set for " + gameObject.name);
        }


        // This requires a Button on the same object, or the listener line throws.
        Button button = gameObject.GetComponent<Button>();
        button.onClick.AddListener(PlayClickSound);
    }

    void PlayClickSound()
    {
        Debug.Log(gameObject.name + " was clicked.");
        // Errors such as a null source are logged instead of thrown, so a failed sound does not
        // break the click.
        try
        {
            // Without overrideSound, whatever clip the shared source already holds is replayed.
            // The first button to set a clip therefore decides it for later ones.
            if (overrideSound || source.clip == null)
            {
                source.clip = audioClip;
                Debug.Log("Playing: " + source.clip.name);
            }

            source.volume = VOLUME;
            source.Play();

        }
        catch (System.Exception e)
        {
            Debug.Log("Error: " + e);
        }
    }

}
