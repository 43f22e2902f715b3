/*
 * Checks the ten-place score table that RankingBase keeps as a text file: where Return_Rankin
 * would place a score, how SaveRanking keeps entries sorted and capped, and how ReadFile renders
 * them into a Text. The constructor deletes the Score directory, so each test starts with no
 * table.
 */
using System.IO;
using UnityEngine.UI;
using Xunit;

public class RankingTests
{
    const string Path = "Score/rules";

    public RankingTests()
    {
        // xUnit creates a new instance for each test, so this runs before every test. Passing true
        // removes the directory's files as well.
        if (Directory.Exists("Score")) Directory.Delete("Score", true);
    }

    [Fact]
    public void AMissingOrEmptyTablePlacesAnyScoreFirst()
    {
        // With neither the file nor its directory present, any score ranks first. The same holds
        // for an existing but empty file.
        Assert.Equal(1, RankingBase.Return_Rankin(Path, 0));
        Directory.CreateDirectory("Score");
        File.WriteAllText(Path, "");
        Assert.Equal(1, RankingBase.Return_Rankin(Path, 0));
    }

    [Fact]
    public void AFullTableRefusesALowerScoreAndATieGoesBelow()
    {
        for (int i = 1; i <= 10; i++) RankingBase.SaveRanking(i * 10, "n" + i, Path);
        Assert.Equal(-1, RankingBase.Return_Rankin(Path, 5));
        // A score equal to the lowest entry (10) ranks below it, so on a full table it gets -1,
        // just as a lower score does.
        Assert.Equal(-1, RankingBase.Return_Rankin(Path, 10));
        Assert.Equal(10, RankingBase.Return_Rankin(Path, 11));
        Assert.Equal(2, RankingBase.Return_Rankin(Path, 100));
        Assert.Equal(1, RankingBase.Return_Rankin(Path, 101));
    }

    [Fact]
    public void SavingKeepsTheOrderAndTenPlacesAndIsReadBack()
    {
        new Session();
        // Even i saves i (0, 2, …, 10) and odd i saves 100 - i (99, 97, …, 89). The ten highest
        // are the six odd-i scores, then 10, 8, 6 and 4, so 2 and 0 fall off and the last line is
        // "4\tp4".
        for (int i = 0; i < 12; i++) RankingBase.SaveRanking(i % 2 == 0 ? i : 100 - i, "p" + i, Path);
        var lines = File.ReadAllLines(Path);
        Assert.Equal(10, lines.Length);
        Assert.Equal("99\tp1", lines[0]);
        Assert.Equal("4\tp4", lines[9]);
        var screen = new UnityEngine.GameObject("Ranking").AddComponent<RankingBase>();
        var text = new UnityEngine.GameObject("Text").AddComponent<Text>();
        UnityEngine.Engine.Set(screen, "rankingText", text);
        screen.ReadFile(Path);
        // ReadFile writes one line per entry: ordinal, two spaces, name, two spaces, score.
        Assert.StartsWith("1st  p1  99\n2nd  p3  97\n3rd  p5  95\n4th  p7  93\n", text.text);
    }
}
