/*
 * Rebuilds a text leaderboard every frame from Character.all. The shared list is sorted in place
 * by descending score, and the first length entries are written as rank, name and score. The main
 * character is appended under a divider when it falls outside them.
 */
using UnityEngine;
using TMPro;


public class Leaderboard : MonoBehaviour
{
    public TextMeshProUGUI board;
    public string title = "leaderboard";
    public string topDivider = "---------";

    public int length = 5;

    public int scoreDeciPlaces = 2;

    public bool alwaysDisplayMainScore = true;
    void Update()
    {
        
        int multipleForRound = 1;
        for (int i = 0; i < scoreDeciPlaces; i++)
        {
            multipleForRound *= 10;
        }
        

        string text = title + "\n";

        bool mainDisplayed = false;

        Sort(Character.all);

        int endIndex = Mathf.Min(length, Character.all.Count);

        for (int i = 0; i < endIndex; i++)
        {
            var character = Character.all[i];
            text += WriteScoreboardLine(character, multipleForRound);
            if (character == Character.main) mainDisplayed = true;
        }

        if (!mainDisplayed && endIndex > 0 && alwaysDisplayMainScore)
        {
            text += topDivider + "\n";
            text += WriteScoreboardLine(Character.main, multipleForRound);
        }



        board.text = text;
    }

    public string WriteScoreboardLine(Character character, int scoreRound = 1)
    {
        if (character)
            return (Character.all.FindIndex(c => c == character) + 1) + " " + character.characterName + " " + FormatScore(character.score, scoreDeciPlaces) + "\n";
        return "";
    }

    public static string FormatScore(float score, int deciPlaces)
    {
        var format = "F" + deciPlaces.ToString();
        var scoreTxt = score.ToString(format);
        // Any score whose text matches zero's, for example 0.001 with two places giving 0.00,
        // shows as a plain 0.
        if (scoreTxt == 0f.ToString(format)) return "0";

        return scoreTxt;
    }

    public static void Sort(System.Collections.Generic.List<Character> array)
    {
        for (int i = 1; i < array.Count; i++)
        {
            Character key = array[i];
            int j = i - 1;
            // Strict > leaves ties in their earlier order, so equal scores don't swap ranks
            // between frames.
            while (j >= 0 && key.score > array[j].score)
            {
                array[j + 1] = array[j];
                j--;
            }
            array[j + 1] = key;
        }
    }
}
