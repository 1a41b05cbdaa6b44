/*
 * Fetches and caches leaderboard data for the logged-in user. Init sends a rule request and then a
 * period-list request, and only after both succeed does the manager count as initialized. Results
 * are cached in a dictionary keyed by period Id, where -1 is the default entry for "no period
 * selected". Each entry holds data per duration and per page, and the getters read from the
 * currently selected period, duration and page. A single _isBusy flag allows only one request
 * chain at a time. Each chain attaches its callback just before sending and detaches it when the
 * reply arrives.
 */
using LansaRen.Core.Base;
using LansaRen.Core.Util;
using LansaRen.PHPServerConn.Base;
using LansaRen.PHPServerConn.Data;
using LansaRen.PHPServerConn.HttpRequest.Event;
using System.Collections.Generic;
using System;

namespace LansaRen.PHPServerConn.Manager
{
    public class LeaderboardManager : SingletonX<LeaderboardManager>
    {

        private bool _isInitialized;
        /// <summary>
        /// Single in-flight lock. It is set when Init, UpdateLeaderboard or SubmitScore starts a
        /// chain and cleared only in the callback that ends that chain, so the three calls never
        /// overlap.
        /// </summary>
        private bool _isBusy;

        private string _rule = string.Empty;

        private PeriodData _currentPeriod;
        private DurationType _currentDuration = DurationType.AllTime;
        private int _page;
        /// <summary>
        /// Page asked for by the pending UpdateLeaderboard. It is copied into _page only after a
        /// successful response, so a failed fetch leaves Page on the last page that loaded.
        /// </summary>
        private int _tempPage;

        private PeriodData[] _periodList;
        /// <summary>
        /// Keyed by period Id, with -1 reserved for the default entry made in Awake, which is used
        /// while no period is selected. Each value holds rank and page data for every duration.
        /// </summary>
        private Dictionary<int, LeaderboardPeriodData> _data;

        /// <summary>
        /// The numeric values (Daily 0, Weekly 1, Monthly 2, AllTime 3) index the per-duration
        /// arrays and are also sent to the server, so reordering the members changes both.
        /// </summary>
        public enum DurationType
        {
            Daily,
            Weekly,
            Monthly,
            AllTime
        }

        public Action<BaseActionResult> OnInitComplete;
        public Action<BaseActionResult> OnGetLeaderboardDataComplete;
        public Action<BaseActionResult> OnSubmitScoreComplete;

        private LeaderboardRequest _leaderboardRequest;
        private PeriodListRequest _periodListRequest;
        private SubmitScoreRequest _submitScoreRequest;
        private ViewRuleRequest _viewRuleRequest;

        #region Properties

        public bool IsInitialized
        {
            get { return _isInitialized; }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
        }

        public string Rule
        {
            get { return _rule; }
        }

        public DurationType CurrentDuration
        {
            get { return _currentDuration; }
        }

        public int Page
        {
            get { return _page; }
        }

        public string MyRank
        {
            get
            {
                if (IsInitialized)
                {
                    // Looks up the selected period's entry, or the -1 default when none is set.
                    // For example, no period with Weekly reads _data[-1]._durationData[1]. A
                    // period that did not come from PeriodList has no entry, and the dictionary
                    // lookup throws.
                    return _data[_currentPeriod != null ? _currentPeriod.Id : -1]._durationData[(int)_currentDuration]._myRank;
                }
                else
                {
                    RenvetraDebug.LogWarning("Please initialize LeaderboardManager before use");
                    return "-";
                }
            }
        }

        public DateTime UpdatedTime
        {
            get
            {
                if (IsInitialized)
                {
                    // Reads the page stored at the current Page for the selected period and
                    // duration, which is the same slot LeaderboardList reads.
                    return _data[_currentPeriod != null ? _currentPeriod.Id : -1]._durationData[(int)_currentDuration].GetPage(_page)._updatedTime;
                }
                else
                {
                    RenvetraDebug.LogWarning("Please initialize LeaderboardManager before use");
                    return new DateTime();
                }
            }
        }

