/*
 * Runs a brick-breaker round over a column of stacked stages. StartNewGame clears the old objects,
 * spawns a paddle with one ball anchored to it, generates two stages and waits with time paused
 * for a touch. After that, each Update replaces the bottom stage once it is destroyed, slides the
 * stack back down and adds a point. It also prunes destroyed balls and ends the game when none
 * remain. Init sets the static instance and both lists, so it has to run before StartNewGame or
 * the static AddBall.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using System.Collections.Generic;

public class Hyperoid : GameControllerBase
{
    /// <summary>
    /// Set in Init and read by the static AddBall.
    /// </summary>
    static Hyperoid m_instance = null;
    [SerializeField, Space(15)] private Ball m_ballPrefab = null;
    [SerializeField] private Paddle m_paddlePrefab   = null;
    [SerializeField] private Stage  m_stagePrefab    = null;
    [SerializeField] private StagesLoader m_stagesLoader = null;
    [SerializeField] private StageBuilder m_stageBuilder = null;

    /// <summary>
    /// Destroyed balls compare equal to null and are pruned from this list in Update.
    /// </summary>
    [SerializeField] private List<Ball> m_balls = null;

    private Paddle m_paddle = null;
    /// <summary>
    /// Ordered bottom to top; index 0 is the lowest stage, the one Update checks for destruction.
    /// </summary>
    private List<Stage> m_stages = null;

    /// <summary>
    /// State to continue to next stage/start the game.
    /// </summary>
    private eHyperoidState m_gameState = new eHyperoidState();
    /// <summary>
    /// Count of stages created so far; StartNewGame resets it to 0. GenerateStage turns it into
    /// difficulty, and AddStage() uses it as the loader index.
    /// </summary>
    private int m_levelCreationIndex = 0;

    /// <summary>
    /// Destroy takes effect at the end of the frame; passing true also finds inactive drops and
    /// lasers. m_paddle keeps its stale reference here until StartNewGame reassigns it.
    /// </summary>
    private void ClearPreviousGame()
    {
        //Destroy balls
        for (int i = 0; i < m_balls.Count; i++)
        {
            GameObject.Destroy(m_balls[i].gameObject);
        }
        m_balls.Clear();
        //Destroy stages
        for (int s = 0; s < m_stages.Count; s++)
        {
            GameObject.Destroy(m_stages[s].gameObject);
        }
        m_stages.Clear();
        //Destroy Paddle
        if (m_paddle != null)
        {
            GameObject.Destroy(m_paddle.gameObject);
        }
        //Destroy helpers
        Drop[] drops = GetComponentsInChildren<Drop>(true);
        foreach (var d in drops)
        {
            GameObject.Destroy(d.gameObject);
        }
        Laser[] lasers = GetComponentsInChildren<Laser>(true);
        foreach (var l in lasers)
        {
            GameObject.Destroy(l.gameObject);
        }
    }

    private void AddStage()
    {
        // GetStageLayout wraps the index around the loaded layouts, so the sequence repeats.
        Stage newStage = m_stageBuilder.BuildLevel(m_stagesLoader.GetStageLayout(m_levelCreationIndex));

        AddStage(newStage);
        m_levelCreationIndex++;
    }

    private void NextStage()
    {
        AddStage();
    }

    private void GenerateStage()
    {
        // Incremented before use, so a new game's first stage uses 1. Index 1 gives width 5,
        // height 5, 15 blocks, maxHeight 1 and one full row of height 1. Index 4 gives width 6,
        // height 6, 30 blocks, maxHeight 2 and two full rows of height 2.
        m_levelCreationIndex++;
        Debug.Log("m_levelCreationIndex: " + m_levelCreationIndex);
        int randomWidth = 4 + (int)Mathf.Sqrt(m_levelCreationIndex);
        int randomHeight = 4 + (int)Mathf.Sqrt(m_levelCreationIndex * 2);
        int blocksCount = 10 + m_levelCreationIndex * 5;

        // Uses the StageBuilder on this GameObject rather than m_stageBuilder, and always asks for
        // two clear rows.
        Stage s = GetComponent<StageBuilder>().GenerateRandomLevel(randomWidth, randomHeight, blocksCount, 2, (int)Mathf.Sqrt(m_levelCreationIndex), randomHeight / 3, 1 + (int)Mathf.Sqrt(m_levelCreationIndex) / 2);
        AddStage(s);
    }

    public void AddStage(Stage stage)
    {
        // A new stage starts at the world Top of the current highest stage, so the stages stack
        // without gaps; the first one starts at y 5.
        if (m_stages.Count > 0)
        {
            stage.transform.position = new Vector3(0, m_stages[m_stages.Count - 1].Top, 0);
        }
        else
        {
            stage.transform.position = new Vector3(0, 5f, 0);

        }
        m_stages.Add(stage);
    }

    public static void AddBall(Ball b)
    {
        // Parenting under the controller lets RefreshStagePositions find the ball's BallMovement
        // among its children.
        b.gameObject.transform.SetParent(m_instance.transform);
        m_instance.m_balls.Add(b);
    }

    public override void StartNewGame()
    {
        ClearPreviousGame();
        UIController.PauseTime();

        m_levelCreationIndex = 0;
        Ball b = GameObject.Instantiate<Ball>(m_ballPrefab, transform);
        m_balls.Add(b);
        m_paddle = GameObject.Instantiate<Paddle>(m_paddlePrefab, transform);
        // The ball stays anchored to the paddle until Update sees a touch in the BallOnPaddle
        // state.
        b.GetComponent<BallMovement>().SetAnchor(m_paddle.transform);

        for (int i = 0; i < 2; i++)
        {
            GenerateStage();
        }
        m_gameState = eHyperoidState.BallOnPaddle;
        // Points start at 1, and play stays off until the first touch.
        Points = 1;
        GameInProgress = false;
    }

    public override void ContinueGame()
    {
        // Adds a ball on the existing paddle and returns to BallOnPaddle, leaving stages and
        // points as they are.
        Ball b = GameObject.Instantiate<Ball>(m_ballPrefab, transform);
        m_balls.Add(b);
        b.GetComponent<BallMovement>().SetAnchor(m_paddle.transform);
        m_gameState = eHyperoidState.BallOnPaddle;
    }

    private void RefreshStagePositions()
    {
        float position = 0;
        // Runs after the bottom stage was removed. If the new bottom stage sits above local y 5,
        // every stage is animated back so the stack restarts at 5. Each active ball moves by the
        // same deltaY; a bottom at 8.5 gives -3.5.
        if (m_stages[0].transform.localPosition.y > 5)
        {
            float deltaY = 5 - m_stages[0].transform.localPosition.y;
            BallMovement[] balls = GetComponentsInChildren<BallMovement>();
            for (int i = 0; i < balls.Length; i++)
            {
                // A ball still held by a falling drop has its movement off and stays with the drop.
                if (balls[i].enabled)
                {
                    AnimationMove.Add(balls[i].gameObject, 0, 0.25f, balls[i].transform.position + (Vector3.up * deltaY) );
                }
            }
            for (int i = 0; i < m_stages.Count; i++)
            {
                AnimationMove.Add(m_stages[i].gameObject, 0, 0.25f, new Vector3(0, 5 + position, 0));
                // Each target is 5 plus the summed LocalTop of the stages below it.
                position += m_stages[i].LocalTop ;
            }
        }
    }

    public override void Init()
    {
        m_instance = this;
        m_balls = new List<Ball>();
        m_stages = new List<Stage>();
    }

    void Update()
    {
        // The first touch while waiting unpauses time and starts play; until then the rest of
        // Update is skipped.
        if (m_gameState == eHyperoidState.BallOnPaddle && HyperInput.Touched)
        {
            m_gameState = eHyperoidState.Playing;
            UIController.UnPauseTime();
            GameInProgress = true;
        }
        if (!GameInProgress) return;

        // A destroyed stage compares equal to null. A replacement is generated at once, so the
        // list does not empty here.
        if (m_stages[0] == null)
        {
            m_stages.RemoveAt(0);
            GenerateStage();
            RefreshStagePositions();

            Points += 1;
        }

        for (int i = 0; i < m_balls.Count; i++)
        {
            if (m_balls[i] == null)
            {
                m_balls.RemoveAt(i);
                // Steps back so the element that shifted into slot i is checked too.
                i--;
            }
        }

        // With no balls left the game ends; the message text depends on NewHighscore.
        if (m_balls.Count == 0)
        {
            HyperAudio.PlaySfx("gameOver");
            if (NewHighscore)
            {
                GameOver("GAME OVER\n\nPoints: " + Points + "\n\nNew\nhighscore!\n\nPrevious\n" + Highscore);
            }
            else
            {
                GameOver("GAME OVER\n\nPoints: " + Points + "\nBest: " + Highscore);
            }
            m_gameState = eHyperoidState.GameOver;
        }
    }
}

public enum eHyperoidState
{
    BallOnPaddle,
    Playing,
    GameOver
}
