/*
 * Loads the scene named DownloadScene as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class LoadSceneTest : MonoBehaviour
{
  
    void Start()
    {
        SceneManager.LoadScene("DownloadScene");
    }

    // Update is called once per frame
    void Update()
    {

    }

  
}
