/*
 * In the editor only, if the loading scene has not been shown yet, immediately destroys every
 * other GameObject and loads scene index 0. In builds, or once the loading scene has been shown,
 * the component just removes itself.
 */
using UnityEngine;

public class LoadingSceneRedirect : MonoBehaviour
{
    private void Awake()
    {
        if (LoadingSceneLogic.LoadingSceneShown || Application.isEditor == false)
        {
            GameHelper.destroy_component(this);
            return;
        }

        // This finds active objects only. The redirect's own object is spared so the loop does not
        // destroy the running script.
        GameObject[] objects = (GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[]);
        for (int i = 0; i < objects.Length; ++i)
        {
            if (objects[i] == gameObject)
            {
                // we don't want to destroy the game manager in the build scene
                continue;
            }
            GameObject.DestroyImmediate(objects[i]);
        }
        Application.LoadLevel(0);
    }
}
