/*
 * Checks that saved data comes back from disk: UserData's full save and load, and FileIOHelper's
 * clear-file writes, whose earlier copy is read when the main file can't be.
 */
using System.Collections.Generic;
using System.IO;
using ElbeLor.GameEngine.Libs.DataStore;
using ElbeLor.Pelnoro.Core;
using Xunit;

[Collection("InProcess")]
public class SaveTests
{
    [Fact]
    public void SavedDataLoadsBackEqual()
    {
        UserData.Instance.Load();
        UserDataStruct data = UserData.Instance.GetService();
        data.Coin = 1234;
        data.Level = 7;
        data.FilledWords = new List<string> { "ROSE" };
        data.HintCount = new Dictionary<string, int> { { "SORE", 2 } };
        UserData.Instance.Save();

        // Dropping the in-memory data forces Load to read the file Save wrote.
        UserData.Instance.SetUserData(null);
        UserData.Instance.Load();
        UserDataStruct loaded = UserData.Instance.GetService();
        Assert.Equal(1234, loaded.Coin);
        Assert.Equal(7, loaded.Level);
        Assert.Equal(new List<string> { "ROSE" }, loaded.FilledWords);
        Assert.Equal(2, loaded.HintCount["SORE"]);
    }

    [Fact]
    public void ClearFileFallsBackToTheOldCopy()
    {
        string path = Path.Combine(Directory.CreateTempSubdirectory("io-").FullName, "data.bin");
        FileIOHelper.Instance.SaveClearFile(path, new List<string> { "first" });
        // After this second save the first content is the one kept as the backup.
        FileIOHelper.Instance.SaveClearFile(path, new List<string> { "second" });
        Assert.Equal(new List<string> { "second" }, FileIOHelper.Instance.LoadFromClearPath(path));

        // Three bytes that are not a valid save make the load fall back to that backup.
        File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
        Assert.Equal(new List<string> { "first" }, FileIOHelper.Instance.LoadFromClearPath(path));

        // Only the backup left: it is read and copied back to the main path.
        File.Delete(path);
        Assert.Equal(new List<string> { "first" }, FileIOHelper.Instance.LoadFromClearPath(path));
        Assert.True(File.Exists(path));
    }
}
