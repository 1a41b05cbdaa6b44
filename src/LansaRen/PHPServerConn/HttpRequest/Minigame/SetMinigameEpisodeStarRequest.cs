/*
 * Sends the child, arc and episode ids, the mini-game's position in that episode and its star
 * count on the session layer. It reports only success or failure. miniGameIndex and star are added
 * as JSON numbers and the ids as strings, and nothing here checks their ranges.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Minigame
{
    /// <summary>
    /// Records the stars a child earned in the mini-game at an index of an episode. The reply
    /// carries no data.
    /// </summary>
    public class SetMinigameEpisodeStarRequest : AuthBaseRequest
    {
        public Action<SetMinigameEpisodeStarActionResult> OnSetMiniGameEpisodeStarActionCompleted = (obj) => { };

        public SetMinigameEpisodeStarRequest() : base()
        {
        }

        public bool SendRequest(string childId, string arcId, string episodeId, int miniGameIndex, int star)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("child_id", childId);
            jSON.AddField("arc_id", arcId);
            jSON.AddField("episode_id", episodeId);
            jSON.AddField("mini_game_index", miniGameIndex);
            jSON.AddField("star", star);
            return ProcessRequest(ServerSetting.Instance.minigameSetMinigameEpisodeStar, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            OnSetMiniGameEpisodeStarActionCompleted(new SetMinigameEpisodeStarActionResult());
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            OnSetMiniGameEpisodeStarActionCompleted(new SetMinigameEpisodeStarActionResult(errorAppCode));
        }
    }

    /// <summary>
    /// Has no fields. The parameterless constructor marks success and the int constructor an error,
    /// so the base class's error state is all a caller can read from it.
    /// </summary>
    public class SetMinigameEpisodeStarActionResult : BaseActionResult
    {
        public SetMinigameEpisodeStarActionResult()
        { }

        public SetMinigameEpisodeStarActionResult(int errorCode) : base(errorCode)
        { }
    }
}
