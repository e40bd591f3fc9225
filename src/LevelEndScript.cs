/*
 * Loads the scene with the configured build index as soon as any collider enters this trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelEndScript : MonoBehaviour
{
    public int loadSceneId;

    void Start()
    {
        
    }
    void Update()
    {
        
    }
    
    private void OnTriggerEnter2D() {
        Debug.Log("AAAAAAAA");
        SceneManager.LoadScene(loadSceneId);
    }
}
