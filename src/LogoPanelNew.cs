/*
 * Runs UITween's ShowA_Cor on the logo object, pauses 0.2 seconds, reruns it with the first two
 * arguments swapped, then loads the Logo scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class LogoPanelNew : MonoBehaviour
{
	[SerializeField] GameObject m_LogoObj;

	void Start()
	{
		StartCoroutine(Show());
	}

	IEnumerator Show()
	{
		yield return StartCoroutine(UITween.ins.ShowA_Cor(m_LogoObj, 0, 1, 2));
		yield return new WaitForSeconds(0.2f);
		yield return StartCoroutine(UITween.ins.ShowA_Cor(m_LogoObj, 1, 0, 2));

		// Runs only after both nested coroutines have finished, because each yield return of
		// StartCoroutine waits for completion.
		SceneManager.LoadScene("Logo");
	}
}
