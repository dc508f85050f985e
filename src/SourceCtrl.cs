/*
 * When enabled, it checks the object's AudioSource: if the source or its clip is missing, it logs
 * the name given by SetSoundName and destroys the object. For a clip that does not loop, it counts
 * down the clip length plus 0.1 seconds in a coroutine.
 */
using UnityEngine;
using System.Collections;

public class SourceCtrl : MonoBehaviour
{
	string _soundName;
	float timer;
	void OnEnable()
	{
		AudioSource source = gameObject.GetComponent<AudioSource> ();
		if (source != null) {
			if ( source.clip == null)
			{
                Debug.LogError("The sound Clip is null!! file name: " + _soundName);
                GameObject.DestroyObject(gameObject);
			}
			else if (!source.loop) {
				timer = source.clip.length + 0.1f;
				// Stopping before starting means re-enabling the object restarts one countdown
				// rather than running two.
				StopCoroutine ("ReturnPool");
				StartCoroutine ("ReturnPool");
			}
		} else {
			Debug.LogError ("The sound Clip is null!! file name: " + _soundName);
			GameObject.DestroyObject (gameObject);
		}
	}

	public void SetSoundName(string soundName)
	{
		this._soundName = soundName;
	}

	IEnumerator ReturnPool()
	{
		while (timer > 0.0001f) {
			timer -= Time.deltaTime;
			yield return null;
		}
        if (this != null)
        {
        }
    }
}
