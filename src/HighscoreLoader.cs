/*
 * Fetches a social-platform leaderboard and writes the five highest score values into five Text
 * fields. Loading is asynchronous: the lambda passed to LoadScores runs later, collects every
 * score value, sorts them highest first and fills the slots in order. It also requests each
 * score's user profile but only logs the names.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System.Collections;
using System.Collections.Generic;


public class HighscoreLoader : MonoBehaviour {
    public Text score1;
    public Text score2;
    public Text score3;
    public Text score4;
    public Text score5;

    public class ScoreComparer : Comparer<long>
    {
        /// <summary>
        /// Reverses the natural order so larger values sort first; for example, 10, 30, 20 becomes
        /// 30, 20, 10.
        /// </summary>
        public override int Compare(long x, long y)
        {
            if (x == y)
                return 0;
            else if (x < y)
                return 1;
            else
                return -1;
        }
    }

    public void getHighScores()
    {
        ILeaderboard leaderBoard = Social.CreateLeaderboard();
        leaderBoard.id = "grp.02102016";

        leaderBoard.LoadScores(result =>
        {
            Debug.Log("Received " + leaderBoard.scores.Length + " scores");
            string formatedScoreValues = string.Empty;
            string userIdentifier = string.Empty;
            List<long> scoreValues = new List<long>();

            foreach (IScore score in leaderBoard.scores)
            {
                Debug.Log("found score: " + score);
                formatedScoreValues = score.formattedValue;
                userIdentifier = score.userID;

                Debug.Log("CHECK THIS USER IDENTIFIER:  " + userIdentifier);
                // The user ID is split on ';' into an array because LoadUsers takes an array of
                // IDs.
                string[] userIDTest = userIdentifier.Split(';');
                Social.LoadUsers(userIDTest, iUProfs =>
                {
                    Debug.Log("Made it into the callback");
                    foreach (IUserProfile ipf in iUProfs)
                    {
                        Debug.Log(ipf.userName);
                    }
                });

                scoreValues.Add(score.value);
            }

            scoreValues.Sort(new ScoreComparer());

            // With fewer than five scores, the remaining Text fields keep whatever they showed
            // before.
            if (scoreValues.Count > 0)
                score1.text = scoreValues[0].ToString();

            if (scoreValues.Count > 1)
                score2.text = scoreValues[1].ToString();

            if (scoreValues.Count > 2)
                score3.text = scoreValues[2].ToString();

            if (scoreValues.Count > 3)
                score4.text = scoreValues[3].ToString();

            if (scoreValues.Count > 4)
                score5.text = scoreValues[4].ToString();

        });
    }
}
