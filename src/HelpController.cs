/*
 * Loads the scene named Menu when its public LoadMenu method is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class HelpController : MonoBehaviour
{
    public void LoadMenu()
    {
        SceneManager.LoadScene("Menu");
    }
}
