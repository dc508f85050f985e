/*
 * Pins a UI marker over a world object as seen by the minimap camera, projecting it again every
 * frame. SetMapPrompt must be called first to give the marker a target and a camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniPromptSelfCtrl : MonoBehaviour
{
    private Camera miniCamera;
    private GameObject prompt;

    public void SetMapPrompt(GameObject promptObj, Camera minimapCamera)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        miniCamera = minimapCamera;
        prompt = promptObj;
        Vector3 pos = miniCamera.WorldToScreenPoint(prompt.transform.position);
        // Screen depth is dropped, so the marker sits at z 0 whatever the object's distance.
        GetComponent<RectTransform>().position = new Vector3(pos.x, pos.y, 0);
    }

    private void Update()
    {
        // Unity's null check also covers a destroyed target, which stops the tracking.
        if (prompt == null)
            return;

        Vector3 pos = miniCamera.WorldToScreenPoint(prompt.transform.position);
        GetComponent<RectTransform>().position = new Vector3(pos.x, pos.y, 0);
    }
}