        public LeaderboardData[] LeaderboardList
        {
            get
            {
                if (IsInitialized)
                {
                    return _data[_currentPeriod != null ? _currentPeriod.Id : -1]._durationData[(int)_currentDuration].GetPage(_page)._leaderboardList;
                }
                else
                {
                    RenvetraDebug.LogWarning("Please initialize LeaderboardManager before use");
                    return new LeaderboardData[0];
                }
            }
        }

        public PeriodData[] PeriodList
        {
            get { return _periodList; }
        }
        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            _isInitialized = false;

            _data = new Dictionary<int, LeaderboardPeriodData>();
            LeaderboardPeriodData defaultData = new LeaderboardPeriodData();
            defaultData.Initialize();
            // The default entry must exist before any getter or response handler runs, because a
            // null _currentPeriod always resolves to key -1.
            _data.Add(-1, defaultData);

            _leaderboardRequest = new LeaderboardRequest();
            _periodListRequest = new PeriodListRequest();
            _submitScoreRequest = new SubmitScoreRequest();
            _viewRuleRequest = new ViewRuleRequest();
        }

        #endregion

        #region Init & Data fetching

        public void Init()
        {
            if (!IsInitialized)
            {
                // The rule and period requests go out only with a valid session. Otherwise the
                // call just logs, and Init can be called again after login.
                if (AuthBaseRequest.IsSessionValid())
                {
                    if (!_isBusy)
                    {
                        _isBusy = true;
                        // Attaching right before sending and detaching inside the callback keeps
                        // repeated calls from stacking duplicate subscriptions.
                        _viewRuleRequest.OnViewRuleRequestComplete += OnRuleFetched;
                        _viewRuleRequest.SendRequest();
                    }
                }
                else
                    RenvetraDebug.LogWarning("Please call init after user is logged in");
            }
        }

        public void SetDuration(DurationType type)
        {
            // The setters do not check _isBusy. The response handler reads the period and duration
            // at the moment the reply arrives, so changing them mid-request stores the result in
            // the newly selected slot.
            _currentDuration = type;
        }

        public void SetPeriod(PeriodData period)
        {
            _currentPeriod = period;
        }

        public void SetPeriodToDefault()
        {
            _currentPeriod = null;
        }

        /// <summary>
        /// Shared gate for the data calls. It returns true only after Init has completed and while
        /// no other chain is running; otherwise it logs the reason and the caller does nothing.
        /// </summary>
        private bool CheckAvaiability()
        {
            if (IsInitialized)
            {
                if (!_isBusy)
                    return true;

                RenvetraDebug.LogWarning("Please wait for other request is done");
                return false;
            }

            RenvetraDebug.LogWarning("Please initialize LeaderboardManager before using the API");
            return false;
        }

        public void UpdateLeaderboard()
        {
            UpdateLeaderboard(Page);
        }

        public void UpdateLeaderboard(int page)
        {
            if (CheckAvaiability())
            {
                _isBusy = true;
                _tempPage = page;

                _leaderboardRequest.OnLeaderBoardRequestComplete += OnGetLeaderboardData;

                // The duration is sent as its enum number, together with the requested page.
                _leaderboardRequest.SendRequestWithPage((int)CurrentDuration, page);
            }
        }

        /// <summary>
        /// Starts a two-step chain: submit the score, then re-request the current duration to
        /// refresh MyRank. _isBusy stays set until the second reply arrives.
        /// </summary>
        public void SubmitScore(long score)
        {
            if (CheckAvaiability())
            {
                _isBusy = true;

                _submitScoreRequest.OnSubmitScoreRequestComplete += OnSubmitScoreDone;
                _submitScoreRequest.SendRequest(score);
            }
        }
        #endregion

        #region Response

        private void OnRuleFetched(LeaderboardRuleActionResult result)
        {
            _viewRuleRequest.OnViewRuleRequestComplete -= OnRuleFetched;

            if (result.IsSuccess)
            {
                _rule = result.Rule;

                _viewRuleRequest.OnViewRuleRequestComplete -= OnRuleFetched;
                _periodListRequest.OnPeriodListRequestComplete += OnPeriodListFetched;
                _periodListRequest.SendRequest();
            }
            else
            {
                _isBusy = false;
                RenvetraDebug.LogError("Failed to get leaderboard rule from server [" + result.ErrorCode + "]");
                if (OnInitComplete != null)
                    OnInitComplete(new BaseActionResult(result.ErrorCode));
            }
        }

