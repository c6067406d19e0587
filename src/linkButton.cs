/*
 * Passes the given link to Application.OpenURL to open it outside the game.
 */
using UnityEngine;

public class linkButton : MonoBehaviour
{
    public void openBrowser(string link) {
        Application.OpenURL(link);
    }
}
