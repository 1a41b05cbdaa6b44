/*
 * A singleton that reports user and gameplay events to GameAnalytics. Most methods build a
 * colon-separated design-event id, such as "Navigation:Click:{id}" or "Favorite:Comic:{scene}",
 * and send it with NewDesignEvent. Story start and completion and episode completion go out as
 * progression events instead. The public string constants are ready-made identifiers for callers
 * to pass into these methods. Some methods also write the id to the Unity log before sending it.
 */
using UnityEngine;
using com.kleberswf.lib.core;
using GARRETRA.Data;
using GameAnalyticsSDK;

namespace GARRETRA
{
    [Prefab("Analytics Manager")]
    public class AnalyticsManager : Singleton<AnalyticsManager>
    {
        private static float _lastRecord;

        /// <summary>
        /// Identifiers meant as the clickId argument; for example, Click(Login) sends
        /// "Navigation:Click:Login".
        /// </summary>
        public const string Login = "Login";
        public const string GoogleLogin = "GoogleLogin";
        public const string Download = "Download";
        public const string ParentApp = "ParentApp";
        public const string OpenRegister = "OpenRegisterPopup";
        public const string Register = "Register";
        public const string RegisterSuccess = "RegisterSuccess";
        public const string OpenLupaSandi = "OpenLupaPassword";
        public const string LupaSandi = "LupaSandi";
        public const string DownloadParentApps = "DownloadPAS";
        public const string OpenSetPasswordGoogleLogin = "OpenSetPasswordGoogleLogin";
        public const string SetPasswordGoogleLogin = "SetPasswordGoogleLogin";
        public const string InputPassword = "InputPassword";
        public const string InputEmail = "InputEmail";
        public const string CheckEmail = "CheckEmail";
        public const string CloseInputPassowrd = "CloseInputPassword";
        public const string InputOTP = "InputOTP";
        public const string InputPhoneNumber = "InputPhoneNumber";
        public const string KirimSMS = "KirimSMS";
        public const string NomorSalah = "NomorSalah";
        public const string ConfirmDataExist = "ConfirmDataExist";

        public void Click(string clickId)
        {
            // GameAnalytics treats colons in a design-event id as hierarchy separators, so a
            // clickId that contains a colon adds an extra level.
            string key = string.Format("Navigation:Click:{0}", clickId);
            GameAnalytics.NewDesignEvent(key);
        }

        public void ClickBanner(string clickId)
        {
            // Banner clicks are nested under Announcement, such as
            // "Navigation:Click:Announcement:Banner:{id}".
            string key = string.Format("Navigation:Click:Announcement:Banner:{0}", clickId);
            GameAnalytics.NewDesignEvent(key);
        }

        public void ClickTab(string clickId)
        {
            // Called by AnnouncementCenterManager.SelectTab with names such as "AlBattani", which
            // sends "Navigation:Click:Announcement:Tab:AlBattani".
            string key = string.Format("Navigation:Click:Announcement:Tab:{0}", clickId);
            GameAnalytics.NewDesignEvent(key);
        }

        public void CurrentPage(string page)
        {
            string key = string.Format("Navigation:Page:{0}", page);
            GameAnalytics.NewDesignEvent(key);
        }

        public void ClickLockedArc(string arcId)
        {
            string key = string.Format("Navigation:ClickLockedArc:{0}", arcId);
            GameAnalytics.NewDesignEvent(key);
        }

        public void Flow(string Flow)
        {

        }

        public void StoryProgress(string episodeId, string sceneName)
        {
            // Combines episode and scene. For example, episodeId "E1" and sceneName "Intro" give
            // "Story:E1:Intro".
            string key = string.Format("Story:{0}:{1}", episodeId, sceneName);
            GameAnalytics.NewDesignEvent(key);
        }

        public void CompletedEpisode(string episodeId)
        {
            // Uses the episode id as the only progression level, unlike StoryCompleted, which
            // nests the level name under "Story".
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, episodeId);
        }

        public void AfterEpisode(string page)
        {
            var key = string.Format("Navigation:AfterEpisode:{0}", page);
            GameAnalytics.NewDesignEvent(key);
        }

        public void PlayStory(string episodeId)
        {
            // Shares the "Story" root with StoryProgress but uses a fixed "Favorite" second level.
            string key = string.Format("Story:Favorite:{0}", episodeId);
            GameAnalytics.NewDesignEvent(key);
        }

        public void PlayMiniGameGrinding(string miniGameId)
        {
            string key = string.Format("MiniGame:Favorite:{0}", miniGameId);
            // Logs the exact id before sending, which helps match console output to dashboard
            // entries.
            Debug.LogFormat("Send : {0}", key);
            GameAnalytics.NewDesignEvent(key);
        }

        public void MiniGameGrindingCompleted(string miniGameId)
        {
            string key = string.Format("MiniGame:Completed:{0}", miniGameId);
            Debug.LogFormat("Send : {0}", key);
            GameAnalytics.NewDesignEvent(key);
        }

        public void PlayComic(string sceneName)
        {
            var key = string.Format("Favorite:Comic:{0}", sceneName);
            GameAnalytics.NewDesignEvent(key);
        }

        public void OpenIslamicEncyclopedia(string clientId)
        {
            var key = string.Format("Favorite:IslamicEncyclopedia:{0}", clientId);
            Debug.LogFormat("Send : {0}", key);
            GameAnalytics.NewDesignEvent(key);
        }

        public void OpenTrivium(string clientId)
        {
            var key = string.Format("Favorite:Trivium:{0}", clientId);
            Debug.LogFormat("Send : {0}", key);
            GameAnalytics.NewDesignEvent(key);
        }

        public void OpenKartuKebaikan(string clientId)
        {
            var key = string.Format("Favorite:KartuKebaikan:{0}", clientId);
            Debug.LogFormat("Send : {0}", key);
            GameAnalytics.NewDesignEvent(key);
        }

        public void OpenCharacter(string clientId)
        {
            var key = string.Format("Favorite:Character:{0}", clientId);
            Debug.LogFormat("Send : {0}", key);
            GameAnalytics.NewDesignEvent(key);
        }

        public void OpenSemangatMessage()
        {
            // Format is given no arguments here, so the key is the literal text unchanged.
            var key = string.Format("Message:Parent:Semangat");
            Debug.LogFormat("Send : {0}", key);
            GameAnalytics.NewDesignEvent(key);
        }

        public void ClickObject(string levelName, string objectName)
        {
        }

        public void StartStory(string levelName)
        {
            // Pairs with StoryCompleted: both use "Story" as the first progression level and
            // levelName as the second, so start and complete events match.
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Story", levelName);
        }

        public void StoryCompleted(string levelName)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Story", levelName);
        }

        public void SkipNarrativeText(bool skip)
        {

        }

        public void MiniGameGrinding(string miniGameId)
        {
            // Uses the "Grinding" level, distinct from the "Favorite" and "Completed" levels used
            // by the other two mini-game methods.
            string key = string.Format("MiniGame:Grinding:{0}", miniGameId);
            GameAnalytics.NewDesignEvent(key);
        }

        public void ScanCharacter(string characterId)
        {
            // Reports an AR character scan as "AR:Character:{characterId}".
            string key = string.Format("AR:Character:{0}", characterId);
            GameAnalytics.NewDesignEvent(key);

        }

    }
}
