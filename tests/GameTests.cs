/*
 * Runs the cake, square and path games end to end through Play. A test opens a scene by name and
 * chains input and frame commands such as "frames 30", "click ButtonPause", "pointer 540 600",
 * "press", "release" and "collide Player Collectible". It then checks objects found by name and
 * private fields read by name with Play.Field, or written with Set. UIControllerGame.Game is read
 * as the game of the scene just opened, so each test opens its scene before touching it. The cake
 * tests count and measure each layer's pieces, the square tests follow the runner's LineRenderer
 * corners and the bounds they set, and the path tests follow tiles, obstacles and collectibles.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>Cut the cake, Cut the square and The path.</summary>
public class GameTests
{
    /// <summary>
    /// Each call reads the layer's m_cakePiecesList again, so a count taken after a cut sees the
    /// pieces as they are then.
    /// </summary>
    static List<PieceOfCake> Pieces(CakeLayer layer) => Play.Field<List<PieceOfCake>>(layer, "m_cakePiecesList");

    [Fact]
    public void J25_TouchesCutTheTurningTopLayerAndARestartGivesAWholeCake()
    {
        // Thirty frames before any touch already turn the cake 29 to 32 degrees about y.
        Play play = new Play("cake").Do("frames 30");
        Cake cake = play["Cake"].GetComponent<Cake>();
        Assert.Equal(3, cake.GetComponentsInChildren<CakeLayer>().Length);
        Assert.InRange(cake.transform.rotation.eulerAngles.y, 29, 32);
        // The first tap starts the game, swapping the menus for InGameUI; layer 0 still holds one
        // piece then, and each later tap adds one.
        play.Tap().Do("frames 30");
        Assert.Single(Pieces(cake.LayerAt(0)));
        Assert.True(play.Active("InGameUI"));
        Assert.False(play.Active("MainMenu") || play.Active("HowToPlay"));
        play.Tap();
        Assert.Equal(2, Pieces(cake.LayerAt(0)).Count);
        play.Do("frames 30").Tap();
        Assert.Equal(3, Pieces(cake.LayerAt(0)).Count);
        // The three pieces' spans add to 360 within three decimals, so the cuts leave no gap or
        // overlap around the layer; layer 1 is left whole by these taps.
        Assert.Equal(360, Pieces(cake.LayerAt(0)).Sum(p => p.EndAngle - p.StartAngle), 3);
        Assert.Single(Pieces(cake.LayerAt(1)));

        // Pause then restart must leave exactly one Cake, with three pieces in all, and bring back
        // both menus until the next tap.
        play.Do("click ButtonPause", "click ButtonRestart", "frames 30");
        Assert.Single(Engine.SceneObjects, go => go.name == "Cake");
        Assert.Equal(3, play["Cake"].GetComponentsInChildren<PieceOfCake>().Length);
        Assert.True(play.Active("MainMenu") && play.Active("HowToPlay"));
        play.Tap().Do("frames 30");
        Assert.True(UIControllerGame.Game.GameInProgress && play.Active("InGameUI"));
    }

    [Fact]
    public void ACutAwayFromTheCutsSplitsThePieceUnderTheKnifeOneTurnAround()
    {
        Play.Empty();
        CakeLayer layer = CakeLayer.Create(1, 1, new Material());
        // Cuts at 60 and -110 split the turn in two; -110 is 250 one turn on, so the pieces read
        // 60..250 and -110..60, each with its start below its end.
        layer.CutAt(60);
        layer.CutAt(-110);
        Assert.Equal(new[] { (60f, 250f), (-110f, 60f) }, Pieces(layer).Select(p => (p.StartAngle, p.EndAngle)));
        // -300 lies one turn from the cut already at 60, so it adds nothing and two pieces remain.
        layer.CutAt(-300);
        Assert.Equal(2, Pieces(layer).Count);
        // -210 is 150 one turn on, inside the 60..250 piece, which splits into 60..150 and
        // 150..250; the list then runs in start order, -110..60 first.
        layer.CutAt(-210);
        Assert.Equal(new[] { (-110f, 60f), (60f, 150f), (150f, 250f) }, Pieces(layer).Select(p => (p.StartAngle, p.EndAngle)));
        // Every piece, including those made by splitting, stays parented under the layer.
        Assert.All(Pieces(layer), p => Assert.Same(layer.transform, p.transform.parent));
    }

    [Fact]
    public void J26_TapsStartAndTurnTheRunnerAndASideEndsTheGame()
    {
        // Opening settings and letting 5 frames pass must not start a game.
        Play play = new Play("square").Do("click ButtonSettings", "frames 5");
        Assert.False(UIControllerGame.Game.GameInProgress);
        play.Do("click ButtonCloseSettings").Tap().Do("frames 17");
        GameObject player = play["SquarePlayer(Clone)"];
        LineRenderer line = player.GetComponent<LineRenderer>();
        Assert.True(UIControllerGame.Game.GameInProgress);
        // A pause and continue keep the run going: the trail still has two points, the start and
        // the runner, which holds x at -0.5 while moving down from its start height of 0.5 to at
        // most 0.45.
        play.Do("click ButtonPause", "click ButtonContinue", "frames 1");
        Assert.Equal(2, line.positionCount);
        Assert.Equal(-0.5f, player.transform.position.x);
        Assert.InRange(player.transform.position.y, 0, 0.45f);

        // A tap turns the runner: a third point appears, the corner keeps x -0.5 and takes the
        // runner's y, the runner moves to larger x, and the last point follows the runner.
        play.Tap().Do("frames 10");
        Assert.Equal(3, line.positionCount);
        Vector3 corner = line.GetPosition(1);
        Assert.Equal((-0.5f, corner.y), (corner.x, player.transform.position.y));
        Assert.True(player.transform.position.x > -0.5f);
        Assert.Equal(player.transform.position, line.GetPosition(2));

        // Ends on the step whose time passes a whole second: the Summary, the label and the best agree.
        play.Do("frames 5").Tap().Do("frames 120");
        Assert.True(play.Active("Summary"));
        Assert.Equal("GAME OVER!\n\nPOINTS: 1", Play.Label("GameSummary"));
        Assert.Equal("1", Play.Label("Points"));
        Assert.Equal(1, GALRINOR.SaveData.GetIntValue("bestPoints"));

        // Restart leaves the game idle with the player clone back at its start point (-0.5, 0.5,
        // -0.01).
        play.Do("click ButtonRestart", "frames 5");
        Assert.False(UIControllerGame.Game.GameInProgress);
        Assert.Equal(new Vector3(-0.5f, 0.5f, -0.01f), play["SquarePlayer(Clone)"].transform.position);
    }

    [Fact]
    public void EachTurnMovesTheSideBehindItBottomRightTopLeft()
    {
        // The first tap starts the run; each tap in the loop then makes one turn, adding corner
        // turn + 1 to the trail.
        Play play = new Play("square").Tap().Do("frames 20");
        CutTheSquare square = (CutTheSquare)UIControllerGame.Game;
        // The bound each turn sets, in turn order: turning after moving down fixes m_minY at the
        // corner's y, after moving right fixes m_maxX at its x, then m_maxY and m_minX.
        string[] bounds = { "m_minY", "m_maxX", "m_maxY", "m_minX" };
        for (int turn = 0; turn < 4; turn++)
        {
            play.Tap().Do("frames 10");
            Vector3 corner = play["SquarePlayer(Clone)"].GetComponent<LineRenderer>().GetPosition(turn + 1);
            // Even turns end a vertical leg, so the corner's y is compared; odd turns end a
            // horizontal one and compare x.
            Assert.Equal(turn % 2 == 0 ? corner.y : corner.x, Play.Field<float>(square, bounds[turn]));
        }
        Transform quad = play["Quad"].transform;
        // The Quad's y scale equals the height between m_minY and m_maxY within three decimals,
        // and four turns alone do not end the game.
        Assert.Equal(Play.Field<float>(square, "m_maxY") - Play.Field<float>(square, "m_minY"), quad.localScale.y, 3);
        Assert.False(UIControllerGame.Game.GameIsOver);
    }

    [Fact]
    public async Task J27_ThePathRunsOverTilesPushesObstaclesAndEndsOnOne()
    {
        Play play = new Play("path");
        ThePath path = (ThePath)UIControllerGame.Game;
        // The game's own tile list, kept so later counts see it grow and be refilled.
        List<GameObject> tiles = Play.Field<List<GameObject>>(path, "m_tiles");
        Assert.Equal(200, tiles.Count);
        List<GameObject> obstacles = tiles.Where(t => t.GetComponent<Obstacle>() != null).ToList();
        // Obstacles stand on every tenth tile from 20 to 190, 18 in all: Range(2, 18) gives 2..19,
        // times 10.
        Assert.Equal(Enumerable.Range(2, 18).Select(i => i * 10), obstacles.Select(o => tiles.IndexOf(o)));
        // Pairs each obstacle with the one before it, so no two neighbouring obstacles share a
        // prefab name.
        Assert.All(obstacles.Skip(1).Zip(obstacles), pair => Assert.NotEqual(pair.First.name, pair.Second.name));

        // A press at y 600 dragged to y 1000 and released starts the game; 60 frames later the
        // player is at z 5 to 5.2 and more than 204 tiles exist.
        play.Do("pointer 540 600", "press", "frames 1", "pointer 540 1000", "frames 1", "release", "frames 60");
        Assert.True(path.GameInProgress);
        Transform player = play["Player"].transform;
        Assert.InRange(player.position.z, 5, 5.2f);
        Assert.True(tiles.Count > 204);
        Assert.False(tiles[0].transform.GetChild(0).gameObject.activeSelf);
        Assert.True(tiles[11].transform.GetChild(0).gameObject.activeSelf);
        Assert.False(tiles[61].transform.GetChild(0).gameObject.activeSelf);

        Transform moving = obstacles[0].transform.Find("MovingPart");
        // A leftward drag at y 1000 pushes the first obstacle's moving part to x -1, unless it is
        // an ObstacleUpDown, whose part stays at x 0.
        play.Do("pointer 540 1000", "press", "frames 1", "pointer 100 1000", "frames 10", "release");
        Assert.Equal(obstacles[0].name == "ObstacleUpDown" ? 0 : -1, moving.localPosition.x, 3);

        play.Do("frames 60");
        Assert.Equal("1", Play.Label("Points"));
        // One collision of the player with a MovingPart ends the game and shows the Summary.
        play.Do("collide Player MovingPart", "frames 1");
        Assert.True(play.Active("Summary"));
        Assert.True(path.GameIsOver);

        // With a single obstacle prefab, a new game repeats it instead of rerolling forever.
        path.Set("m_obstaclePrefabs", Play.Field<Obstacle[]>(path, "m_obstaclePrefabs").Take(1).ToArray());
        // StartNewGame runs on the thread pool and WhenAny returns it only if it ends within 5
        // seconds, so a restart that never finishes fails the assert instead of hanging the test
        // run.
        Task restart = Task.Run(path.StartNewGame);
        Assert.Same(restart, await Task.WhenAny(restart, Task.Delay(5000)));
        // The list read before the first game, grown past 204, is back to 200 tiles, so the
        // restart refills that same list.
        Assert.Equal(200, tiles.Count);
    }

    [Fact]
    public void ObstaclesMoveOnlyTheWaysTheyAllowAndCollectiblesRiseAway()
    {
        Play play = new Play("path");
        ThePath path = (ThePath)UIControllerGame.Game;
        // The first tile whose obstacle is an ObstacleUpDown clone.
        Obstacle upDown = Play.Field<List<GameObject>>(path, "m_tiles").Select(t => t.GetComponent<Obstacle>()).First(o => o != null && o.name == "ObstacleUpDown(Clone)");
        // Move refuses a sideways push on the up-down obstacle, returning false, and accepts an
        // upward one.
        Assert.False(upDown.Move(0, 0.1f, Vector3.left));
        Assert.True(upDown.Move(0, 0.1f, Vector3.up));
        // Ten frames later the moving part has risen to y 1.5 with x still 0.
        play.Do("frames 10");
        Assert.Equal(1.5f, upDown.transform.Find("MovingPart").localPosition.y, 3);
        Assert.Equal(0, upDown.transform.Find("MovingPart").localPosition.x, 3);

        GameObject collectible = play["Collectible"];
        // Touching the collectible makes it rise and shrink: after 8 frames it sits 1.6 to 1.99
        // high at scale 0.01 to 0.9, and 10 more frames destroy it without ending the game.
        play.Do("collide Player Collectible", "frames 8");
        Assert.InRange(collectible.transform.localPosition.y, 1.6f, 1.99f);
        Assert.InRange(collectible.transform.localScale.x, 0.01f, 0.9f);
        play.Do("frames 10");
        Assert.True(collectible == null);
        Assert.False(path.GameIsOver);
    }
}
