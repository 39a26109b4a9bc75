/*
 * Loads the scene at build index 2 as soon as Return is pressed or a finger touches down on the
 * screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class SceneAdvancer2 : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Return) || (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Began))
        {
            SceneManager.LoadScene(2);
        }
    }
}