        private void OnPeriodListFetched(LeaderboardPeriodActionResult result)
        {
            // Clearing busy here ends the Init chain on either outcome. On failure _isInitialized
            // stays false, so Init may be called again.
            _isBusy = false;

            _periodListRequest.OnPeriodListRequestComplete -= OnPeriodListFetched;

            if (result.IsSuccess)
            {
                _periodList = result.List;

                // Each period gets its own entry keyed by its Id. Dictionary.Add throws on a
                // repeated key, so ids must be unique and must differ from the reserved -1.
                for (int i = 0; i < _periodList.Length; i++)
                {
                    LeaderboardPeriodData data = new LeaderboardPeriodData();
                    data.Initialize(_periodList[i]);
                    _data.Add(_periodList[i].Id, data);
                }

                _isInitialized = true;

                if (OnInitComplete != null)
                    OnInitComplete(new BaseActionResult());
            }
            else
            {
                RenvetraDebug.LogError("Failed to get leaderboard period list from server [" + result.ErrorCode + "]");
                if (OnInitComplete != null)
                    OnInitComplete(new BaseActionResult(result.ErrorCode));
            }
        }

        private void OnGetLeaderboardData(LeaderboardActionResult result)
        {
            _isBusy = false;
            _leaderboardRequest.OnLeaderBoardRequestComplete -= OnGetLeaderboardData;

            if (result.IsSuccess)
            {
                var periodData = _data[_currentPeriod != null ? _currentPeriod.Id : -1];
                // Stores the rank and list into the slot for the page that was requested, then
                // makes that page current so the getters show it.
                periodData.SetData((int)_currentDuration, result.MyData.Rank, result.List, _tempPage);
                _page = _tempPage;

                if (OnGetLeaderboardDataComplete != null)
                    OnGetLeaderboardDataComplete(new BaseActionResult());
            }
            else
            {
                RenvetraDebug.LogError("Failed to fetch leaderboard data [" + result.ErrorCode + "]");
                if (OnGetLeaderboardDataComplete != null)
                    OnGetLeaderboardDataComplete(new BaseActionResult(result.ErrorCode));
            }
        }

        private void OnSubmitScoreDone(BaseActionResult result)
        {
            _submitScoreRequest.OnSubmitScoreRequestComplete -= OnSubmitScoreDone;

            if (result.IsSuccess)
            {
                // On success a second request reloads the current duration, with no page given,
                // only to refresh the player's rank. The busy flag is left set for it.
                _leaderboardRequest.OnLeaderBoardRequestComplete += OnRefreshRankDone;

                _leaderboardRequest.SendRequest((int)CurrentDuration);
            }
            else
            {
                _isBusy = false;
                RenvetraDebug.LogError("Failed to submit leaderboard score [" + result.ErrorCode + "]");
                if (OnSubmitScoreComplete != null)
                    OnSubmitScoreComplete(new BaseActionResult(result.ErrorCode));
            }
        }

        private void OnRefreshRankDone(LeaderboardActionResult result)
        {
            _isBusy = false;
            _leaderboardRequest.OnLeaderBoardRequestComplete -= OnRefreshRankDone;

            if (result.IsSuccess)
            {
                var periodData = _data[_currentPeriod != null ? _currentPeriod.Id : -1];
                // Only the new rank is passed here; no list or page is given.
                periodData.SetData((int)_currentDuration, result.MyData.Rank);
            }
            else
            {
                RenvetraDebug.LogWarning("Failed to refresh rank after submiting score");
            }

            // Success is reported even when the rank refresh fails, because the score itself was
            // accepted. MyRank then keeps its previous value.
            if (OnSubmitScoreComplete != null)
                OnSubmitScoreComplete(new BaseActionResult());
        }
        #endregion

    }
}
