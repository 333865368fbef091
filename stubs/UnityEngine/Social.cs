// Stand-in for the Unity engine's local social platform: the local user signs in, reported scores are
// kept per leaderboard id in memory, and the leaderboard UI shows nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
    public interface IUserProfile {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore {
        string leaderboardID { get; }
        long value { get; }
        string formattedValue { get; }
        string userID { get; }
    }

    public interface ILeaderboard {
        string id { get; set; }
        IScore[] scores { get; }
        void LoadScores(Action<bool> callback);
    }
}

namespace UnityEngine {
    public static class Social {
        class LocalUser : ILocalUser {
            public string userName { get { return "Local User"; } }
            public string id { get { return "0"; } }
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback) {
                authenticated = true;
                callback(true);
            }
        }

        class Score : IScore {
            public string leaderboardID { get; set; }
            public long value { get; set; }
            public string formattedValue { get { return value.ToString(); } }
            public string userID { get; set; }
        }

        class Leaderboard : ILeaderboard {
            public string id { get; set; }
            public IScore[] scores { get; private set; } = new IScore[0];
            public void LoadScores(Action<bool> callback) {
                scores = reported.Where(s => s.leaderboardID == id).ToArray();
                callback(true);
            }
        }

        static LocalUser user = new LocalUser();
        static readonly List<IScore> reported = new List<IScore>();

        /// <summary>
        /// Unity's Social has no such call; this stub's version brings back a signed-out user and
        /// drops every reported score.
        /// </summary>
        internal static void Reset() {
            user = new LocalUser();
            reported.Clear();
        }

        public static ILocalUser localUser { get { return user; } }

        public static void ReportScore(long score, string board, Action<bool> callback) {
            if (user.authenticated) reported.Add(new Score { leaderboardID = board, value = score, userID = user.id });
            callback(user.authenticated);
        }

        public static ILeaderboard CreateLeaderboard() { return new Leaderboard(); }

        /// <summary>
        /// Only the local user's own id gives a profile here, whereas Unity hands the request to
        /// the active platform, which can return other users.
        /// </summary>
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) {
            callback(userIDs.Contains(user.id) ? new IUserProfile[] { user } : new IUserProfile[0]);
        }

        public static void ShowLeaderboardUI() { }
    }
}
