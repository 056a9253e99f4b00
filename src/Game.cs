/*
 * On Awake, instantiates the game controller prefab, but only when exactly one is assigned; with
 * none or several, no controller is created.
 */
using UnityEngine;

public class Game : MonoBehaviour
{
    [SerializeField]
    private GameControllerBase[] gameControllerPrefab;

    private GameControllerBase gameController;

    private void Awake()
    {

        if (gameControllerPrefab != null)
        {
            if (gameControllerPrefab.Length == 1)
            {
                gameController = Instantiate(gameControllerPrefab[0]);
            }
        }
    }
}
