/*
 * Quits the application on the frame the Escape key, which Android's back button sends, goes down.
 */
using UnityEngine;

public class AndroidBackButton : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
