/*
 * Connects the game to Google Play Games through Unity's Social API. It activates the platform,
 * signs the user in, reports the best score and achievement increments, and loads a leaderboard
 * limited to the player and their friends. Loading is a callback chain: onLoadFriendsComplete
 * fills _userProfileDict and calls loadLeaderboard, whose callback copies the scores into
 * _tripLeaderboardList for getOvertakingFriend. The best score is kept in scoreTop and mirrored in
 * PlayerPrefs under score_top.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

namespace doodleRope
{
    public class SocialDecorator 
    {
        public const string scoreleaderboard = "YOUR_LEADERBOARD_ID";

        /// <summary>
        /// reportScore compares score with scoreTop, the best score so far, and replaces scoreTop
        /// only when score is higher.
        /// </summary>
        public long score;
        public long scoreTop;

        /// <summary>
        /// Kept as a field because onLeaderboardLoadComplete reads its scores once the asynchronous
        /// load ends.
        /// </summary>
        private ILeaderboard _tripMeterBoard;

        /// <summary>
        /// The array is empty, so getAchievementData returns null for every id.
        /// </summary>
        private readonly AchievementData[] _achievements = new AchievementData[] { };

        private Dictionary<string, IAchievement> _achievementDict = new Dictionary<string, IAchievement>();
        private Dictionary<string, IUserProfile> _userProfileDict = new Dictionary<string, IUserProfile>();
        /// <summary>
        /// Holds the scores from the last successful leaderboard load; while empty,
        /// getOvertakingFriend returns null.
        /// </summary>
        private List<IScore> _tripLeaderboardList = new List<IScore>();

        private SocialDecorator() { }

        private static SocialDecorator _instance = null;
        public static SocialDecorator instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SocialDecorator();
                }
                return _instance;
            }
        }

        public bool isAuthenticated
        {
            get { return Social.localUser.authenticated; }
        }

        public void authenticate()
        {
            Console.trace("SocialDecorator::authenticate()");
            // Activate makes Google Play Games the active Social platform, which the casts of
            // Social.Active elsewhere rely on.
            GooglePlayGames.PlayGamesPlatform.Activate();


            // The saved best is loaded only while scoreTop is still 0, so a value already in
            // memory is not overwritten.
            if (scoreTop == 0 && PlayerPrefs.HasKey("score_top"))
            {
                scoreTop = PlayerPrefs.GetInt("score_top");
            }

            Console.trace("distance_top: " + scoreTop);
            Social.localUser.Authenticate(onProcessAuthentication);
        }

        private void onProcessAuthentication(bool success)
        {
            Console.trace("onProcessAuthentication: " + success + ", " + Social.localUser.userName);
            if (success)
            {
            }
        }

        public void loadFriends()
        {
            if (Social.localUser.authenticated)
            {
                // Friends are requested only on Android or iPhone players and only after sign-in.
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Social.localUser.LoadFriends(onLoadFriendsComplete);                    
                }
            }
        }

        private void onLoadFriendsComplete(bool success)
        {
            Console.trace("onLoadFriendsComplete: " + success);            

            if (success)
            {
                // A new dictionary replaces the old one, so friends no longer in the list are
                // dropped; duplicate friend ids would make Add throw.
                _userProfileDict = new Dictionary<string, IUserProfile>();
                IUserProfile[] friends = Social.localUser.friends;
                Console.trace("friends.Length: " + friends.Length);

                foreach (IUserProfile friend in friends)
                {
                    Console.trace("loaded user.id=" + friend.id + " - " + friend.userName);
                    _userProfileDict.Add(friend.id, friend);
                }

                loadLeaderboard();
            }
        }

        public void loadLeaderboard()
        {
            Console.trace("loadLeaderboard()");

            if (Social.localUser.authenticated)
            {
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    IUserProfile[] friends = Social.localUser.friends;

                    // One extra slot holds the local user's id at the end; for example, two
                    // friends give an array of three with the player last.
                    string[] userIds = new string[friends.Length + 1];
                    for (int i = 0; i < friends.Length; i++)
                    {
                        userIds[i] = friends[i].id;
                    }
                    userIds[userIds.Length - 1] = Social.localUser.id; //add local user id to the leaderboard array

                    string value = string.Empty;
                    for (int i = 0; i < userIds.Length; i++)
                    {
                        value += userIds[i] + ",";

                    }
                    Console.trace("userIds: " + value);

                    _tripMeterBoard = Social.CreateLeaderboard();
                    _tripMeterBoard.id = scoreleaderboard;


                    // Filtering by these ids limits the loaded scores to the player and their
                    // friends.
                    _tripMeterBoard.SetUserFilter(userIds);
                    _tripMeterBoard.LoadScores(onLeaderboardLoadComplete);
                }
            }
        }

        /// <summary>
        /// Returns the highest score strictly below distance. With scores 50, 120 and 90 and a
        /// distance of 100.6, truncated to 100, 50 is taken first and then 90, so the score of 90
        /// is returned. An equal score does not count, and with no score below distance the result
        /// is null.
        /// </summary>
        public IScore getOvertakingFriend(float distance)
        {
            long longDistance = (long)distance;
            long lessDistance = long.MinValue;

            int index = -1;
            for (int i = 0; i < _tripLeaderboardList.Count; i++)
            {
                IScore score = _tripLeaderboardList[i];

                // The second test keeps the highest score seen so far below distance.
                if (score.value < longDistance && score.value > lessDistance)
                {
                    lessDistance = score.value;
                    index = i;
                }
            }

            if (index != -1)
            {
                return _tripLeaderboardList[index];
            }
            else
            {
                return null;
            }
        }

        private void onLeaderboardLoadComplete(bool success)
        {
            Console.trace("onLeaderboardLoadComplete: " + success);

            // On failure the previous list is kept.
            if (success)
            {
                IScore[] scores = _tripMeterBoard.scores;

                _tripLeaderboardList = new List<IScore>(scores);
                Console.trace("scores.Length: " + scores.Length);
            }
        }

        public void reportProgress(string id)
        {
            if (Social.localUser.authenticated)
            {
                Console.trace("achievement.IncrementAchievement");

                (Social.Active as GooglePlayGames.PlayGamesPlatform).IncrementAchievement(id, 1, onReportProgressComplete);
            }
        }

        private void onReportProgressComplete(bool success)
        {
            Console.trace("onReportProgressComplete(): " + success);
        }

        public void reportScore()
        {
            Console.trace("reportScore = " + score);

            // Only a new best is saved and sent. With scoreTop at 40, a score of 55 is saved
            // locally and reported when signed in, while 30 does nothing. A best set while signed
            // out is sent only when a later score beats it.
            if (score > scoreTop)
            {
                scoreTop = score;
                PlayerPrefs.SetInt("score_top", (int)scoreTop);

                if (Social.localUser.authenticated)
                {
                    Social.ReportScore(scoreTop, scoreleaderboard, onReportScore);
                }
            }
        }

        private void onReportScore(bool result)
        {
            Console.trace("onReportScore(): " + result);
        }

        public IAchievement getAchievement(string id)
        {
            // Throws KeyNotFoundException for an unknown id, and nothing fills this dictionary.
            return _achievementDict[id];
        }

        /// <summary>
        /// Looks at the local user first, then at friends from the last friends load; unknown ids
        /// give null.
        /// </summary>
        public IUserProfile getUserProfile(string id)
        {
            if (Social.localUser.id == id)
            {
                return Social.localUser;
            }
            else if (_userProfileDict.ContainsKey(id))
            {
                return _userProfileDict[id];
            }

            return null;
        }

        public AchievementData getAchievementData(string id)
        {
            for (int i = 0; i < _achievements.Length; i++)
            {
                AchievementData achievementData = _achievements[i];
                if (achievementData.id == id)
                {
                    return achievementData;
                }
            }

            return null;
        }

        public void showLeaderboardUI()
        {
            // When not signed in, this starts authentication and shows nothing, so another call is
            // needed after sign-in.
            if (!isAuthenticated)
            {
                authenticate();
            }
            else
            {
                (Social.Active as GooglePlayGames.PlayGamesPlatform).SetDefaultLeaderboardForUI(scoreleaderboard);
                Social.ShowLeaderboardUI();
            }
        }

        public override string ToString()
        {
            string str = string.Empty;

            // Writes one line per achievement with its id, percent completed, completion flag and
            // last report date.
            foreach (KeyValuePair<string, IAchievement> entry in _achievementDict)
            {
                IAchievement achievement = entry.Value;

                str += achievement.id + " " + achievement.percentCompleted + " " + achievement.completed + " " + achievement.lastReportedDate + "\n";
            }

            return str;
        }
    }
}
