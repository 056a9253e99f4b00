/*
 * Static bridge from UI buttons to the current game controller. Restart and continue calls are
 * forwarded to it, and Update switches to the in-game UI on the frame the game starts.
 */
using UnityEngine;

public class UIControllerGame : MonoBehaviour
{
    private static UIControllerGame m_instance;

    /// <summary>
    /// The instance is recorded when Unity constructs the component, which is earlier than Awake.
    /// </summary>
    private UIControllerGame()
    {
        m_instance = this;
    }

    [SerializeField]
    private GameControllerBase m_game;

    public static GameControllerBase Game
    {
        get { return m_instance.m_game; }
        set { m_instance.m_game = value; }
    }

    public static void RestartGame()
    {
        m_instance.m_game.StartNewGameInternal();
    }

    public static void ContinueGame()
    {
        m_instance.m_game.ContinueGameInternal();
    }

    private bool m_prevGameInProgress;

    private void Update()
    {
        // Only the false-to-true change of GameInProgress swaps the menus, so they are switched
        // once per game start and not every frame.
        if(m_prevGameInProgress == false && m_game.GameInProgress)
        {
            UIController.Hide("MainMenu");
            UIController.Hide("HowToPlay");
            UIController.Show("InGameUI");
        }

        m_prevGameInProgress = m_game.GameInProgress;
    }
}
