/*
 * Drives a scene-transition overlay. An instance marked unload plays "Unload" once in Awake; any
 * other instance moves to the front and plays "Load" on each enable. InitiateLoad enables it, and
 * LoadScene loads the chosen scene asynchronously in a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UITransitionLoadingScreen : MonoBehaviour
{
    public enum Scenes { World };

    public bool unload;
    public Animator anim;
    public Scenes loadScene;
    
    void Awake()
    {
        if ( unload == true )
        {
            anim.SetTrigger("Unload");
        }
    }

    void OnEnable()
    {
        transform.SetAsLastSibling();
        if ( unload == false )
        {
            anim.SetTrigger("Load");
        }
    }

    void OnDisable()
    {
        gameObject.SetActive(false);
    }

    public void InitiateLoad()
    {
        gameObject.SetActive(true);
    }

    public void LoadScene()
    {
        StartCoroutine( LoadSceneCoroutine() );
    }

    IEnumerator LoadSceneCoroutine()
    {
        // The enum name is used as the scene name, so Scenes.World loads the scene named "World".
        AsyncOperation load = Application.LoadLevelAsync(loadScene.ToString());
        yield return load;
    }
}
