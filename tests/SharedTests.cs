using System;
using System.IO;
using System.Linq;
using GALRINOR;
using UnityEngine;
using Xunit;

/// <summary>The frame every game shares: start, menus, labels, saving, stats, sound, haptics, input.</summary>
public class SharedTests
{
    [Fact]
    public void J01_GameInstantiatesTheOneControllerWhichStartsANewGame()
    {
        Play play = new Play("square");
        GameControllerBase controller = play["CutTheSquare(Clone)"].GetComponent<GameControllerBase>();
        Assert.Same(controller, UIControllerGame.Game);
        Assert.Equal("square", SaveData.SaveDataPrefix);
        Assert.Equal(-2, GameCamera.Instance.transform.position.z);
        Assert.Equal("0", Play.Label("Points"));
        Assert.True(play.Active("MainMenu") && play.Active("HowToPlay"));

        GameControllerBase prefab = Play.Field<GameControllerBase[]>(play["Game"].GetComponent<Game>(), "gameControllerPrefab")[0];
        Engine.Building = true;
        new GameObject("None").AddComponent<Game>().Set("gameControllerPrefab", new GameControllerBase[0]);
        new GameObject("Two").AddComponent<Game>().Set("gameControllerPrefab", new[] { prefab, prefab });
        Engine.Load();
        Assert.Single(Engine.SceneObjects, go => go.name == "CutTheSquare(Clone)");
    }

    [Fact]
    public void J02_MenuButtonsShowHideFreezeAndRestart()
    {
        Play play = new Play("hyperoid").Do("click ButtonSettings", "frames 20");
        Assert.True(play.Active("Settings"));
        Assert.False(play.Active("MainMenu"));
        play.Do("click ButtonCloseSettings", "frames 20");
        Assert.False(play.Active("Settings"));
        Assert.True(play.Active("MainMenu"));

        play.Tap().Do("click ButtonPause", "frames 5");
        Assert.Equal(0, Time.timeScale);
        float sliding = play["MenuPause"].transform.localPosition.y;
        play.Do("frames 15");
        Assert.InRange(sliding, -1900, -100);
        Assert.Equal(0, play["MenuPause"].transform.localPosition.y);
        Assert.False(play.Active("InGameUI"));

        play.Do("click ButtonContinue", "frames 20");
        Assert.Equal(1, Time.timeScale);
        Assert.False(play.Active("MenuPause"));
        Assert.True(play.Active("InGameUI"));

        play.Do("click ButtonPause", "frames 20", "click ButtonRestart", "frames 20");
        Assert.False(play.Active("MenuPause"));
        Assert.True(play.Active("MainMenu"));
        Assert.False(UIControllerGame.Game.GameInProgress);
    }

    [Fact]
    public void GameMenuOfTheSameNameWinsOverTheSystemOne()
    {
        Play play = new Play("square");
        Engine.Building = true;
        GameObject canvas = new GameObject("GameCanvas");
        GameObject menu = new GameObject("MenuPause");
        menu.transform.SetParent(new GameObject("Panel").transform);
        menu.transform.parent.SetParent(canvas.transform);
        menu.SetActive(false);
        Engine.Load();
        UIController.SetGameUI(canvas.AddComponent<Canvas>());

        UIController.Show("MenuPause");
        Assert.True(menu.activeSelf);
        Assert.False(play.Active("MenuPause"));
        UIController.Hide("MenuPause");
        Assert.False(menu.activeSelf);
    }

    [Fact]
    public void J03_FirstPlayHidesTheMenusAndShowsTheGameUI()
    {
        Play play = new Play("hyperoid").Tap().Do("frames 1");
        Assert.False(play.Active("MainMenu") || play.Active("HowToPlay"));
        Assert.True(play.Active("InGameUI"));
    }

    [Fact]
    public void J04_LabelsAreUpperCaseAndPointsUpdateOnlyOnChange()
    {
        new Play("square");
        UIController.SetLabel("GameSummary", "Game over");
        Assert.Equal("GAME OVER", Play.Label("GameSummary"));

        UIControllerGame.Game.Points = 5;
        Assert.Equal("5", Play.Label("Points"));
        UIController.GetLabel("Points").text = "x";
        UIControllerGame.Game.Points = 5;
        Assert.Equal("x", Play.Label("Points"));
        UIControllerGame.Game.Points = 6;
        Assert.Equal("6", Play.Label("Points"));
    }

