/*
 * Runs a five-question card-scanning quiz over AR-detected cards. StartMinigameNew picks a random
 * category, and GenerateQuestionSet draws questions from QuestionTemplates, favouring the ones
 * drawn the fewest times. Each scan reported through CheckAnswer is judged against the current
 * question's AnswerIds. A judged scan starts ProcessAnswer, which shows an indicator for two
 * seconds and, for a new correct card, hands over to PlayCardVisuals; its timed
 * GoToNextQuestionPhase ends in SkipAnimation, which calls GenerateNextQuestion once the question
 * is complete. The fields currentQuestionNumber, currentQuestionProgress, scannedCard and
 * allowScan carry state between these steps, with allowScan gating input while feedback plays;
 * outside a round, ShowObjectFromMinigame and HideMinigameObjects show and hide a card freely.
 */
using com.kleberswf.lib.core;
using GARRETRA.Experimental;
using GARRETRA.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GARRETRA.AR
{
    /// <summary>
    /// Expects MinigameCardDatabase and ObjectAppearanceHandler on the same GameObject, since both
    /// are fetched with GetComponent.
    /// </summary>
    public class ARMinigameController : MonoBehaviour
    {
        [Header("Visual Components")]
        public GameObject StartSplash;
        public GameObject GamePanel;
        public GameObject PlayModeIndicator;
        public GameObject ScanIndicator;
        public Text QuestionNumberIndicator;
        public Text TopicText;
        public Text QuestionText;
        public Text AnswerText;
        public Text ProgressText;
        public Button MinigameModeButton;
        public Button NormalModeButton;
        public Button NormalModeButtonAlt;
        public Button SkipQuestionButton;
        public Button SkipAnimationButton;
        public Button ExitARButton;
        public Button ExitMinigameButton;
        public Image CorrectIndicator;
        public Image WrongIndicator;

        [Header("Questions")]
        public List<string> CategoryNames;
        /// <summary>
        /// Pool that GenerateQuestionSet draws from. ARQuestions is a class, so QuestionSets holds
        /// the same objects, and IsAdded, AddedTimes and IsAnswered changes made during play land
        /// in these templates.
        /// </summary>
        public List<ARQuestions> QuestionTemplates;

        /// <summary>
        /// Questions of the current round, read at index currentQuestionNumber - 1 for question
        /// numbers 1 to 5.
        /// </summary>
        public List<ARQuestions> QuestionSets;

        [Serializable]
        public class ARQuestions
        {
            public string Label;
            public string Category;
            [TextArea]
            public string QuestionText;
            public QuestionType QuestionType;
            /// <summary>
            /// Card metadata strings that count as answers. Simple uses only the first entry, Chain
            /// requires them in list order, and Category accepts each of them once in any order.
            /// </summary>
            public List<string> AnswerIds;

            /// <summary>
            /// Parallel to AnswerIds (same indices); Category questions use it to spot a repeated
            /// card. FixTemplateElements sizes it to match AnswerIds.
            /// </summary>
            public List<bool> IsAnswered;
            /// <summary>
            /// Target that SkipAnimation compares with currentQuestionProgress before advancing a
            /// Chain or Category question; FixTemplateElements sets it to AnswerIds.Count.
            /// </summary>
            public int RequiredAnswerAmount;

            [Space(10)]
            public bool IsAdded;
            /// <summary>
            /// Only incremented in this class, so it counts draws across rounds and lets
            /// GenerateQuestionSet prefer the least-used templates.
            /// </summary>
            public int AddedTimes;
        }

        /// <summary>
        /// None matches no branch in CheckAnswer, so a scan on such a question changes nothing.
        /// </summary>
        public enum QuestionType
        {
            None,
            Simple,
            Chain,
            Category
        }

        [Header("Parental Guide")]
        public Transform parentalGuideParent;
        [HideInInspector]
        public bool IsMinigameStarted;

        /// <summary>
        /// Fetched in Start from the same GameObject; supplies card lookup, visibility reset and
        /// audio loading.
        /// </summary>
        MinigameCardDatabase cardDB;
        string selectedTopic;
        /// <summary>
        /// Gate for CheckAnswer: cleared while feedback or card visuals play, and set again when
        /// the player may scan.
        /// </summary>
        [SerializeField]
        bool allowScan;
        /// <summary>
        /// Card last accepted or shown. The visual and sound coroutines read it after their delays,
        /// so it must stay set until they finish.
        /// </summary>
        CardData scannedCard;
        /// <summary>
        /// 1-based question number: 0 when no round is running, and 6 once the round has gone past
        /// its last question.
        /// </summary>
        int currentQuestionNumber = 0;
        /// <summary>
        /// Correct scans so far on the current question; for Chain it is also the index of the next
        /// expected AnswerIds entry.
        /// </summary>
        int currentQuestionProgress = 0;
        /// <summary>
        /// Questions completed this round. Simple questions count on the correct scan; the other
        /// types count in SkipAnimation when progress reaches RequiredAnswerAmount.
        /// </summary>
        int score = 0;
        /// <summary>
        /// Animator state played last. PlayAnimationUsingKey starts the next Chain step from it,
        /// and GenerateNextQuestion clears it for each question.
        /// </summary>
        string lastStateName;
        /// <summary>
        /// Set before ProcessAnswer starts so that a correct but repeated Category card re-enables
        /// scanning instead of playing visuals.
        /// </summary>
        bool alreadyScanned;

        /// <summary>
        /// Templates of the chosen category that share the lowest AddedTimes; filled by
        /// GenerateQuestionSet.
        /// </summary>
        List<ARQuestions> candidateList;
        
        /// <summary>
        /// Builds the card dictionary here only when it is still null, so an existing one is kept.
        /// </summary>
        void Start()
        {
            IsMinigameStarted = false;
            cardDB = GetComponent<MinigameCardDatabase>();
            allowScan = false;

            if (cardDB != null)
            {
                if (cardDB.CardDictionary == null)
                {
                    cardDB.GenerateDictionary();
                }
            }
        }

        /// <summary>
        /// Clears IsAdded on every template so a new round can draw any of them again; AddedTimes
        /// is kept.
        /// </summary>
        void ResetTemplates()
        {
            for (int i=0; i<QuestionTemplates.Count;i++)
            {
                QuestionTemplates[i].IsAdded = false;
            }
        }

        /// <summary>
        /// The URL is opened from the parental gate's OnCorrectAnswer event, not immediately.
        /// </summary>
        public void GoToLink(string link)
        {
            var p = MainMenuManager.ShowParentalGate(parentalGuideParent);
            p.OnCorrectAnswer += () =>
            {
                Application.OpenURL(link);
            };
        }

        /// <summary>
        /// Picks amount templates of the category in two passes: first from the templates with the
        /// category's lowest AddedTimes, then, if there are too few of those, from any unadded
        /// template of the category. Example: amount 5 with category AddedTimes 0,0,1,1,1,2 gives
        /// two candidates, so prioritized is 2 and unprioritized is 3. Each pick sets IsAdded and
        /// increments AddedTimes.
        /// </summary>
        void GenerateQuestionSet(string category, int amount = 1)
        {
            QuestionSets = new List<ARQuestions>();
            candidateList = new List<ARQuestions>();

            // With no templates, or with fewer templates in total than amount, QuestionSets is
            // left empty.
            if (QuestionTemplates == null)
            {
                return;
            }
            else if (QuestionTemplates.Count < amount)
            {
                return;
            }

            if (QuestionTemplates.Count < 0)
            {
                return;
            }

            // 9999 is the starting maximum; it stays unchanged if no template has this category.
            int lowestAddedTimes = 9999;
            for (int i = 0; i<QuestionTemplates.Count;i++)
            {
                if (string.Equals(category, QuestionTemplates[i].Category) && QuestionTemplates[i].AddedTimes < lowestAddedTimes)
                {
                    lowestAddedTimes = QuestionTemplates[i].AddedTimes;
                }
            }

            Debug.Log("Lowest add times: " + lowestAddedTimes);

            for (int j = 0; j < QuestionTemplates.Count; j++)
            {
                if (string.Equals(category, QuestionTemplates[j].Category) && QuestionTemplates[j].AddedTimes == lowestAddedTimes)
                {
                    candidateList.Add(QuestionTemplates[j]);
                }
            }

            // prioritized ends as min(amount, candidateList.Count) and unprioritized as the
            // shortfall; when the two counts are equal, both keep their initial values amount and
            // 0.
            int unprioritized = 0;
            int prioritized = amount;

            if (amount < candidateList.Count)
            {
                prioritized = amount;
            }

            if (amount > candidateList.Count)
            {
                prioritized = candidateList.Count;
                unprioritized = amount - prioritized;
            }

            Debug.Log("prioritized candidate amount: " + prioritized);
            Debug.Log("Unprioritized candidate amount: " + unprioritized);

            // Random picks repeat until they hit a candidate without IsAdded, so no template is
            // taken twice in the round.
            for (int j = 0; j<prioritized; j++)
            {
                int randomIndex = 0;
                bool typeValid = false;
                int iteration = 0;
                while (!typeValid && iteration < 10)
                {
                    randomIndex = UnityEngine.Random.Range(0, candidateList.Count);
                    if (string.Equals(category, candidateList[randomIndex].Category) && !candidateList[randomIndex].IsAdded)
                    {
                        QuestionSets.Add(candidateList[randomIndex]);
                        candidateList[randomIndex].IsAdded = true;
                        candidateList[randomIndex].AddedTimes++;
                        typeValid = true;
                    }
                }
            }

            // The second pass samples the whole template list and keeps only this category's
            // unadded entries.
            if (unprioritized > 0)
            {
                for (int j = 0; j < unprioritized; j++)
                {
                    int randomIndex = 0;
                    bool typeValid = false;
                    int iteration = 0;
                    while (!typeValid && iteration < 10)
                    {
                        randomIndex = UnityEngine.Random.Range(0, QuestionTemplates.Count);
                        if (string.Equals(category, QuestionTemplates[randomIndex].Category) && !QuestionTemplates[randomIndex].IsAdded)
                        {
                            QuestionSets.Add(QuestionTemplates[randomIndex]);
                            QuestionTemplates[randomIndex].IsAdded = true;
                            QuestionTemplates[randomIndex].AddedTimes++;
                            typeValid = true;
                        }
                    }
                }
            }

            // Clears the answer flags of the chosen templates, which are shared objects and may
            // still hold marks from an earlier round.
            for (int i = 0; i < QuestionSets.Count; i++)
            {
                for (int j = 0; j < QuestionSets[i].IsAnswered.Count; j++)
                {
                    QuestionSets[i].IsAnswered[j] = false;
                }
            }

            Debug.Log("Question Set Completed");
        }

        /// <summary>
        /// Switches the buttons to the in-game layout, starts loading card audio, then starts the
        /// round coroutine.
        /// </summary>
        public void PrepareMinigame()
        {
            // Alpha 128 of 255 shows the disabled normal-mode button at about half opacity.
            NormalModeButton.image.color = new Color32(255, 255, 255, 128);
            NormalModeButton.interactable = false;
            NormalModeButtonAlt.gameObject.SetActive(true);
            NormalModeButton.gameObject.SetActive(false);
            ExitARButton.gameObject.SetActive(false);
            ExitMinigameButton.gameObject.SetActive(true);
            SkipQuestionButton.gameObject.SetActive(false);
            SkipAnimationButton.gameObject.SetActive(false);

            cardDB.InitializeAudioClips();
            StartCoroutine(StartMinigameNew());
        }

        /// <summary>
        /// Resets score and template flags, waits for the card data, then requests five questions
        /// for a random topic and writes question 1 to the UI.
        /// </summary>
        IEnumerator StartMinigameNew()
        {
            if(CategoryNames == null)
            {
                yield break;
            }

            IsMinigameStarted = false;
            selectedTopic = string.Empty;
            score = 0;

            ResetTemplates();

            // Wait for audio clips to be loaded.
            yield return new WaitUntil(()=> 
            {
                // The condition compares entry counts of the dictionary and the card list, not the
                // clips' load state.
                return cardDB.CardDictionary.Count == cardDB.ARCardData.Count;
            });


            // The topic is a uniformly random entry of CategoryNames and must equal the Category
            // strings used in the templates.
            int index = UnityEngine.Random.Range(0, CategoryNames.Count);
            selectedTopic = CategoryNames[index];

            GenerateQuestionSet(selectedTopic, 5);

            StartSplash.SetActive(false);
            GamePanel.SetActive(true);
            IsMinigameStarted = true;
            currentQuestionNumber = 1;

            QuestionNumberIndicator.text = "(" + currentQuestionNumber + "/5)";

            // Maps the known topic keys to display titles; any other key leaves TopicText
            // unchanged.
            if (string.Equals(selectedTopic, "Sholat"))
            {
                TopicText.text = "Sholat";
            }

            if (string.Equals(selectedTopic, "Bersuci"))
            {
                TopicText.text = "Bersuci";
            }

            if (string.Equals(selectedTopic, "IbadahKhusus"))
            {
                TopicText.text = "Ibadah dalam keadaan khusus";
            }

            if (string.Equals(selectedTopic, "DoaSurah"))
            {
                TopicText.text = "Doa dan Surah Pendek";
            }

            QuestionText.text = QuestionSets[currentQuestionNumber - 1].QuestionText;
            ProgressText.text = "0/" + QuestionSets[currentQuestionNumber - 1].RequiredAnswerAmount;

            AnswerText.text = string.Empty;
            currentQuestionProgress = 0;
            CorrectIndicator.gameObject.SetActive(false);
            WrongIndicator.gameObject.SetActive(false);

            allowScan = true;

            // Clears the HardButtonManager actions and pushes one that opens the end-of-play
            // confirm popup.
            Singleton<HardButtonManager>.Instance.Clear();
            Singleton<HardButtonManager>.Instance.PushAction(() =>
            {
                OpenSavePopup();
            });

            SkipQuestionButton.gameObject.SetActive(true);

            ScanIndicator.SetActive(true);
        }

        /// <summary>
        /// Judges one scanned card's metadata against the current question, and does nothing while
        /// no round runs or allowScan is false. Every outcome starts ProcessAnswer. StartCoroutine
        /// runs it up to its first yield at once, so allowScan is already false when this method
        /// returns and further scans are ignored.
        /// </summary>
        public void CheckAnswer(string metadata)
        {
            if(string.IsNullOrEmpty(metadata))
            {
                return;
            }

            if (!IsMinigameStarted || !allowScan)
            {
                Debug.LogWarning($"MINIGAME: {IsMinigameStarted} | ALLOWSCAN: {allowScan}");
                return;
            }

            // Only AnswerIds[0] counts. Score rises right on the correct scan, and progress is
            // shown as 1/1.
            if (QuestionSets[currentQuestionNumber - 1].QuestionType == QuestionType.Simple)
            {
                if (string.Equals(metadata, QuestionSets[currentQuestionNumber - 1].AnswerIds[0]))
                {
                    alreadyScanned = false;
                    StartCoroutine(ProcessAnswer(true));

                    scannedCard = cardDB.GetCard(metadata);
                    if (scannedCard != null)
                    {
                        AnswerText.text = scannedCard.CardTitle;
                    }

                    SkipQuestionButton.gameObject.SetActive(false);
                    SkipAnimationButton.gameObject.SetActive(true);

                    score++;
                    ProgressText.text = "1/1";
                }
                else
                {
                    alreadyScanned = false;
                    StartCoroutine(ProcessAnswer(false));
                    Debug.Log("Scanned the wrong card. Need to scan card with metadata " + QuestionSets[currentQuestionNumber - 1].AnswerIds[0] + " to continue.");
                }
            }

            // Cards must come in AnswerIds order, with the expected id at index
            // currentQuestionProgress; after two correct scans only AnswerIds[2] is accepted.
            // SkipAnimation checks for completion later.
            if(QuestionSets[currentQuestionNumber - 1].QuestionType == QuestionType.Chain)
            {
                if (string.Equals(metadata, QuestionSets[currentQuestionNumber - 1].AnswerIds[currentQuestionProgress]))
                {
                    alreadyScanned = false;
                    StartCoroutine(ProcessAnswer(true));

                    scannedCard = cardDB.GetCard(metadata);
                    if (scannedCard != null)
                    {
                        AnswerText.text = scannedCard.CardTitle;
                    }

                    // Incremented after ProcessAnswer starts but before its delay ends, so
                    // DelayedAnim sees the new value. On the first card of a Chain it already
                    // reads 1 and goes to PlayAnimationUsingKey, which falls back to the state
                    // name while lastStateName is still empty.
                    currentQuestionProgress++;

                    SkipQuestionButton.gameObject.SetActive(false);
                    SkipAnimationButton.gameObject.SetActive(true);
                }
                else
                {
                    alreadyScanned = false;
                    StartCoroutine(ProcessAnswer(false));
                    Debug.Log("Scanned the wrong card. Need to scan card with metadata " + QuestionSets[currentQuestionNumber - 1].AnswerIds[currentQuestionProgress] + " to continue.");
                }

                ProgressText.text = $"{currentQuestionProgress}/{QuestionSets[currentQuestionNumber - 1].RequiredAnswerAmount}";
            }

            // Each AnswerIds entry counts once, in any order; the index from IndexOf selects the
            // matching IsAnswered flag.
            if (QuestionSets[currentQuestionNumber - 1].QuestionType == QuestionType.Category)
            {
                int index = QuestionSets[currentQuestionNumber - 1].AnswerIds.IndexOf(metadata);

                if (index > -1)
                {
                    if (!QuestionSets[currentQuestionNumber - 1].IsAnswered[index])
                    {
                        QuestionSets[currentQuestionNumber - 1].IsAnswered[index] = true;
                        alreadyScanned = false;
                        StartCoroutine(ProcessAnswer(true));

                        scannedCard = cardDB.GetCard(metadata);
                        if (scannedCard != null)
                        {
                            AnswerText.text = scannedCard.CardTitle;
                        }

                        SkipQuestionButton.gameObject.SetActive(false);
                        SkipAnimationButton.gameObject.SetActive(true);

                        currentQuestionProgress++;
                    }
                    else
                    {
                        // A repeated card shows the correct indicator, but alreadyScanned makes
                        // ProcessAnswer re-enable scanning instead of playing visuals, and
                        // progress stays the same.
                        alreadyScanned = true;
                        StartCoroutine(ProcessAnswer(true));

                        scannedCard = cardDB.GetCard(metadata);
                        if (scannedCard != null)
                        {
                            AnswerText.text = scannedCard.CardTitle + "\n(Kamu sudah scan kartu ini sebelumnya)";
                        }
                        Debug.Log("This card has already been scanned. Progression is not increased.");
                    }
                }
                else
                {
                    alreadyScanned = false;
                    StartCoroutine(ProcessAnswer(false));
                    Debug.Log("Scanned the wrong card. Scan one of these cards to continue:");
                    for (int i = 0; i < QuestionSets[currentQuestionNumber - 1].AnswerIds.Count; i++)
                    {
                        Debug.Log(string.Empty + QuestionSets[currentQuestionNumber - 1].AnswerIds[i]);
                    }
                    Debug.Log("=============================");
                }

                ProgressText.text = $"{currentQuestionProgress}/{QuestionSets[currentQuestionNumber - 1].RequiredAnswerAmount}";
            }
        }

        /// <summary>
        /// Advances to the next question and resets per-question state. Past question 5 it disables
        /// scanning and calls EndSession instead of showing a question.
        /// </summary>
        void GenerateNextQuestion()
        {
            currentQuestionProgress = 0;
            currentQuestionNumber++;
            scannedCard = null;
            // Clearing this makes the first Chain animation of the new question start from its own
            // state name.
            lastStateName = string.Empty;
            SkipQuestionButton.gameObject.SetActive(true);
            SkipAnimationButton.gameObject.SetActive(false);
            AnswerText.text = string.Empty;

            if (currentQuestionNumber > 5)
            {
                allowScan = false;
                EndSession();
            }
            else
            {
                QuestionNumberIndicator.text = "(" + currentQuestionNumber + "/5)";

                if (string.Equals(selectedTopic, "Sholat"))
                {
                    TopicText.text = "Sholat";
                }

                if (string.Equals(selectedTopic, "Bersuci"))
                {
                    TopicText.text = "Bersuci";
                }

                if (string.Equals(selectedTopic, "IbadahKhusus"))
                {
                    TopicText.text = "Ibadah dalam keadaan khusus";
                }

                if (string.Equals(selectedTopic, "DoaSurah"))
                {
                    TopicText.text = "Doa dan Surah Pendek";
                }

                QuestionText.text = QuestionSets[currentQuestionNumber - 1].QuestionText;
                ProgressText.text = $"{currentQuestionProgress}/{QuestionSets[currentQuestionNumber - 1].RequiredAnswerAmount}";
                AnswerText.text = string.Empty;

                allowScan = true;
            }

            ScanIndicator.SetActive(true);

        }

        /// <summary>
        /// Abandons the current question without scoring. It stops every coroutine of this
        /// component, hides all card objects and advances.
        /// </summary>
        public void SkipQuestion()
        {
            StopAllCoroutines();
            cardDB.ResetObjectVisibility();

            CorrectIndicator.gameObject.SetActive(false);
            WrongIndicator.gameObject.SetActive(false);
            GenerateNextQuestion();
            AnswerText.text = string.Empty;
            allowScan = currentQuestionNumber <= 5;

        }

        /// <summary>
        /// Ends the feedback or visuals phase, whether reached from the skip button or after
        /// GoToNextQuestionPhase. Simple questions advance at once, since their point was counted
        /// in CheckAnswer. Other types advance and score only when currentQuestionProgress equals
        /// RequiredAnswerAmount; for example, a Category question with a target of 3 stays open at
        /// 2/3.
        /// </summary>
        public void SkipAnimation()
        {
            // Stopping all coroutines cancels any pending DelayedAnim, DelayedSound or
            // GoToNextQuestionPhase so none of them acts on the next question.
            StopAllCoroutines();
            Singleton<AudioManager>.Instance.StopAllSFX();
            cardDB.ResetObjectVisibility();
            CorrectIndicator.gameObject.SetActive(false);
            WrongIndicator.gameObject.SetActive(false);
            if (QuestionSets[currentQuestionNumber - 1].QuestionType == QuestionType.Simple)
            {
                GenerateNextQuestion();
            }
            else
            {
                if (currentQuestionProgress == QuestionSets[currentQuestionNumber - 1].RequiredAnswerAmount)
                {
                    score++;
                    GenerateNextQuestion();
                }
            }

            AnswerText.text = string.Empty;
            allowScan = currentQuestionNumber <= 5;
            SkipQuestionButton.gameObject.SetActive(true);
            SkipAnimationButton.gameObject.SetActive(false);
            ScanIndicator.SetActive(true);

        }

        /// <summary>
        /// Tears down a round: stops coroutines, clears the templates' IsAdded flags, hides the
        /// game panels, blocks scanning and restores the normal AR button layout. score is reset at
        /// the next round start, not here.
        /// </summary>
        public void StopMinigame(bool saveFirst = false)
        {
            StopAllCoroutines();
            var handler = GetComponent<ObjectAppearanceHandler>();
            handler.SetNormalExitButton();

            ResetTemplates();

            IsMinigameStarted = false;
            StartSplash.SetActive(false);
            GamePanel.SetActive(false);
            currentQuestionNumber = 0;
            selectedTopic = string.Empty;
            QuestionNumberIndicator.text = string.Empty;
            TopicText.text = string.Empty;
            QuestionText.text = string.Empty;
            AnswerText.text = string.Empty;
            PlayModeIndicator.SetActive(false);
            ScanIndicator.SetActive(true);

            CorrectIndicator.gameObject.SetActive(false);
            WrongIndicator.gameObject.SetActive(false);

            SkipQuestionButton.gameObject.SetActive(false);
            SkipAnimationButton.gameObject.SetActive(false);

            allowScan = false;

            ExitMinigameButton.gameObject.SetActive(false);
            ExitARButton.gameObject.SetActive(true);

            MinigameModeButton.interactable = true;
            NormalModeButtonAlt.gameObject.SetActive(false);
            NormalModeButton.gameObject.SetActive(true);
            NormalModeButton.interactable = false;
            NormalModeButton.image.color = Color.white;
        }

        /// <summary>
        /// Shows the start splash with the minigame button disabled and rebinds the hard button to
        /// StopMinigame. Called after StopMinigame, IsMinigameStarted is false, so HideObjects
        /// takes its non-game branch.
        /// </summary>
        public void ShowSplash()
        {
            var handler = GetComponent<ObjectAppearanceHandler>();
            handler.HideObjects();
            ScanIndicator.SetActive(false);
            StartSplash.SetActive(true);
            PlayModeIndicator.SetActive(true);
            MinigameModeButton.interactable = false;
            NormalModeButtonAlt.gameObject.SetActive(false);
            NormalModeButton.gameObject.SetActive(true);
            NormalModeButton.interactable = true;

            Singleton<HardButtonManager>.Instance.Clear();
            Singleton<HardButtonManager>.Instance.PushAction(() =>
            {
                StopMinigame();
            });
        }

        /// <summary>
        /// Builds the result text from score and the topic's display title. The popup callback runs
        /// StopMinigame before ShowSplash, and that order makes HideObjects see the round as
        /// stopped.
        /// </summary>
        [ContextMenu("Test EndPopup")]
        void EndSession()
        {
            string bodyText = string.Empty;
            string tempTopic = string.Empty;

            if (string.Equals(selectedTopic, "Sholat"))
            {
                tempTopic = "Sholat";
            }

            if (string.Equals(selectedTopic, "Bersuci"))
            {
                tempTopic = "Bersuci";
            }

            if (string.Equals(selectedTopic, "IbadahKhusus"))
            {
                tempTopic = "Ibadah dalam keadaan khusus";
            }

            if (string.Equals(selectedTopic, "DoaSurah"))
            {
                tempTopic = "Doa dan Surah Pendek";
            }

            // A zero score uses a completion message that omits the count.
            if (score > 0)
            {
                bodyText = "<size=40>SELAMAT!</size>\n" +
                    $"<size=20>Kamu berhasil menjawab {score} soal pada kategori\n" +
                    $"\"{tempTopic}\"</size>";
            }
            else
            {
                bodyText = "<size=40>SELAMAT!</size>\n" +
                    "<size=20>Kamu telah menyelesaikan permainan dalam kategori\n" +
                    $"\"{tempTopic}\"</size>";
            }

            UIUtility.ShowSelamatMeriahPopup(GamePanel.transform.parent,
                bodyText,
                () =>
            {
                StopMinigame();
                ShowSplash();
            });


        }

        /// <summary>
        /// Shows the correct or wrong indicator for 2 seconds with scanning blocked. A new correct
        /// card then goes to PlayCardVisuals; a wrong or repeated card clears the answer text and
        /// re-enables scanning.
        /// </summary>
        IEnumerator ProcessAnswer(bool isCorrect)
        {
            allowScan = false;
            if (isCorrect)
            {
                CorrectIndicator.gameObject.SetActive(true);
            }
            else
            {
                WrongIndicator.gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(2);
            CorrectIndicator.gameObject.SetActive(false);
            WrongIndicator.gameObject.SetActive(false);
            if (isCorrect && !alreadyScanned)
            {
                // Arguments give a 1-second animation delay and immediate sound.
                PlayCardVisuals(1, 0);
            }
            else
            {
                AnswerText.text = string.Empty;
                allowScan = true;
            }


        }

        /// <summary>
        /// Shows the scanned card's object and voice, then schedules GoToNextQuestionPhase after
        /// maxDuration seconds. An AnswerDuration above 5 replaces maxDuration; otherwise it is
        /// added to it, and a loaded clip's length is added on top. With the default 10,
        /// AnswerDuration 10 plus a 3 s clip gives 13 s, and AnswerDuration 4 without a loaded clip
        /// gives 14 s.
        /// </summary>
        public void PlayCardVisuals(float animdelay = 1, float sounddelay = 0, float maxDuration = 10)
        {
            // Cancels this component's other coroutines first so earlier visual or phase timers
            // cannot overlap the new ones.
            StopAllCoroutines();
            ScanIndicator.SetActive(false);
            if (scannedCard != null)
            {
                if(scannedCard.AnswerDuration > 5)
                {
                    maxDuration = scannedCard.AnswerDuration;
                }
                else
                {
                    maxDuration += scannedCard.AnswerDuration;
                }
                

                StartCoroutine(DelayedAnim(animdelay));

                if (scannedCard.VoiceAudio.Clip != null && scannedCard.VoiceAudio.Clip.loadState == AudioDataLoadState.Loaded)
                {
                    StartCoroutine(DelayedSound(sounddelay));
                    maxDuration += scannedCard.VoiceAudio.Clip.length;
                }
            }

            Debug.Log("Visuals will be played for duration: " + maxDuration + " seconds.");

            StartCoroutine(GoToNextQuestionPhase(maxDuration));
        }

        /// <summary>
        /// Shows the card's object and non-null props at once, waits delay seconds, then plays a
        /// Chain step by trigger after the first card, or the card's own state otherwise.
        /// </summary>
        IEnumerator DelayedAnim(float delay)
        {
            if(scannedCard.RelatedObject == null)
            {
                yield break;
            }

            scannedCard.RelatedObject.SetActive(true);
            for (int i = 0; i < scannedCard.PropObjects.Count; i++)
            {
                if (scannedCard.PropObjects[i] != null)
                {
                    scannedCard.PropObjects[i].SetActive(true);
                }
            }
            yield return new WaitForSeconds(delay);
            if (QuestionSets[currentQuestionNumber - 1].QuestionType == QuestionType.Chain)
            {
                if (currentQuestionProgress > 0)
                {
                    PlayAnimationUsingKey();
                }
                else
                {
                    PlayAnimationUsingState();
                }
            }
            else
            {
                PlayAnimationUsingState();
            }
        }

        /// <summary>
        /// Restarts the card's state from normalized time 0 and records it as the starting point
        /// for a following Chain step.
        /// </summary>
        void PlayAnimationUsingState()
        {
            Animator anim = scannedCard.RelatedObject.GetComponent<Animator>();
            if(anim != null)
            {
                Debug.Log("playing animation state - " + scannedCard.AnimatorStateName);
                anim.Play(scannedCard.AnimatorStateName, -1, 0);
                lastStateName = scannedCard.AnimatorStateName;
            }
        }

        /// <summary>
        /// Replays the previous card's state from its start, then fires this card's trigger so the
        /// animator moves on from where the chain left off, and records this card's state. Falls
        /// back to PlayAnimationUsingState when no previous state is stored.
        /// </summary>
        void PlayAnimationUsingKey()
        {
            Animator anim = scannedCard.RelatedObject.GetComponent<Animator>();
            if (anim != null)
            {
                if (string.IsNullOrEmpty(lastStateName))
                {
                    PlayAnimationUsingState();
                    return;
                }

                Debug.Log("playing animation key - " + scannedCard.AnimatorKeyName + " - starting from animation state - " + lastStateName);
                anim.Play(lastStateName, -1, 0);
                anim.SetTrigger(scannedCard.AnimatorKeyName);
                lastStateName = scannedCard.AnimatorStateName;
            }
        }

        IEnumerator DelayedSound(float delay)
        {
            yield return new WaitForSeconds(delay);
            Singleton<AudioManager>.Instance.PlaySFX(scannedCard.VoiceAudio, false);
        }

        /// <summary>
        /// Ends the visuals phase automatically by calling SkipAnimation, the same path the skip
        /// button takes.
        /// </summary>
        IEnumerator GoToNextQuestionPhase(float delay)
        {
            yield return new WaitForSeconds(delay);
            AnswerText.text = string.Empty;
            SkipAnimation();
        }

        /// <summary>
        /// The first callback only closes the UIConfirm found in the scene; the second stops the
        /// minigame.
        /// </summary>
        public void OpenAskSavePopup()
        {
            UIUtility.ShowUIConfirmPopup(GamePanel.transform.parent,
                    $"Apa kamu mau menyimpan permainanmu?",
                    ()=>
                    {
                        Debug.Log("Saving");
                        var p = GameObject.FindObjectOfType<UIConfirm>();
                        p.Close();
                    },
                    ()=>
                    {
                        Debug.Log("Closing");
                        StopMinigame();
                    });
        }

        /// <summary>
        /// Bound to the hard button during a round. The first callback closes the popup and stops
        /// the minigame; the second only logs.
        /// </summary>
        public void OpenSavePopup()
        {
            UIUtility.ShowUIConfirmPopup(GamePanel.transform.parent,
                    $"Apa kamu mau mengakhiri mode bermain?",
                    ()=>
                    {
                        Debug.Log("asksave");
                        var p = GameObject.FindObjectOfType<UIConfirm>();
                        p.Close();
                        StopMinigame();
                    },
                    ()=>
                    {
                        Debug.Log("cancel");
                    });
        }

        /// <summary>
        /// Editor helper: rebuilds each template's IsAnswered with one false entry per AnswerIds
        /// entry and sets RequiredAnswerAmount to that count, so 4 answer ids give four false flags
        /// and a target of 4.
        /// </summary>
        [ContextMenu("Fix List Sizes")]
        public void FixTemplateElements()
        {
            for(int i = 0; i < QuestionTemplates.Count; i++)
            {
                QuestionTemplates[i].IsAnswered = new List<bool>();
                for(int j = 0; j < QuestionTemplates[i].AnswerIds.Count; j++)
                {
                    QuestionTemplates[i].IsAnswered.Add(false);
                }
                QuestionTemplates[i].RequiredAnswerAmount = QuestionTemplates[i].AnswerIds.Count;
            }
        }

        /// <summary>
        /// Feeds CheckAnswer an accepted id for the current question: a random entry for Category,
        /// or the entry at currentQuestionProgress for the other types. Runs on releasing Left Alt
        /// in Update or from the context menu.
        /// </summary>
        [ContextMenu("Test answer")]
        public void TestAnswer()
        {
            if (!IsMinigameStarted)
            {
                Debug.LogWarning("Can only be used in minigame mode");
                return;
            }

            // Skips once the round has moved past question 5.
            if (currentQuestionNumber <= 5)
            {
                if (QuestionSets[currentQuestionNumber - 1].QuestionType == QuestionType.Category)
                {
                    int randomIndex = UnityEngine.Random.Range(0, QuestionSets[currentQuestionNumber - 1].AnswerIds.Count);
                    Debug.Log("ANSWERING USING " + QuestionSets[currentQuestionNumber - 1].AnswerIds[randomIndex]);
                    CheckAnswer(QuestionSets[currentQuestionNumber - 1].AnswerIds[randomIndex]);
                }
                else
                {
                    Debug.Log("ANSWERING USING " + QuestionSets[currentQuestionNumber - 1].AnswerIds[currentQuestionProgress]);
                    CheckAnswer(QuestionSets[currentQuestionNumber - 1].AnswerIds[currentQuestionProgress]);
                }
            }
        }

        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.LeftAlt))
            {
                TestAnswer();
            }
        }

        /// <summary>
        /// Free-view path outside a round: shows the card matching tag, plays its state animation
        /// and voice, and puts its title in the handler's name text. Does nothing while a round is
        /// running.
        /// </summary>
        public void ShowObjectFromMinigame(string tag)
        {
            if (IsMinigameStarted)
            {
                return;
            }

            ScanIndicator.SetActive(false);
            scannedCard = cardDB.GetCard(tag);
            StartCoroutine(DelayedFreeAnimation());

            var handler = GetComponent<ObjectAppearanceHandler>();

            if(handler.NameTextObject != null)
            {
                handler.NameTextObject.text = scannedCard.CardTitle;
            }
        }

        IEnumerator DelayedFreeAnimation()
        {
            scannedCard.RelatedObject.SetActive(true);

            Animator anim = scannedCard.RelatedObject.GetComponent<Animator>();

            for (int i = 0; i < scannedCard.PropObjects.Count; i++)
            {
                scannedCard.PropObjects[i].SetActive(true);
            }

            if (anim != null)
            {
                // Play is called only after the Animator has a controller assigned.
                yield return new WaitUntil(() => { return anim.runtimeAnimatorController != null; });
                anim.Play(scannedCard.AnimatorStateName);
            }

            if (scannedCard.VoiceAudio != null)
            {
                Singleton<AudioManager>.Instance.PlaySFX(scannedCard.VoiceAudio, false);
            }

        }

        /// <summary>
        /// Undoes ShowObjectFromMinigame. It does nothing during a round or when no card is shown;
        /// otherwise it clears scannedCard, hides every card object, stops all sound effects and
        /// blanks the name text.
        /// </summary>
        public void HideMinigameObjects()
        {
            if (scannedCard == null || IsMinigameStarted)
            {
                return;
            }

            scannedCard = null;
            cardDB.ResetObjectVisibility();

            var handler = GetComponent<ObjectAppearanceHandler>();

            Singleton<AudioManager>.Instance.StopAllSFX();

            if (handler.NameTextObject != null)
            {
                handler.NameTextObject.text = string.Empty;
            }
        }
    }
}
