/*
 * Base class for a game's controller. Awake wires the shared services: it sets the save prefix,
 * registers with UIControllerGame, registers the game canvas, sets the game raycaster and audio
 * clips, and then calls the Init hook. Start begins a new game through StartNewGameInternal, which
 * resets state, reloads the high score and shows the menus before calling the subclass's
 * StartNewGame. GameOver shows the summary, pauses time and saves a beaten high score.
 */
using UnityEngine;
using UnityEngine.UI;
using GALRINOR;

public abstract class GameControllerBase : MonoBehaviour
{
    [SerializeField]
    private string m_gameID;
    
    [SerializeField]
    private Sprite[] m_icons;
    
    [SerializeField]
    private AudioClip[] m_sfx;

    [SerializeField]
    private AudioClip[] m_music;

    private bool m_gameInProgress;
    public bool GameInProgress
    {
        get { return m_gameInProgress; }
        set { m_gameInProgress = value; }
    }

    private bool m_gameIsOver;
    public bool GameIsOver
    {
        get { return m_gameIsOver; }
        set { m_gameIsOver = value; }
    }

    private int m_points;

    public int Points
    { 
        get { return m_points; }
        set
        {
            // The label is rewritten only when the value changes, so setting Points to 0 when it
            // is already 0 leaves the label as it is.
            if(m_points != value)
            {
                m_points = value;
                UIController.SetLabel("Points", m_points.ToString());
            }
        }
    }

    private int m_highscore;
    public int Highscore
    {
        get { return m_highscore; }
    }

    public bool NewHighscore
    {
        // Compares against the best score loaded at the last new game; tying that score does not
        // count as a new high score.
        get { return m_points > m_highscore; }
    }

    public abstract void StartNewGame();

    private void Awake()
    {
        // The save prefix is set before any other setup and before the save reads done in Start.
        SaveData.SaveDataPrefix = m_gameID;

        UIControllerGame.Game = this;

        // The game UI is registered with inactive canvases included, but the raycaster below is
        // set only when an active canvas is found.
        UIController.SetGameUI(GetComponentInChildren<Canvas>(true));
        Canvas gameCanvas = GetComponentInChildren<Canvas>();

        if(gameCanvas != null)
        {
            HyperInput.SetGameGraphicsRaycaster(gameCanvas.GetComponent<GraphicRaycaster>());
        }

        HyperAudio.Setup(m_sfx, m_music);

        // Subclass setup runs after the shared services above are in place; Unity then calls
        // Start, which begins the first game.
        Init();
    }

    private void Start()
    {
        StartNewGameInternal();
    }

    public virtual void ContinueGame()
    {

    }

    public virtual void Init()
    {
    }

    public void StartNewGameInternal()
    {
        // The best score is reloaded at every new game, so a record written in GameOver becomes
        // the new bar.
        m_highscore = SaveData.GetIntValue("bestPoints", 0);
        m_gameInProgress = false;
        m_gameIsOver = false;
        Points = 0;
        UIController.Show("MainMenu");
        UIController.Show("HowToPlay");
        StartNewGame();
    }

    public void ContinueGameInternal()
    {
        m_gameInProgress = false;
        m_gameIsOver = false;
        ContinueGame();
    }

    public void GameOver(string summary)
    {
        m_gameInProgress = false;
        m_gameIsOver = true;
        UIController.SetLabel("GameSummary", summary);
        UIController.Hide("InGameUI");
        UIController.Show("Summary");
        UIController.PauseTime();

        if(NewHighscore)
        {
            SaveData.SetIntValue("bestPoints", Points, true);
        }
    }
}
