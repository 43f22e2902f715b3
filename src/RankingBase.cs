/*
 * The ranking tables. Each is a plain text file, one entry a line ("score<TAB>name"), best
 * first, at most ten places; a missing file is an empty table. Return_Rankin tells the place a
 * score would take (a tie goes below the stored score), SaveRanking stores it, and ReadFile shows
 * a table on a ranking screen's text.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class RankingBase : MonoBehaviour
{
    private const int RankNum = 10;

    [SerializeField]
    private Text rankingText;

    public virtual void Update()
    {
    }

    private static List<KeyValuePair<int, string>> LoadRanking(string path)
    {
        var ranking = new List<KeyValuePair<int, string>>();
        if (!File.Exists(path))
        {
            return ranking;
        }
        foreach (string line in File.ReadAllLines(path))
        {
            string[] entry = line.Split(new[] { '\t' }, 2);
            int score;
            if (entry.Length == 2 && int.TryParse(entry[0], out score))
            {
                ranking.Add(new KeyValuePair<int, string>(score, entry[1]));
            }
        }
        return ranking;
    }

    public static int Return_Rankin(string path, int score)
    {
        List<KeyValuePair<int, string>> ranking = LoadRanking(path);
        int rank = 1;
        foreach (var entry in ranking)
        {
            if (entry.Key >= score)
            {
                rank++;
            }
        }
        return rank <= RankNum ? rank : -1;
    }

    public static void SaveRanking(int score, string name, string path)
    {
        int rank = Return_Rankin(path, score);
        if (rank == -1)
        {
            return;
        }
        List<KeyValuePair<int, string>> ranking = LoadRanking(path);
        ranking.Insert(rank - 1, new KeyValuePair<int, string>(score, name));
        if (ranking.Count > RankNum)
        {
            ranking.RemoveRange(RankNum, ranking.Count - RankNum);
        }
        string dir = Path.GetDirectoryName(path);
        if (dir != "")
        {
            Directory.CreateDirectory(dir);
        }
        var lines = new List<string>();
        foreach (var entry in ranking)
        {
            lines.Add(entry.Key + "\t" + entry.Value);
        }
        File.WriteAllLines(path, lines);
    }

    public void ReadFile(string path)
    {
        List<KeyValuePair<int, string>> ranking = LoadRanking(path);
        string text = "";
        for (int i = 0; i < ranking.Count; i++)
        {
            int rank = i + 1;
            string suffix = rank == 1 ? "st" : rank == 2 ? "nd" : rank == 3 ? "rd" : "th";
            text += rank + suffix + "  " + ranking[i].Value + "  " + ranking[i].Key + "\n";
        }
        rankingText.text = text;
    }
}
