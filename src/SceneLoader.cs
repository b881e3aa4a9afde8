/*
 * In Awake, additively loads build scenes from index 1 upward that are not yet open and stops at
 * the first that already is, so scene 0 is never loaded here.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public Scene Scene;

    void Awake()
    {
        for (int i = 1; i < SceneManager.sceneCountInBuildSettings; i++)
        {
            bool isLoaded = false;
            for (int j = 0; j < SceneManager.sceneCount; j++)
            {
                if (SceneManager.GetSceneAt(j).buildIndex == i)
                {
                    isLoaded = true;
                    break;
                }
            }

            if (!isLoaded)
            {
                SceneManager.LoadScene(i, LoadSceneMode.Additive);
            }
            else
            {
                // With scenes 1 to 3 in the build and scene 2 already open, scene 1 loads, the
                // loop stops at 2, and scene 3 stays unloaded.
                break;
            }
        }
    }
}
