/*
 * Checks the save rules: each SaveProgress adds its length to the total and keeps the larger best
 * score, a negative score leaves the file as it was, and ResetSaveData writes zeros.
 */
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void SaveAddsLengthAndKeepsTheBestScore()
    {
        var save = Scene.manager.GetComponent<SaveSystem>();

        save.SaveProgress(12, 30);
        Assert.Equal((30, 12), Saved());
        SaveData loaded = save.LoadData();
        Assert.Equal((30, 12), (loaded.totalLength, loaded.maxScore));

        save.SaveProgress(5, 7);
        Assert.Equal((37, 12), Saved());

        save.SaveProgress(-1, 50);
        Assert.Equal((37, 12), Saved());

        save.ResetSaveData();
        Assert.Equal((0, 0), Saved());
    }
}
