/*
 * Sends one replay of a mini-game, named by its id, with its stars on the session layer. The
 * caller gets back the id and replay count from the reply. Unlike the episode request, it
 * addresses the mini-game by id rather than by arc, episode and index.
 */
using System;
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;

namespace LansaRen.PHPServerConn.HttpRequest.Minigame
{
    /// <summary>
    /// Records one replay ("grinding") of a mini-game with the stars it earned; the server answers
    /// how many times the child has now replayed it.
    /// </summary>
    public class SetMinigameStarRequest : AuthBaseRequest
    {
        public Action<SetMinigameStarActionResult> OnSetMinigameStarActionCompleted = (obj) => { };

        public SetMinigameStarRequest() : base()
        {
        }

        public bool SendRequest(string childId, string miniGameId, int star)
        {
            JSONObject jSON = new JSONObject();
            jSON.AddField("child_id", childId);
            jSON.AddField("mini_game_id", miniGameId);
            jSON.AddField("star", star);
            return ProcessRequest(ServerSetting.Instance.minigameSetMinigameStar, jSON, true);
        }

        protected override void OnRequestComplete()
        {
            // Both values come from the reply, not from the arguments sent. The id is Output's
            // mini_game_id turned to text, and grinding_count is cast to int.
            OnSetMinigameStarActionCompleted(new SetMinigameStarActionResult(Output["mini_game_id"].ToString(), (int)Output["grinding_count"]));
        }

        protected override void OnRequestError()
        {
            base.OnRequestError();
            OnSetMinigameStarActionCompleted(new SetMinigameStarActionResult(errorAppCode));
        }
    }

    /// <summary>
    /// A success result carries the id and count. The error constructor leaves them at null and
    /// zero.
    /// </summary>
    public class SetMinigameStarActionResult : BaseActionResult
    {
        private string _minigameId;
        private int _grindingCount;

        public string MinigameId
        {
            get { return _minigameId; }
        }

        public int GrindingCount
        {
            get { return _grindingCount; }
        }

        public SetMinigameStarActionResult(string minigameId, int grindingCount)
        {
            _minigameId = minigameId;
            _grindingCount = grindingCount;
        }

        public SetMinigameStarActionResult(int errorCode) : base(errorCode)
        { }
    }
}
