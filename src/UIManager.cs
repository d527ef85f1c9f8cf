/*
 * Exposes Application.Quit through a public method on a component.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{

    public void QuitGame()
    {
        Application.Quit();
    }

}
