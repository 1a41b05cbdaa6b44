// Stand-in for GameAnalyticsSDK (an analytics service, not rebuilt): events are logged and kept for the host to read.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined = 0, Start = 1, Complete = 2, Fail = 3 }

    public static class GameAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        private static void Add(string e) { Events.Add(e); Debug.Log("GameAnalytics " + e); }

        public static void NewDesignEvent(string eventName) { Add(eventName); }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01) { Add(progressionStatus + ":" + progression01); }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            Add(progressionStatus + ":" + progression01 + ":" + progression02);
        }
    }
}
