// The whole game booted once inside the test process, for the rule tests that need its objects.
// Its classes are singletons, so every test touching them is in this one collection and runs alone.
using System;
using System.IO;
using System.Linq;
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[CollectionDefinition("InProcess")]
public class InProcessCollection : ICollectionFixture<InProcessGame>
{
}

public class InProcessGame
{
    public InProcessGame()
    {
        Engine.PersistentDataPath = Directory.CreateTempSubdirectory("inprocess-").FullName;
        Engine.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        // As the player's --server does: no address of the game leaves this machine (port 9 is closed).
        Player.Program.PointAddressesAt("http://127.0.0.1:9");
        Player.Content.Register();
        Engine.LoadScene(0);
        Engine.Run(5);
    }

    // Loads the game scene anew on this save, in normal mode.
    public void PlayLevel(UserDataStruct data)
    {
        UserData.Instance.SetUserData(data);
        GlobalVariables.GameType = Constants.NormalGame;
        SceneManager.LoadScene("GameScene");
        Engine.Run(2);
    }

    // A save past the tutorials at that level.
    public static UserDataStruct At(int level, int chapter)
    {
        return new UserDataStruct { Level = level, CurrentLevel = level, Chapter = chapter, CurrentChapter = chapter, TutorialProgress = 7 };
    }

    public static bool Shows(string text)
    {
        return Engine.Roots.SelectMany(root => root.GetComponentsInChildren<Text>()).Any(t => t.text == text);
    }
}
