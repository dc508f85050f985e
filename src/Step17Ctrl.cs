using UnityEngine;

/// <summary>
/// Stage 17 has no behaviour yet; enabling it changes nothing.
/// </summary>
public class Step17Ctrl : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
