/*
 * Runs the food-choosing round. OnStart loads the level configuration (from GameData, else the
 * serialized default), starts the character, parses an optional character-to-food association
 * text, and sizes the timer and scoring. OnCountDownCompleted builds the slot lists and hidden
 * food templates, generates the first goal set and the option buttons, and starts the timing
 * coroutine. Callers feed drops through CheckFoodIngredientValidity and Success. Update watches
 * _successCount against _maxGoalCount and either regenerates the next set through delayed
 * coroutines or ends the game with Win. _maxGoalCount is rewritten by every goal generation to the
 * number of goals actually shown.
 */
using System.Collections;
using System.Collections.Generic;
using com.kleberswf.lib.core;
using GARRETRA.MiniGame.PilihMakan;
using GARRETRA.MiniGame.Masak;
using GARRETRA.Utility;
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.PilihMakan {
public class PilihMakanGameManager : BaseGameManager {
    private static PilihMakanGameManager _instance;
    public static PilihMakanGameManager Instance { get { return _instance; } }

    [Header ("Pilih Makan Game Manager")]
    [SerializeField]
    private LevelConfigurations _defaultConfiguration;
    [SerializeField]
    private int _duration;
    [SerializeField]
    private Image _backgroundImage;
    [SerializeField]
    private GameObject _plateObject;
    [SerializeField]
    private HorizontalLayoutGroup[] _optionPanel;
    [SerializeField]
    private HorizontalOrVerticalLayoutGroup _goalPanel;
    [SerializeField]
    private FoodIngredient _foodPrefab;
    [SerializeField]
    private FoodIngredientOption _optionPrefab;
    [SerializeField]
    private FoodIngredientGoal _goalPrefab;
    [SerializeField]
    private Text _timerText;
    [SerializeField]
    private UIStarTracker StarTracker;
    [SerializeField]
    private AudioDetail _onSuccessSFX;
    [SerializeField]
    private AudioDetail _onFalseSFX;
    [SerializeField]
    private AudioDetail _timeUpSFX;
    [SerializeField]
    private ParticleSystem _setCompletedParticleFX;
    [SerializeField]
    private Image _gambarMeja;
    [SerializeField]
    private Image _backgroundOptionPanel;

    private List<FoodIngredient> _foodList;

    private List<FoodIngredient> _currentFoodOptions;
    private List<FoodIngredient> _currentFoodGoal;
    private List<FoodIngredientGoal> _currentShownGoal;
    private List<FoodIngredientOption> _currentShownOption;

    private Timer _timer;

    private MasakScoringSystem _scoringSystem;

    private int _successCount = 0;
    private int _currentStage = 0;

    private int _currentGoalCount;
    private int _currentTime;

    private int _maxOptionCount;
    private int _maxGoalCount;
    private int _stageCount;

    LevelConfigurations LevelConfiguration;

    public GameObject Plate
    {
        get { return _plateObject; }
    }

    public int CountSuccess
    {
        get {
            return _successCount;
        }
        set {
            _successCount = value;
        }
    }

    public int MaxTime {
        get { return _duration; }
    }

    private Dictionary<int, List<int>> _characterFoodAssoc;
    private int _parentGoalIngredientCount;
    private List<int> _goalCountList;

    /// <summary>
    /// The character's LevelConfig must be set before StartRun and before the association parsing,
    /// because CountCharacter and GetSpriteName read the sprite array that setter caches.
    /// </summary>
    protected override void OnStart(){
        enabled = true;

        LevelConfiguration = (LevelConfigurations)Singleton<GameData>.Instance.LevelConfiguration;
        _timer = GetComponent<Timer>();
        _scoringSystem = GetComponent<MasakScoringSystem>();

        if(LevelConfiguration == null)
            LevelConfiguration = _defaultConfiguration;

        FoodIngredient.LevelConfig = LevelConfiguration;

        _maxOptionCount = LevelConfiguration.CountOption;
        _maxGoalCount = LevelConfiguration.CountGoal;
        _stageCount = LevelConfiguration.CountSet;
        _backgroundImage.sprite = LevelConfiguration.BackgroundImage;
        // _duration is recalculated later in InitScoringSystem, so _currentTime keeps the
        // serialized value until DoTiming's first tick overwrites it.
        _currentTime = _duration;

        string config = LevelConfiguration.GetFoodConfigText();
        FoodItem.ReplacePlate();

        // Cerita - Init PilihMakanCharacter
        PilihMakanCharacter.LevelConfig = LevelConfiguration;
        PilihMakanCharacter.StartRun();

        // Gambar piring
        _parentGoalIngredientCount = _maxGoalCount;
        Image _plateImage = _plateObject.GetComponent<Image>();
        
        if(_plateImage != null && LevelConfiguration.GambarPiring != null)
            _plateImage.sprite = LevelConfiguration.GambarPiring;


        // Gambar Meja
        if(!LevelConfiguration.IsDisplayMeja)
        {
            _gambarMeja.gameObject.SetActive(false);
        }

        // Gambar Area Makanan
        if(!LevelConfiguration.IsDisplayBackgroundOptionPanel)
        {
            // The option panel background is faded to near-zero alpha rather than deactivated, so
            // its object stays active.
            _backgroundOptionPanel.color = new Color(1, 1, 1, 0.01f);
        }
        
        bool isAssociative = LevelConfiguration.IsAssociative;
        if(isAssociative)
        {
            if(_characterFoodAssoc == null)
                _characterFoodAssoc = new Dictionary<int, List<int>>();

            // A line must look like "cat - fish, milk": a word, a dash, then comma-separated
            // words.
            string linePattern = @"(\w+) *- *(\w+,? *)+";
            MatchCollection lineMatches = Regex.Matches(config, linePattern);
            foreach(Match lineMatch in lineMatches) {
                // parse line
                string pattern = @"(\w+,* *)+"; 
                // For "cat - fish, milk" this pattern yields two matches, "cat " and "fish, milk",
                // because the dash breaks the run. Any other count skips the line.
                MatchCollection matches = Regex.Matches(lineMatch.Value, pattern);

                if(matches.Count > 2) {
                    continue;
                } else if(matches.Count < 2) {
                    continue;
                }
                List<int> _foodIndex = new List<int>();

                // Get Food Index
                string subPattern = @"\w+";
                // Splits the food part into words, e.g. "fish" and "milk". Each word becomes
                // "Obj_fish" and is compared case-insensitively with the level's food image names,
                // and its position becomes the food index.
                MatchCollection subMatches = Regex.Matches(matches[1].Value, subPattern);

                bool isFoundFood = false;
                foreach(Match subMatch in subMatches) {
                    int i = 0;
                    int count = LevelConfiguration.FoodCount();
                    string foodName = "Obj_" + Regex.Replace(subMatch.Value, @"\s*", string.Empty);
                    isFoundFood = false;
                    while(i < count && !isFoundFood)
                    {
                        if(LevelConfiguration.GetFoodImage(i) != null && LevelConfiguration.GetFoodImage(i).name.ToLower() == foodName.ToLower()){
                            isFoundFood = true;
                        }else {
                            i++;
                        }
                    }

                    // Unknown food words are dropped, and isFoundFood keeps only the result of the
                    // last word checked.
                    if(isFoundFood)
                        _foodIndex.Add(i);
                }

                // Get Animal Index
                int j = 0;
                int countAnimal = PilihMakanCharacter.Instance.CountCharacter();
                // The character part keeps its trailing space, so whitespace is removed before
                // prefixing, e.g. "cat " becomes "Hewan_cat". This is matched case-insensitively
                // against the character sprite names.
                string animalName = "Hewan_" + Regex.Replace(matches[0].Value, @"\s+", string.Empty);
                bool isFoundAnimal = false;
                while(j < countAnimal && !isFoundAnimal)
                {
                    if(PilihMakanCharacter.Instance.GetSpriteName(j).ToLower() == animalName.ToLower()) {
                        isFoundAnimal = true;
                    }else {
                        j++;
                    }
                }
                if(isFoundAnimal)
                {
                    // The entry is stored only if both the character and the last food word were
                    // found. A second line for the same character makes Dictionary.Add throw.
                    if(isFoundFood)
                        _characterFoodAssoc.Add(j, _foodIndex);
                }
            }  
        }

        if(LevelConfiguration.IsAssociative)
        {
            _goalCountList = new List<int>();
            // One entry per character index; a character without an entry in the association map
            // counts the configured goal count.
            for(int i = 0; i < PilihMakanCharacter.Instance.CountCharacter(); i++)
            {
                _goalCountList.Add(_characterFoodAssoc.ContainsKey(i) ? _characterFoodAssoc[i].Count : _maxGoalCount);
            }
        }

        InitScoringSystem();
    }

    /// <summary>
    /// Options are raised to at least the goal count. InitList must run before GenerateSet, because
    /// goal generation assigns into the pre-sized slot lists by index.
    /// </summary>
    protected override void OnCountDownCompleted(){
        _currentFoodGoal = new List<FoodIngredient>();
        _currentShownGoal = new List<FoodIngredientGoal>();
        
        _currentFoodOptions = new List<FoodIngredient>();
        _currentShownOption = new List<FoodIngredientOption>();
        
        _foodList = new List<FoodIngredient>();

        if(_maxOptionCount < _maxGoalCount)
            _maxOptionCount = _maxGoalCount;


        InitList();

        if(_instance == null){ 
            _instance = this;
        }

        GenerateSet();
        GenerateOptionsSet();

        StartCoroutine(DoTiming());
    }

    /// <summary>
    /// Rebuilds the goal row from the saved configured count. For an associative character with a
    /// map entry, goals are drawn at random without replacement from that character's foods. When
    /// the foods run out, later iterations get -1 and are skipped. Because those skipped iterations
    /// are always the last ones, filled slots are 0..k-1, and _maxGoalCount ends as k.
    /// </summary>
    protected void GenerateGoalSet(List<int> availableCards){
        _maxGoalCount = _parentGoalIngredientCount;
        List<int> _tempDeleteCards;
        _tempDeleteCards = new List<int>();

        List<int> _assocChoices = null;
        int _candidateIndex = 0;
        int _actualGoalCount = 0;

        int _characterIndex = PilihMakanCharacter.Instance.CurrentIndex;

        if(LevelConfiguration.IsAssociative && _characterFoodAssoc.ContainsKey(_characterIndex))
        {
            _assocChoices = new List<int>();
            foreach(int index in _characterFoodAssoc[_characterIndex])
            {
                _assocChoices.Add(index);
            }
        }
        

        for(int i = 0; i < _maxGoalCount; i++) {
            int chosenCard;
            if(LevelConfiguration.IsAssociative)
            {
                if(_characterFoodAssoc.ContainsKey(_characterIndex))
                {
                    if(_assocChoices.Count > 0)
                    {
                        chosenCard = UnityEngine.Random.Range(0, _assocChoices.Count);
                        _candidateIndex = _assocChoices[chosenCard];
                        _assocChoices.RemoveAt(chosenCard);
                    }else {
                        chosenCard = -1;
                    }
                    
                }else {
                    chosenCard = UnityEngine.Random.Range(0, availableCards.Count);
                }
            } else {
                // The positions drawn here are list positions in availableCards. i=0 uses
                // Range(0,0), which returns 0. i=1 draws from 1..5 and i=2 from 7..8. From i=3 on
                // the lower bound is 9-i, e.g. 6 at i=3, up to the list end. Picks are only
                // removed from availableCards once i reaches 2, so the first three positions index
                // the full list.
                if(i < 1) {
                    chosenCard = UnityEngine.Random.Range(0, 0);
                } else if(i < 2) {
                    chosenCard = UnityEngine.Random.Range(1, 6);
                } else if(i < 3) {
                    chosenCard = UnityEngine.Random.Range(7, 9);
                } else {
                    chosenCard = UnityEngine.Random.Range(10 - (i + 1), availableCards.Count);
                }
                _candidateIndex = availableCards[chosenCard];   
            }

            if(chosenCard >= 0) {
                int randomAmount = 1;
                
                FoodIngredientGoal foodIngredientClone = Instantiate(_goalPrefab);
                foodIngredientClone.transform.SetParent(_goalPanel.transform, false);

                // Each goal holds its own copy of the hidden type template with quantity 1, so one
                // matching drop completes it.
                FoodItem _foodAccess = (FoodItem)Instantiate(_foodList[_candidateIndex]);
                _foodAccess.Quantity = randomAmount;
                foodIngredientClone.Food = _foodAccess;

                _currentShownGoal[i] = foodIngredientClone;
                _currentFoodGoal[i] = foodIngredientClone.Food;
                foodIngredientClone.Food.PlayEntranceAnim();

                _actualGoalCount++;
                if(!LevelConfiguration.IsAssociative)
                {
                    _tempDeleteCards.Add(_candidateIndex);

                    if(i >= 2) 
                    {
                        foreach(int card in _tempDeleteCards)
                        {
                            availableCards.Remove(card);
                        }
                        _tempDeleteCards.Clear();
                    }            
                }
                
            } 
        }
        _maxGoalCount = _actualGoalCount;
    }

    


    /// <summary>
    /// Win disables the component, which stops Update from firing it again. After a completed set,
    /// _successCount is reset at once so the regeneration is triggered only once. _currentStage
    /// itself advances later inside DelayedRegenerateSet.
    /// </summary>
    protected override void Update () {
        base.Update();
        if(_currentTime == 0)
        {
            Win();
        }
        if(_successCount == _maxGoalCount)
        {
            if(_currentStage < _stageCount - 1)
            {
                RegenerateSet();
                _successCount = 0;
            }else
            {
                Win();
            }
        }
    }    

    public void OnCorrectAnswer()
    {
        
    }

    /// <summary>
    /// The divisor is the total number of goals over all stages. Associative levels sum the goal
    /// counts of the first _stageCount characters in the shuffled sequence; other levels multiply.
    /// Example: 3 goals over 4 stages gives 12, a duration of 12*3+10 = 46 s, and a per-goal score
    /// of (10000 - 46*35)/12 = 8390/12 ≈ 699.2.
    /// </summary>
    protected void InitScoringSystem()
    {
        int divisor;

        if(LevelConfiguration.IsAssociative)
        {
            int[] _seq = PilihMakanCharacter.Instance.GetCharacterSequence(_stageCount);
            divisor = 0;
            for(int i = 0; i < _seq.Length; i++)
            {
                int characterIndex = _seq[i];
                divisor += _goalCountList[characterIndex];
            }
        }else {
            divisor = _maxGoalCount * _stageCount;
        }
        
        _duration = (divisor) * 3 + 10;

        _timer.SetDuration(_duration);
        _timerText.text = _duration + string.Empty;
        Debug.Log("Divisor: " + divisor);

        float MaxScore = 10000;
        _scoringSystem.MaxScore = MaxScore;
        _scoringSystem.FoodItemSuccessScore = (MaxScore - _duration * 35) / (divisor);
        _scoringSystem.BonusTimeScore = 50;
        StarTracker.InitView(_scoringSystem);
    }

    protected void RegenerateSet()
    {
        StartCoroutine(DoDelayRegenerate());
    }

    /// <summary>
    /// The timer is paused for the transition. After 0.8 s, plate clearing, goal regeneration and
    /// the character switch run concurrently, and the timer resumes 2.5 s later.
    /// </summary>
    protected IEnumerator DoDelayRegenerate()
    {
        _timer.StopTimer();
        Instantiate(_setCompletedParticleFX);
        _setCompletedParticleFX.Play();
        yield return new WaitForSeconds(0.8f);

        StartCoroutine(FoodItem.ClearPlate());

        StartCoroutine(DelayedRegenerateSet());
        StartCoroutine(PilihMakanCharacter.Instance.SwitchNextCharacter());
        
        yield return new WaitForSeconds(2.5f);
        _timer.ResumeTimer();
    }

    protected void Win() {
        enabled = false;
        _timer.StopTimer();
        Singleton<AudioManager>.Instance.StopSFX(_timeUpSFX);
        int score = _scoringSystem.GetResultScore();
        StarTracker.UpdateSlider((float)score / _scoringSystem.MaxScore);
        ShowResultPanel(score, _scoringSystem.GetStar());
    }    

    /// <summary>
    /// The goal and option lists are padded with nulls so later code can assign by index. One
    /// hidden FoodIngredient per ingredient type is made as a template, and its list index equals
    /// its Type.
    /// </summary>
    protected void InitList()
    {
        for(int i = 0; i < _maxGoalCount; i++) {
            _currentFoodGoal.Add(null);
            _currentShownGoal.Add(null);
        }
        
        for(int i = 0; i < _maxOptionCount; i++) {
            _currentFoodOptions.Add(null);
            _currentShownOption.Add(null);
        }

        for(int i = 0; i < FoodIngredient.IngredientTypeCount; i++) {
            FoodIngredient _foodIngredientClone = Instantiate(_foodPrefab);
            _foodIngredientClone.transform.SetParent(UICanvas.transform, false);
            _foodIngredientClone.Type = i;
            _foodIngredientClone.DisableGraphicComponent();
            _foodList.Add(_foodIngredientClone);
        }
    }

    /// <summary>
    /// Every set starts from the full list of template indices, so earlier sets do not narrow the
    /// choices.
    /// </summary>
    protected void GenerateSet()
    {
        List<int> availableCards = new List<int>();
        for(int i = 0, l = _foodList.Count; i < l; i++) {
            availableCards.Add(i);
        }
        
        GenerateGoalSet(availableCards);
    }

    /// <summary>
    /// Option buttons fill panels three at a time, and the last panel takes the rest. With 8
    /// options and 2 panels, panel 0 gets 3 and panel 1 gets 5. Option i always carries ingredient
    /// type i.
    /// </summary>
    protected void GenerateOptionsSet()
    {
        int _totalPanel = _optionPanel.Length;
        int _isiPerLayout = 3;
        int _counter = 0;
        int _panelIndex = 0;

        for(int i = 0; i < _maxOptionCount; i++) {
            FoodIngredientOption foodIngredientClone = Instantiate(_optionPrefab);
            foodIngredientClone.transform.SetParent(_optionPanel[_panelIndex].transform, false);
            
            _counter ++;
            if(_counter >= _isiPerLayout && _panelIndex < _totalPanel - 1)
            {
                _counter = 0;
                _panelIndex ++;
            }

            FoodIngredient ingredientClone = Instantiate(_foodPrefab);
            ingredientClone.Type = i;

            _currentFoodOptions[i] = ingredientClone;
            foodIngredientClone.FoodIngredientItem = ingredientClone;

            _currentShownOption[i] = foodIngredientClone;
        }
    }

    /// <summary>
    /// Goals vanish 0.2 s apart, then there is a 1.2 s pause before they are destroyed. This uses
    /// the previous set's _maxGoalCount, which is still in place until GenerateSet runs at the end.
    /// Options are made interactable again for the new set.
    /// </summary>
    protected IEnumerator DelayedRegenerateSet()
    {
        for(int i = 0; i < _maxGoalCount; i++)
        {
            _currentFoodGoal[i].PlayVanishingAnim();
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(1.2f);

        for(int i = 0; i < _maxGoalCount; i++) {
            if(_currentFoodGoal[i] != null)
                Destroy(_currentFoodGoal[i].gameObject);
            if(_currentShownGoal[i] != null)
                Destroy(_currentShownGoal[i].gameObject);

            _currentFoodGoal[i] = null;
            _currentShownGoal[i] = null;
        }

        for(int i = 0; i < _maxOptionCount; i++) {
            _currentShownOption[i].FoodIngredientItem.SetInteractable(true);
        }

        _currentStage++;
        GenerateSet();
    }

    /// <summary>
    /// Clones from[fromIndex] into to[toIndex] under parent, and returns the clone.
    /// </summary>
    protected FoodIngredient InstantiateFood(List<FoodIngredient> from, int fromIndex, 
            List<FoodIngredient> to, int toIndex, Transform parent)
    {
        FoodIngredient _foodIngredient = from[fromIndex];
        FoodIngredient _foodCloned = Instantiate(_foodIngredient);
        to[toIndex] = _foodCloned;
        to[toIndex].transform.SetParent(parent, false);

        return to[toIndex];
    }
   
    /// <summary>
    /// Returns a random permutation of 0..length-1 by drawing the remaining candidates without
    /// replacement, e.g. length 3 might give [2,0,1].
    /// </summary>
    protected int[] AcakPosisi(int length)
    {
        int[] _result = new int[length];
        List<int> _candidate = new List<int>();
        for(int i = 0; i < _result.Length; i++)
        {
            _candidate.Add(i);
        }

        for(int i = 0; i < _result.Length; i++)
        {
            int _chosenIndex = UnityEngine.Random.Range(0, _candidate.Count);
            _result[i] = _candidate[_chosenIndex];
            _candidate.RemoveAt(_chosenIndex);
        }

        return _result;
    }

    /// <summary>
    /// The timer is polled every 0.98 s, and the floored remaining time drives the label. The
    /// warning sound is requested on every tick once 10 s or less remain while the timer is active.
    /// The loop ends when the time reaches 0, which Update then turns into Win.
    /// </summary>
    protected IEnumerator DoTiming() {
        _timer.StartCountDown(_duration);

        while(_currentTime > 0)
        {
            yield return new WaitForSeconds(0.98f);
            _currentTime = Mathf.FloorToInt(_timer.GetCurrentTimer());
            _timerText.text = _currentTime.ToString();

            if(_currentTime <= 10 && _timer.IsActive) {
                Singleton<AudioManager>.Instance.PlaySFX(_timeUpSFX, false);
            }
        }
    }

    /// <summary>
    /// Finds the first goal with the same Type and decrements its quantity. It returns true only
    /// when that goal reaches zero, and false for a partial count or no matching goal. Goals have
    /// quantity 1, so one matching drop completes a goal.
    /// </summary>
    public bool CheckFoodIngredientValidity(FoodIngredient value) 
    {
        bool _response = false;
        bool _foundGoal = false;
        int i = 0;
        while(i < _maxGoalCount && !_foundGoal)
        {
            if(_currentFoodGoal[i].Type == value.Type)
            {
                _foundGoal = true;
                _currentFoodGoal[i].Quantity -= 1;
                _currentShownGoal[i].SetQuantityText();
                
                if(_currentFoodGoal[i].Quantity <= 0)
                {
                    _currentShownGoal[i].Food.SetTickVisibility(true);
                    _currentShownGoal[i].SetQuantityText(string.Empty);
                    _response = true;
                }
            } else {
                i++;
            }
        }
        return _response;
    }

    /// <summary>
    /// Each completed goal adds the fixed per-goal score computed in InitScoringSystem, and counts
    /// toward the set completion that Update checks.
    /// </summary>
    public void Success()
    {
        Singleton<AudioManager>.Instance.PlaySFX(_onSuccessSFX, false);
        _successCount ++;
        _scoringSystem.AddScore(_scoringSystem.FoodItemSuccessScore);
        StarTracker.UpdateSlider(_scoringSystem.Score / _scoringSystem.MaxScore);
    }
}
}