    [Fact]
    public void J05_GameOverShowsSummaryFreezesAndKeepsTheBestScorePerGame()
    {
        Play play = new Play("square").Tap().Do("frames 30").Tap().Do("frames 80");
        Assert.True(play.Active("Summary"));
        Assert.False(play.Active("InGameUI"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("GAME OVER!\n\nPOINTS: 1", Play.Label("GameSummary"));

        new Play("square", play.Data);
        Assert.Equal(1, UIControllerGame.Game.Highscore);
        new Play("cake", play.Data);
        Assert.Equal(0, SaveData.GetIntValue("bestPoints"));
    }

    [Fact]
    public void BestScoreIsSavedWhenBeatenNotWhenEqualled()
    {
        new Play("square");
        GameControllerBase game = UIControllerGame.Game;
        game.Points = 0;
        SaveData.SetIntValue("bestPoints", 99);
        game.GameOver("equal");
        Assert.Equal(99, SaveData.GetIntValue("bestPoints"));
        game.Points = 1;
        game.GameOver("beaten");
        Assert.Equal(1, SaveData.GetIntValue("bestPoints"));
    }

    [Fact]
    public void J06_SavedValuesComeBackInANewScene()
    {
        Play play = new Play("square");
        SaveData.SetIntValue("coins", 5, true);
        SaveData.AddIntValue("coins", 2);
        SaveData.AddIntValue("gems", 3);
        // A second SaveData waking leaves the live, unsaved values alone.
        new GameObject("SaveData").AddComponent<SaveData>();
        Assert.Equal(4, SaveData.GetIntValue("missing", 4));
        Assert.Equal("", SaveData.GetStringValue("missing"));
        SaveData.SetStringValue("name", "ann");
        DateTime stamp = new DateTime(2026, 12, 13, 10, 20, 30);
        SaveData.SetTimeStamp("last", stamp);

        new Play("square", play.Data);
        Assert.Equal(7, SaveData.GetIntValue("coins"));
        Assert.Equal(3, SaveData.GetIntValue("gems"));
        Assert.Equal("ann", SaveData.GetStringValue("name"));
        Assert.Equal(stamp, SaveData.GetTimeStamp("last"));
        Assert.Equal(DateTime.MinValue, SaveData.GetTimeStamp("never"));
    }

    [Fact]
    public void SavedValuesResetByPartOfNameExactNameOrAll()
    {
        Play play = new Play("square");
        SaveData.SetIntValue("coinsA", 1);
        SaveData.SetIntValue("coinsB", 2);
        SaveData.SetIntValue("other", 3);
        SaveData.SetStringValue("coinsName", "a");
        SaveData.Reset("coins");
        Assert.Equal(-1, SaveData.GetIntValue("coinsA", -1));
        Assert.Equal(-1, SaveData.GetIntValue("coinsB", -1));
        Assert.Equal("", SaveData.GetStringValue("coinsName"));
        SaveData.Reset("othe", exact: true);
        Assert.Equal(3, SaveData.GetIntValue("other"));
        SaveData.Reset("other", exact: true);
        Assert.Equal(0, SaveData.GetIntValue("other"));

        SaveData.SetIntValue("kept", 1, true);
        SaveData.Reset();
        new Play("square", play.Data);
        Assert.Equal(0, SaveData.GetIntValue("kept"));
    }

    [Fact]
    public void BrokenSaveAndStatsFilesAreIgnored()
    {
        string data = Directory.CreateTempSubdirectory("games-test").FullName;
        File.WriteAllText(Path.Combine(data, "playerData.save"), "{ broken");
        File.WriteAllText(Path.Combine(data, "stats.dat"), "[1, 2]");
        new Play("square", data);
        Assert.Equal(0, SaveData.GetIntValue("bestPoints"));
        GameStats.Add("kills", 1);
        Assert.Equal(1, GameStats.Get("kills", "session"));
    }

    [Fact]
    public void J07_StatsAddUpPerListAndOnlyAllSurvivesALoad()
    {
        Play play = new Play("square");
        GameStats.Add("kills", 3, rememberMaxValue: true);
        GameStats.Add("kills", 2, save: true, rememberMaxValue: true);
        Assert.Equal(5, GameStats.Get("kills"));
        Assert.Equal(5, GameStats.Get("max_kills", "game"));

        new Play("square", play.Data);
        Assert.Equal(5, GameStats.Get("kills"));
        Assert.Equal(0, GameStats.Get("kills", "session"));
        Assert.Equal(0, GameStats.Get("kills", "game"));
    }

    [Fact]
    public void StatsSetOnlyIfLargerResetAndLists()
    {
        new Play("square");
        GameStats.Set("best", 10, true);
        GameStats.Set("best", 4, true);
        Assert.Equal(10, GameStats.Get("best"));
        GameStats.Set("best", 4, false);
        Assert.Equal(4, GameStats.Get("best", "game"));
        GameStats.Reset("best");
        Assert.Equal(0, GameStats.Get("best", "session"));

        GameStats.AddList("level");
        GameStats.AddList("level");
        GameStats.Add("coins", 2);
        Assert.Equal(2, GameStats.Get("coins", "level"));
        GameStats.ResetList("level");
        Assert.Equal(0, GameStats.Get("coins", "level"));
        GameStats.Add("coins", 1);
        GameStats.ResetList("level", remove: true);
        Assert.Equal(0, GameStats.Get("coins", "level"));
        Assert.Equal(3, GameStats.Get("coins"));
    }

    [Fact]
    public void J08_SettingsToggleCyclesItsIconsAndKeepsTheValue()
    {
        Play play = new Play("hyperoid").Do("click ButtonSettings", "frames 20");
        Assert.True(play.Active("IconOn"));
        play.Do("click ButtonSound");
        Assert.True(play.Active("IconOff"));
        Assert.False(play.Active("IconOn"));
        play.Do("click ButtonSound");
        Assert.True(play.Active("IconOn"));
        play.Do("click ButtonSound");

        play = new Play("hyperoid", play.Data).Do("click ButtonSettings", "frames 20");
        Assert.True(play.Active("IconOff"));
    }

    [Fact]
    public void J09_SoundPlaysTheFirstIdleSourceOfItsName()
    {
        Play play = new Play("hyperoid");
        Assert.Equal(new[] { "paddle", "break", "laser", "nextLevel", "dropCollected", "gameOver" },
            play["sfx"].GetComponentsInChildren<AudioSource>().Select(s => s.name));
        HyperAudio.PlaySfx("paddle");
        HyperAudio.PlaySfx("paddle");
        Assert.Equal(1, play.Count("[sfx] paddle"));
        play.Do("frames 31");
        HyperAudio.PlaySfx("paddle");
        Assert.Equal(2, play.Count("[sfx] paddle"));

        AudioClip clip = AudioClip.Create("theme", 44100, 1, 44100, false);
        HyperAudio.Setup(new AudioClip[0], new[] { clip, clip });
        HyperAudio.PlayMusic("theme");
        Assert.Equal(2, play.Count("[sfx] theme"));
    }

    [Fact]
    public void J10_HapticsReachThePlugin()
    {
        StringWriter output = Play.Empty();
        HyperHaptic.Warning();
        HyperHaptic.Failure();
        HyperHaptic.Success();
        HyperHaptic.Light();
        HyperHaptic.Medium();
        HyperHaptic.Heavy();
        HyperHaptic.Selection();
        Assert.Equal("[haptic] Warning,[haptic] Failure,[haptic] Success,[haptic] Light,[haptic] Medium,[haptic] Heavy,[haptic] Selection",
            string.Join(",", output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries)));
    }

    [Fact]
    public void J11_InputIsNormalisedAndWithheldOverButtons()
    {
        Play play = new Play("square").Do("pointer 270 480", "frames 1");
        Assert.Equal(0.25f, HyperInput.NormalizedX);
        Assert.Equal(0.25f, HyperInput.NormalizedY);
        play.Do("press", "frames 1");
        Assert.True(HyperInput.Touched);
        play.Do("frames 1");
        Assert.False(HyperInput.Touched);
        play.Do("release", "frames 1");
        Assert.True(HyperInput.Released);
        play.Do("key P", "frames 1");
        Assert.Contains("[screenshot] ./screenshot_", play.Output.ToString());

        play.Do("pointer 100 1820", "press", "frames 1");
        Assert.True(HyperInput.OverUI);
        Assert.False(HyperInput.Touched);
        Assert.Equal(0.25f, HyperInput.NormalizedX);
        play.Do("release", "key P", "frames 1");
        Assert.False(HyperInput.Released);
        Assert.Single(play.Output.ToString().Split('\n'), l => l.StartsWith("[screenshot]"));
    }

    [Fact]
    public void J12_LoadSwitchesMenusAndFindsTheCameras()
    {
        Play play = new Play("cake");
        Assert.False(play.Active("MenuPause") || play.Active("Summary") || play.Active("Settings") || play.Active("InGameUI"));
        Assert.True(play.Active("MainMenu") && play.Active("HowToPlay"));
        Assert.Same(play["UICamera"].GetComponent<Camera>(), UICamera.Instance.Camera);
        Assert.Same(play["GameCamera"].GetComponent<Camera>(), GameCamera.Instance.Camera);
        Assert.Same(GameCamera.Instance.Camera, Camera.main);

        Engine.Building = true;
        GameObject both = new GameObject("Both");
        both.AddComponent<SetEnabledDisabled>().Set("m_disable", new[] { both, null }).Set("m_enable", new[] { both });
        Engine.Load();
        Assert.True(both.activeSelf);
    }
}
