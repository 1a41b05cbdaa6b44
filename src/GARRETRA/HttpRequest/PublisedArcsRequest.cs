using LansaRen.PHPServerConn.Setting;
using LansaRen.PHPServerConn.HttpRequest.GARRETRA;
using UnityEngine.Events;

namespace GARRETRA.HttpRequest
{
    /// <summary>
    /// The game's name for the request of the published arcs: the LansaRen arc catalogue request,
    /// reporting through OnRequestCompleted.
    /// </summary>
    [System.Serializable]
    public class PublisedArcsRequest : GetArcsRequest
    {
        public UnityAction<PublishedArcsResult> OnRequestCompleted;

        public PublisedArcsRequest()
        {
            OnGetArcsRequestCompleted = result =>
            {
                if (OnRequestCompleted != null) OnRequestCompleted(new PublishedArcsResult(result));
            };
        }
    }

    /// <summary>
    /// The outcome of the published arcs request, with the error as a message.
    /// </summary>
    public class PublishedArcsResult
    {
        private readonly GetArcsResult _result;

        public PublishedArcsResult(GetArcsResult result)
        {
            _result = result;
        }

        public bool IsSuccess { get { return _result.IsSuccess; } }

        public string ErrorMessage { get { return ErrorCodes.GetErrorMessage(_result.ErrorCode); } }
    }
}
