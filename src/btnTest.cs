using UnityEngine;

public class btnTest : MonoBehaviour {
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Only the press and release branches exist, and both do nothing.
    /// </summary>
    void OnPress(bool isDown)
    {
        if (!isDown)
        {
        }
        else
        {

        }
    }
}
