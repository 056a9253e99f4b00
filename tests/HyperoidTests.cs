/*
 * Runs Hyperoid, breakout on stacked stages, and checks the ball, paddle, bricks, drops, lasers
 * and stage layouts. xUnit makes a new instance of the class for each test, so the field
 * initialisers open a fresh hyperoid scene every time and take its game from
 * UIControllerGame.Game. Tests tap or press to start, step frames, and raise named collisions and
 * triggers, where "#" plus an instance ID names one object. They read private lists such as
 * m_balls and m_stages by name. Sounds and haptics are checked by counting the lines
 * AudioSource.Play and Taptic print, such as "[sfx] paddle" and "[haptic] Medium".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Hyperoid: breakout on stacked stages.</summary>
public class HyperoidTests
{
    readonly Play m_play = new Play("hyperoid");
    /// <summary>
    /// Field initialisers run in order, so the scene is open before the game is read from
    /// UIControllerGame.Game.
    /// </summary>
    readonly Hyperoid m_game = (Hyperoid)UIControllerGame.Game;

    /// <summary>
    /// Read anew on each use; Ball is the first entry, so after a ball is lost and another served,
    /// Ball names the new one.
    /// </summary>
    List<Ball> Balls => Play.Field<List<Ball>>(m_game, "m_balls");
    List<Stage> Stages => Play.Field<List<Stage>>(m_game, "m_stages");
    GameObject Paddle => m_play["Paddle(Clone)"];
    GameObject Ball => Balls[0].gameObject;

    static Vector2 Velocity(GameObject ball) => ball.GetComponent<Rigidbody2D>().velocity;

    /// <summary>
    /// A brick stacked above another has its collider off (see the stacking test), so the first
    /// brick with an enabled collider is one a ball can strike now.
    /// </summary>
    GameObject HittableBrick() => Engine.SceneObjects.First(go => go.CompareTag("brick") && go.GetComponent<Collider2D>().enabled);

    [Fact]
    public void J13_NewGameWaitsWithTheBallOnThePaddleUntilATouch()
    {
        // A new game holds two stages, the first at y 5 and the second resting on its Top, with
        // the ball 0.5 above the paddle, time stopped and the points label at 1.
        Assert.Equal(2, Stages.Count);
        Assert.Equal(5, Stages[0].transform.position.y);
        Assert.Equal(Stages[0].Top, Stages[1].transform.position.y);
        Assert.Equal(Paddle.transform.position + new Vector3(0, 0.5f, 0), Ball.transform.position);
        Assert.True(m_play.Active("Prediction"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("1", Play.Label("Points"));

        // A press restarts time and the game, but the ball waits on the paddle until the release
        // launches it at speed 8 and hides the Prediction.
        m_play.Do("pointer 540 960", "press", "frames 1");
        Assert.Equal(1, Time.timeScale);
        Assert.True(m_game.GameInProgress);
        Assert.Equal(0, Velocity(Ball).magnitude);
        m_play.Do("release", "frames 1");
        Assert.Equal(8, Velocity(Ball).magnitude, 2);
        Assert.False(m_play.Active("Prediction"));
    }

    [Fact]
    public void J14_PaddleFollowsThePointerWithinItsBounds()
    {
        // Sixty frames make one second (see J24), so a pointer at the right edge moves the paddle
        // 20/60 in its first frame, 20 units a second, until it stops at x 4; the left edge stops
        // it at -4.
        m_play.Tap().Do("pointer 1080 960", "frames 1");
        Assert.Equal(20 / 60f, Paddle.transform.position.x, 3);
        m_play.Do("frames 60");
        Assert.Equal(4, Paddle.transform.position.x, 3);
        m_play.Do("pointer 0 960", "frames 60");
        Assert.Equal(-4, Paddle.transform.position.x, 3);
    }

    [Fact]
    public void J15_BallBouncesOffThePaddleByWhereItStruck()
    {
        m_play.Tap();
        // Placed 0.5 right of the paddle's centre, the ball leaves at 7.5 degrees right of
        // straight up, as Atan2(x, y) measures from the y axis; the bounce plays one paddle sound
        // and one Medium haptic.
        Ball.transform.position = Paddle.transform.position + new Vector3(0.5f, 0.2f, 0);
        m_play.Do("collide Ball(Clone) Paddle(Clone)");
        Vector2 v = Velocity(Ball);
        Assert.Equal(7.5f, System.MathF.Atan2(v.x, v.y) * Mathf.Rad2Deg, 2);
        Assert.Equal(1, m_play.Count("[sfx] paddle"));
        Assert.Equal(1, m_play.Count("[haptic] Medium"));
    }

    [Fact]
    public void BallSpeedIsClampedAndFlatPathsTurnTo45Degrees()
    {
        m_play.Tap();
        BallMovement movement = Ball.GetComponent<BallMovement>();
        // ChangeSpeed keeps the speed within 5..15, so a change of 100 either way lands on a
        // limit.
        movement.ChangeSpeed(100);
        Assert.Equal(15, Velocity(Ball).magnitude, 3);
        movement.ChangeSpeed(-100);
        Assert.Equal(5, Velocity(Ball).magnitude, 3);

        // At y 20 a near-flat path (5, -1) becomes 45 degrees after one frame, keeping its signs:
        // x equals -y with x positive.
        Ball.transform.position = new Vector3(0, 20, 0);
        Ball.GetComponent<Rigidbody2D>().velocity = new Vector2(5, -1);
        m_play.Do("frames 1");
        Vector2 v = Velocity(Ball);
        Assert.Equal(v.x, -v.y, 3);
        Assert.True(v.x > 0);
        // From speed 5, a change of 6 a second over 60 frames, one second, reaches 5 + 6 = 11.
        movement.m_speedChangePerSecond = 6;
        m_play.Do("frames 60");
        Assert.Equal(11, Velocity(Ball).magnitude, 1);
    }

    [Fact]
    public void BallLeavingThePlayRangeOrTouchingGameOverBreaksUp()
    {
        m_play.Tap();
        // y 41 is outside the play range; within 20 frames the ball breaks up and is destroyed.
        Ball.transform.position = new Vector3(0, 41, 0);
        GameObject first = Ball;
        m_play.Do("frames 20");
        Assert.True(first == null);

        // ContinueGame and a tap serve a new ball, which the GameOverTrigger breaks up with a
        // Failure haptic.
        m_game.ContinueGame();
        m_play.Tap();
        GameObject second = Ball;
        m_play.Do("trigger Ball(Clone) GameOverTrigger");
        Assert.Equal(1, m_play.Count("[haptic] Failure"));
        m_play.Do("frames 20");
        Assert.True(second == null);
    }

    [Fact]
    public void J16_BrickHitBreaksItUpWithSoundAndHaptic()
    {
        m_play.Tap();
        GameObject brick = HittableBrick();
        // A collision with that one brick disables its collider at once, plays break and Light,
        // and the brick is gone 40 frames later.
        m_play.Do("collide Ball(Clone) #" + brick.GetInstanceID());
        Assert.False(brick.GetComponent<Collider2D>().enabled);
        Assert.Equal(1, m_play.Count("[sfx] break"));
        Assert.Equal(1, m_play.Count("[haptic] Light"));
        m_play.Do("frames 40");
        Assert.True(brick == null);
    }

    [Fact]
    public void StackedBricksSlideDownAndTheNextBecomesHittableAfterATenthOfASecond()
    {
        StageBuilder builder = m_play.Tap()["Hyperoid(Clone)"].GetComponent<StageBuilder>();
        builder.BuildLevel(builder.GetComponent<StagesLoader>().GetStageLayout(1));
        builder.BuildLevel(builder.GetComponent<StagesLoader>().GetStageLayout(0));
        GameObject bottom = m_play["Brick_1_0_0"], top = m_play["Brick_1_0_1"];
        Vector3 place = bottom.transform.localPosition;
        Assert.False(top.GetComponent<Collider2D>().enabled);
        // The upper brick of the column waits 10/6 units further back in z than the lower one's
        // place, with its collider off.
        Assert.Equal(place + Vector3.back * (10 / 6f), top.transform.localPosition);

        // Once the lower brick is hit, the upper keeps its collider off at 5 frames and has it on
        // by 7, a tenth of a second being 6 frames; by 17 frames it has slid into the lower one's
        // place.
        bottom.GetComponent<BrickDestructible>().Hit();
        m_play.Do("frames 5");
        Assert.False(top.GetComponent<Collider2D>().enabled);
        m_play.Do("frames 2");
        Assert.True(top.GetComponent<Collider2D>().enabled);
        m_play.Do("frames 10");
        Assert.Equal(place, top.transform.localPosition);

        GameObject diamond = m_play["Brick_2_1_0"];
        // A diamond brick takes two hits: the first leaves its collider on, the second turns it
        // off.
        diamond.GetComponent<BrickDestructible>().Hit();
        Assert.True(diamond.GetComponent<Collider2D>().enabled);
        diamond.GetComponent<BrickDestructible>().Hit();
        Assert.False(diamond.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void J17_ClearingAStageStacksANewOneAndScores()
    {
        m_play.Tap();
        Stage cleared = Stages[0], next = Stages[1];
        // Passing the TopEdge clears the front stage: it is destroyed, the old second stage moves
        // to the front and a new one is appended, the points rise to 2, and nextLevel and Success
        // fire once.
        m_play.Do("trigger Ball(Clone) TopEdge", "frames 2");
        Assert.True(cleared == null);
        Assert.Equal(new[] { next }, Stages.Take(1));
        Assert.Equal(2, Stages.Count);
        Assert.Equal("2", Play.Label("Points"));
        Assert.Equal(1, m_play.Count("[sfx] nextLevel"));
        Assert.Equal(1, m_play.Count("[haptic] Success"));
        // Twenty frames later the stages have slid down, the front one to y 5 and the new one onto
        // its Top.
        m_play.Do("frames 20");
        Assert.Equal(5, next.transform.position.y);
        Assert.Equal(next.Top, Stages[1].transform.position.y, 3);
    }

    [Fact]
    public void J18_LosingTheLastBallEndsTheGameOnceAndContinueBringsANewBall()
    {
        // Losing the only ball shows the Summary with the score and a previous best of 0, and
        // stops time.
        m_play.Tap().Do("trigger Ball(Clone) GameOverTrigger", "frames 20");
        Assert.True(m_play.Active("Summary"));
        Assert.Equal("GAME OVER\n\nPOINTS: 1\n\nNEW\nHIGHSCORE!\n\nPREVIOUS\n0", Play.Label("GameSummary"));
        Assert.Equal(0, Time.timeScale);
        // Forty more frames repeat neither the gameOver sound nor the Summary's Show, so the game
        // ends once.
        m_play.Do("frames 40");
        Assert.Equal(1, m_play.Count("[sfx] gameOver"));
        Assert.Equal(1, m_play.Count("UIController.Show: Summary"));

        // Continue hides the Summary and gives a resting ball that only the next tap launches.
        m_play.Do("click ButtonContinueAfterGameOver", "frames 20");
        Assert.False(m_play.Active("Summary"));
        Assert.True(m_play.Active("InGameUI"));
        Assert.Equal(0, Velocity(Ball).magnitude);
        Assert.False(m_game.GameInProgress);
        m_play.Tap().Do("frames 1");
        Assert.True(m_game.GameInProgress);
        Assert.NotEqual(0, Velocity(Ball).magnitude);
    }

    /// <summary>
    /// Copies entry index of the generator's drop table at (0, 5, 0) under the generator, with no
    /// brick broken; in these tests 0 gives a ball, 1 speed, 2 lasers and 3 a wider paddle.
    /// </summary>
    GameObject Drop(int index)
    {
        DropGenerator generator = m_play["Hyperoid(Clone)"].GetComponent<DropGenerator>();
        GameObject drop = Object.Instantiate(generator.drops[index].prefab, generator.transform);
        drop.transform.position = new Vector3(0, 5, 0);
        return drop;
    }

    [Fact]
    public void J19_CaughtDropWidensThePaddleAndShrinksAway()
    {
        m_play.Tap();
        GameObject drop = Drop(3);
        m_play.Do("frames 10");
        // Ten frames take the drop from y 5 to 4.5, a fall of 3 units a second.
        Assert.Equal(4.5f, drop.transform.position.y, 2);
        // Catching it with the paddle plays dropCollected, widens the paddle's x scale to 3 and
        // destroys the drop within 20 frames.
        m_play.Do("trigger DropPaddleSize(Clone) Paddle(Clone)", "frames 20");
        Assert.Equal(1, m_play.Count("[sfx] dropCollected"));
        Assert.Equal(3, Paddle.transform.localScale.x, 3);
        Assert.True(drop == null);
    }

    [Fact]
    public void OtherDropsGiveABallSpeedOrLasersAndMissedOnesShrinkAway()
    {
        m_play.Tap();
        m_play.Do("trigger #" + Drop(2).GetInstanceID() + " Paddle(Clone)", "frames 210");
        // 3 s at 4 shots a second; float frame time leaves the shot at exactly 3 s on the edge.
        Assert.InRange(m_play["Hyperoid(Clone)"].GetComponentsInChildren<Laser>().Length, 3 * 4, 3 * 4 + 1);

        GameObject ballDrop = Drop(0);
        // A stage is cleared and 20 frames pass before the ball drop is caught; the drop becomes a
        // second ball at its place with its collider on, moving at 8 two frames later.
        m_play.Do("trigger Ball(Clone) TopEdge", "frames 20", "trigger #" + ballDrop.GetInstanceID() + " Paddle(Clone)");
        Assert.Equal(2, Balls.Count);
        Assert.Equal(ballDrop.transform.position, Balls[1].transform.position);
        Assert.True(Balls[1].GetComponent<Collider2D>().enabled);
        m_play.Do("frames 2");
        Assert.Equal(8, Velocity(Balls[1].gameObject).magnitude, 1);

        // The speed drop must add 2 to every ball's m_speed.
        float[] raised = Balls.Select(b => b.GetComponent<BallMovement>().m_speed + 2).ToArray();
        m_play.Do("trigger #" + Drop(1).GetInstanceID() + " Paddle(Clone)");
        Assert.Equal(raised, Balls.Select(b => b.GetComponent<BallMovement>().m_speed));

        GameObject missed = Drop(3);
        // A drop left at y -0.9 is gone within 70 frames without being caught.
        missed.transform.position = new Vector3(0, -0.9f, 0);
        m_play.Do("frames 70");
        Assert.True(missed == null);

        // With a one-entry table at probability 1, BrickDestroyed must spawn that drop at the
        // broken brick's place; Last is used because earlier paddle-size drops are children of the
        // generator too.
        m_play["Hyperoid(Clone)"].GetComponent<DropGenerator>().drops = new List<DropGenerator.DropDef> { new DropGenerator.DropDef { prefab = Drop(3), probability = 1 } };
        DropGenerator.BrickDestroyed(new Vector3(1, 2, 0));
        Assert.Equal(new Vector3(1, 2, 0), m_play["Hyperoid(Clone)"].GetComponentsInChildren<DropPaddleSize>().Last().transform.position);
    }

    [Fact]
    public void J20_LasersSweepAcrossThePaddleBreakBricksAndVanishAtLevelEnd()
    {
        m_play.Tap();
        // Six lasers exist after 61 frames, their x running -1, 0, 1, 0, -1, 0 as the firing point
        // sweeps across the paddle and back.
        Paddle.GetComponent<PaddleLaserEffect>().ActivateLasers(3, 6, 0.95f);
        m_play.Do("frames 61");
        Laser[] lasers = m_play["Hyperoid(Clone)"].GetComponentsInChildren<Laser>();
        Assert.Equal(6, lasers.Length);
        Assert.Equal(new float[] { -1, 0, 1, 0, -1, 0 }, lasers.Select(l => (float)System.Math.Round(l.transform.position.x, 3)));

        GameObject brick = HittableBrick();
        // One laser hits a brick and another the TopEdge: the brick's collider goes off and both
        // lasers are destroyed, while the third remains.
        m_play.Do("trigger #" + lasers[0].gameObject.GetInstanceID() + " #" + brick.GetInstanceID(), "trigger #" + lasers[1].gameObject.GetInstanceID() + " TopEdge", "frames 1");
        Assert.False(brick.GetComponent<Collider2D>().enabled);
        Assert.True(lasers[0] == null && lasers[1] == null && lasers[2] != null);
    }

    [Fact]
    public void J21_PaddleSizeChangesForItsDurationThenReturns()
    {
        m_play.Tap();
        // The paddle, at x scale 2 before, holds scale 1 at 15 and 55 frames and is back at 2 by
        // 75, so the change lasts about a second.
        Paddle.GetComponent<PaddleSizeEffect>().SetSize(0.5f, 1);
        m_play.Do("frames 15");
        Assert.Equal(1, Paddle.transform.localScale.x, 3);
        m_play.Do("frames 40");
        Assert.Equal(1, Paddle.transform.localScale.x, 3);
        m_play.Do("frames 20");
        Assert.Equal(2, Paddle.transform.localScale.x, 3);
    }

    [Fact]
    public void J22_RandomStagesKeepClearRowsAFullBandMirroringAndNeighbours()
    {
        GameObject root = m_play["Hyperoid(Clone)"];
        for (int seed = 0; seed < 20; seed++)
        {
            // Seeding 0..19 makes each random layout repeatable, so a failing seed can be run
            // again.
            Random.InitState(seed);
            Stage s = root.GetComponent<StageBuilder>().GenerateRandomLevel(6, 6, 30, 2, 2, 2, 1);
            // Height 10 is 6 brick rows with two clear rows below and two above: only rows 2..7
            // may hold bricks.
            Assert.Equal((6, 10), (s.Width, s.Height));
            int[,] h = new int[6, 10];
            for (int x = 0; x < 6; x++)
            {
                for (int y = 0; y < 10; y++)
                {
                    h[x, y] = s.GetHeightAt(x, y);
                    Assert.True(y >= 2 && y < 8 || h[x, y] == 0);
                }
            }
            // Some pair of neighbouring rows, y and y + 1 with y from 2 to 6, is filled across all
            // 6 columns.
            Assert.Contains(Enumerable.Range(2, 5), y => Enumerable.Range(0, 6).All(x => h[x, y] > 0 && h[x, y + 1] > 0));
            // Each column's heights match those of its mirror at 5 - x, so the layout is
            // left-right symmetric.
            Assert.True(Enumerable.Range(0, 6).All(x => Enumerable.Range(0, 10).All(y => h[x, y] == h[5 - x, y])));
        }

        // With the sixth argument 0 the 60 cells sum to height 0, so no bricks are placed.
        Stage none = root.GetComponent<StageBuilder>().GenerateRandomLevel(6, 6, 30, 2, 2, 0, 1);
        Assert.Equal(0, Enumerable.Range(0, 60).Sum(i => none.GetHeightAt(i % 6, i / 6)));

        // Set is chained and its result kept as the generator, wiring in both prefabs taken from
        // the StageBuilder.
        RandomStagesGenerator generator = root.AddComponent<RandomStagesGenerator>()
            .Set("m_stagePrefab", Play.Field<Stage>(root.GetComponent<StageBuilder>(), "m_stagePrefab"))
            .Set("m_blockPrefab", Play.Field<Brick>(root.GetComponent<StageBuilder>(), "normalBrickPrefab"));
        // The 4 by 3 stage's 12 cells hold exactly 7 bricks in all.
        Stage random = generator.GenerateRandomLevel(4, 3, 7);
        Assert.Equal(7, Enumerable.Range(0, 12).Sum(i => random.GetHeightAt(i % 4, i / 4)));
    }

    [Fact]
    public void J23_DesignedStagesLoadFromTheImageAndBuildTheirBricks()
    {
        // The loader reports 3 stages once; index 4 gives the same layout object as 1, as 4 modulo
        // 3 would.
        Assert.Equal(1, m_play.Count("Loaded 3 stages."));
        StagesLoader loader = m_play["Hyperoid(Clone)"].GetComponent<StagesLoader>();
        StageLayout layout = loader.GetStageLayout(1);
        Assert.Same(layout, loader.GetStageLayout(4));
        Assert.Equal((6, 4), (layout.Width, layout.Height));
        // Layout 1 is 6 by 4 with a 2-high column at (1, 0) and a 1-high one at (0, 0); GetAt's
        // third argument is the stack level.
        Assert.Equal(2, layout.GetHeightAt(1, 0));
        Assert.Equal(1, layout.GetHeightAt(0, 0));
        Assert.Equal(eBlockShape.DiagonalCorner, layout.GetAt(1, 1, 0));
        Assert.Equal(eBlockShape.Round, layout.GetAt(2, 3, 0));
        Assert.Equal(3, loader.GetStageLayout(2).GetHeightAt(2, 0));

        m_play["Hyperoid(Clone)"].GetComponent<StageBuilder>().BuildLevel(loader.GetStageLayout(0));
        // Bricks are named Brick_x_y_level: Brick_0_0_0 is built as a RoundCorner turned 180
        // degrees about z, with the Layer0 material.
        GameObject corner = m_play["Brick_0_0_0"];
        Assert.Equal("RoundCorner", corner.transform.GetChild(0).name);
        Assert.Equal(180, corner.transform.localRotation.eulerAngles.z, 3);
        Assert.Equal("Layer0", corner.GetComponentInChildren<MeshRenderer>().sharedMaterial.name);
        Assert.Equal("Diamond", m_play["Brick_2_1_0"].transform.GetChild(0).name);

        m_play["Hyperoid(Clone)"].GetComponent<StageBuilder>().BuildLevel(loader.GetStageLayout(1));
        // The second level of the 2-high column at (1, 0) takes the Layer1 material.
        Assert.Equal("Layer1", m_play["Brick_1_0_1"].GetComponentInChildren<MeshRenderer>().sharedMaterial.name);
    }

    [Fact]
    public void RotationFollowsSquareNeighboursAndEndPiecesFaceTheirNeighbour()
    {
        StagesLoader loader = m_play["Hyperoid(Clone)"].GetComponent<StagesLoader>();
        StageLayout first = loader.GetStageLayout(0), third = loader.GetStageLayout(2);
        // Corner turns follow the square neighbours in the first layout; in the third, the end
        // pieces at (0, 0) and (5, 0) turn 90 and -90.
        Assert.Equal(180, first.GetRotationAt(0, 0, 0));
        Assert.Equal(270, first.GetRotationAt(5, 0, 0));
        Assert.Equal(0, first.GetRotationAt(0, 2, 0));
        Assert.Equal(90, third.GetRotationAt(0, 0, 0));
        Assert.Equal(-90, third.GetRotationAt(5, 0, 0));
        Assert.Equal(90, third.GetRotationAt(2, 2, 0));
        // Reads outside the grid give Empty and height 0 rather than failing.
        Assert.Equal(eBlockShape.Empty, third.GetAt(-1, 0, 0));
        Assert.Equal(0, third.GetHeightAt(6, 0));
    }

    [Fact]
    public void J24_StageMovementAndFragmentedObjects()
    {
        GameObject moving = new GameObject("Moving");
        // Set writes m_movementSpeed; at 1 down a second, 60 frames move the object to y -1.
        moving.AddComponent<StageMovement>().Set("m_movementSpeed", new Vector3(0, -1, 0));
        m_play.Tap().Do("frames 60");
        Assert.Equal(-1, moving.transform.position.y, 1);

        FragmentedObject fragmented = m_play["Ball(Clone)"].GetComponent<FragmentedObject>();
        Transform fragment = Play.Field<GameObject[]>(fragmented, "m_fragments")[0].transform;
        // Progress 1 hides Whole and shrinks the fragments to nothing; progress 0 shows Whole,
        // hides Fragments and puts the first fragment back at (-0.25, 0, 0).
        fragmented.SetProgress(1);
        Assert.False(m_play.Active("Whole"));
        Assert.Equal(Vector3.zero, fragment.localScale);
        fragmented.SetProgress(0);
        Assert.True(m_play.Active("Whole"));
        Assert.Equal(new Vector3(-0.25f, 0, 0), fragment.localPosition);
        Assert.False(m_play.Active("Fragments"));

        // After FragmentAndDestroy the fragment is partly shrunk at 20 frames and the object is
        // destroyed by 40.
        fragmented.FragmentAndDestroy(0, 0.5f, 1, 2, 0, 0, 0.5f, 0.5f);
        m_play.Do("frames 20");
        Assert.InRange(fragment.localScale.x, 0.6f, 0.99f);
        m_play.Do("frames 20");
        Assert.True(fragmented == null);
    }
}
