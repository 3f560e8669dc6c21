/*
 * Shows the splash scene for three seconds, then loads the scene named "SceneManager".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneSplash : MonoBehaviour
{
    void Start()
    {
        StartCoroutine (IE_Start());
    }

    IEnumerator IE_Start()
    {
        yield return new WaitForSeconds (3f);
        SceneManager.LoadScene ("SceneManager");
    }


   
}
