/*
 * Keeps the high-score tables in memory, one ten-entry list per combination of difficulty,
 * extra-life setting and inside/outside ship loss. SaveHighScores builds the jagged array and
 * finds or inserts scores in one cell. The static HighScores wrapper picks that cell from the
 * current Options. Callers first get a slot from FindScorePosition, then pass a non-negative
 * result to AddScoreAt, which shifts lower entries down and drops the last one.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace IceNine
{
    [Serializable]
    public class SaveHighScores
    {
        /// <summary>
        /// Indexed as [difficulty][extra-life option][outside flag as 0 or 1], and each leaf holds
        /// its own HighScoreSet.
        /// </summary>
        public HighScoreSet[][][] table;

        public SaveHighScores()
        {
            table = new HighScoreSet[(int)Difficulty.Insane + 1][][];
            for (int i = 0; i < (int)Difficulty.Insane + 1; i++)
            {
                table[i] = new HighScoreSet[Options.extraPoints.Length][];
                for (int j = 0; j < Options.extraPoints.Length; j++)
                {
                    table[i][j] = new HighScoreSet[2];
                    for (int k = 0; k < 2; k++)
                    {
                        table[i][j][k] = new HighScoreSet();
                    }
                }
            }
        }

        /// <summary>
        /// Scans from the highest entry down and returns the first index whose score is at or below
        /// findScore, so a tie ranks above the existing entry; against the defaults, 6000 returns
        /// 4, and anything under 1000 returns -1.
        /// </summary>
        public int FindScorePosition(int findScore, Difficulty findDifficulty, int findExtra, bool findOutside)
        {
            for (int i = 0; i < table[(int)findDifficulty][findExtra][Convert.ToInt32(findOutside)].scores.Length; i++)
            {
                if (findScore >= table[(int)findDifficulty][findExtra][Convert.ToInt32(findOutside)].scores[i])
                {
                    return i;
                }
            }
            return -1;
        }

        public void AddScoreAt(int newScore, string newName, int position, Difficulty addDifficulty, int addExtra, bool addOutside)
        {
            // Copies from the bottom up so each entry moves before it is overwritten, and the last
            // entry is lost. position must be a valid index: with -1, reading index -1 throws.
            for (int i = table[(int)addDifficulty][addExtra][Convert.ToInt32(addOutside)].scores.Length - 1; i > position; i--)
            {
                table[(int)addDifficulty][addExtra][Convert.ToInt32(addOutside)].scores[i] = table[(int)addDifficulty][addExtra][Convert.ToInt32(addOutside)].scores[i - 1];
                table[(int)addDifficulty][addExtra][Convert.ToInt32(addOutside)].names[i] = table[(int)addDifficulty][addExtra][Convert.ToInt32(addOutside)].names[i - 1];
            }
            table[(int)addDifficulty][addExtra][Convert.ToInt32(addOutside)].scores[position] = newScore;
            table[(int)addDifficulty][addExtra][Convert.ToInt32(addOutside)].names[position] = newName;
        }
    }

    public class HighScoreSet
    {
        /// <summary>
        /// Every new set starts with the same ten placeholder entries, matched by index to scores
        /// in descending order.
        /// </summary>
        public string[] names = { "Ashwren", "Brindle", "Corvane", "Dovetail", "Embertoe", "Fennrik", "Galewick", "Hollin", "Satriani", "Vonnegut" };
        public int[] scores = { 10000, 9000, 8000, 7000, 6000, 5000, 4000, 3000, 2000, 1000 };
    }

    public static class HighScores
    {
        public static SaveHighScores data = new SaveHighScores();
        static string highScoreName = "";
        public static int FindScorePosition(int findScore)
        {
            return data.FindScorePosition(findScore, Options.currentDifficulty, Options.currentExtra, Options.currentOutsideFirst);
        }

        public static void AddScoreAt(int score, string name, int position)
        {
            data.AddScoreAt(score, name, position, Options.currentDifficulty, Options.currentExtra, Options.currentOutsideFirst);
        }

        public static string lastHighScoreName
        {
            get
            {
                // An empty name means none is chosen yet; the getter then caches the first
                // signed-in gamer's gamertag, or "Gamer" if nobody is signed in, so later reads
                // skip the lookup.
                if (highScoreName == "")
                {
                    Gamer signedInGamer = null;

                    // find first signed in gamer
                    if (SignedInGamer.SignedInGamers.Count > 0)
                    {
                        foreach (SignedInGamer sign in SignedInGamer.SignedInGamers)
                        {
                            signedInGamer = sign;
                            break;
                        }
                        highScoreName = signedInGamer.Gamertag;
                    }
                    else // Default to just "Gamer" for gamertag
                        highScoreName = "Gamer";
                }
                return highScoreName;
            }
            set
            {
                highScoreName = value;
            }
        }
    }
}
