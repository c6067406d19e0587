/*
 * Plays background music when Yarn dialogue runs the "play" or "stop" commands. Each call picks an
 * AudioSource: the one on "Audio Source_BGM" when this component sits on an object named
 * "SoundSystem", otherwise its own. A different clip that is still playing is faded out, and a
 * coroutine waits for silence before playing the clip named from audioList. The shared coroutine
 * fields let a newer request replace a pending one and keep a fade from starting twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundHandler : MonoBehaviour {

	public AudioClip[] audioList;

	AudioSource sounds;

	void Awake() {
	}

    [Yarn.Unity.YarnCommand("play")]
    public void playMusic(string soundFileName) {

		try {
			if(gameObject.name == "SoundSystem") {
				GameObject soundSource = GameObject.Find("Audio Source_BGM");
				sounds = soundSource.GetComponent<AudioSource>();
			} else {

				sounds = gameObject.GetComponent<AudioSource>();
			}
				

			// A different clip still playing gets a 1-second fade, unless one is already running.
			// StartMusic waits for it to stop before switching clips.
			if(sounds.clip != null && sounds.clip.name != soundFileName) {
				if(sounds.isPlaying && fadingCoroutine == null) {
					fadingCoroutine = FadeOut(sounds, 1f);
					StartCoroutine(fadingCoroutine);
				}
			}

			// A request still waiting for the old clip to stop is replaced by this newer one.
			if(startingCoroutine != null) {
				StopCoroutine(startingCoroutine);
			}
			startingCoroutine = StartMusic(sounds, soundFileName);

			StartCoroutine(startingCoroutine);
		
		}
		catch (MissingReferenceException e) {
			Debug.Log(e);
		}
	}

		IEnumerator fadingCoroutine;
		IEnumerator startingCoroutine;

	IEnumerator StartMusic(AudioSource sounds, string soundFileName) {

			// Polls every 0.1 s; when no fade was started, this waits for the current clip to end
			// on its own.
			while (sounds.isPlaying) {
				yield return new WaitForSeconds(0.1f);
			}

			AudioClip selected = null;
				
			// The match ignores case and does not stop at the first hit, so the last matching
			// entry in audioList wins.
			for(int i = 0; i < audioList.Length; i++) {
				if(soundFileName.ToLower() == audioList[i].name.ToLower()) {
					selected = audioList[i];
				}
			}
			if(selected == null) {
				// With no match, a 2-second clip is made instead: 88200 samples at 44100 Hz, mono.
				selected = AudioClip.Create("temp", 88200, 1, 44100, true);
			}
			sounds.clip = selected;
			sounds.PlayDelayed(0);

			Debug.Log("Playing song: " + sounds.clip.name);

			StopCoroutine(startingCoroutine);
		}

    [Yarn.Unity.YarnCommand("stop")]
    public void stopMusic(string soundFileName) {
		if(gameObject.name == "SoundSystem") {
			GameObject soundSource = GameObject.Find("Audio Source_BGM");
			sounds = soundSource.GetComponent<AudioSource>();
		} else {
			sounds = gameObject.GetComponent<AudioSource>();
		}
			

		fadingCoroutine = FadeOut(sounds, 1f);
		

		StartCoroutine(fadingCoroutine);
			
	}

	/// <summary>
	/// Lowers the volume linearly so it reaches zero after about FadeTime seconds; with start 0.8
	/// and FadeTime 1 it loses 0.8 per second, and a start volume of 0 skips the loop.
	/// </summary>
	private IEnumerator  FadeOut(AudioSource audioSource, float FadeTime) {
            float startVolume = audioSource.volume;

            while (audioSource.volume > 0) {
                audioSource.volume -= startVolume * Time.deltaTime / FadeTime;

                yield return null;
            }

				
			audioSource.Stop();
			// Restoring the volume lets the next clip play at its original level.
			audioSource.volume = startVolume;


			StopCoroutine(fadingCoroutine);
			// Clearing the field lets playMusic start a new fade later.
			fadingCoroutine = null;
        }

}
