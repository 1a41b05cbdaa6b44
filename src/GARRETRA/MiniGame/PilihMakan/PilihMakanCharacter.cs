/*
 * Shows one character image at a time, drawn from the level's character sprites in the order
 * produced by ItemGenerator.UniqueShuffle, and refills that order whenever it runs out. The
 * LevelConfig setter must run after Start has registered the instance and before StartRun, because
 * both go through the static instance and the cached sprite array. StartRun shows the first drawn
 * card. SwitchNextCharacter plays the exit animation, waits, draws the next card and plays the
 * entrance. GetCharacterSequence exposes the front of the most recent shuffle, so callers can look
 * ahead at upcoming characters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GARRETRA.Utility;
using UnityEngine.UI;
using GARRETRA.MiniGame.PilihMakan;
using GARRETRA.MiniGame.Masak;
using GARRETRA.MiniGame;


namespace GARRETRA.MiniGame.PilihMakan {
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Image))]
public class PilihMakanCharacter : MonoBehaviour {
    [SerializeField]
    private string _characterAppearAnimName;

    private static PilihMakanCharacter _instance;
    public static PilihMakanCharacter Instance { get { return _instance; } }

    private List<int> _availableCards;
    private Sprite _currentSprite;
    private int _currentIndex;

    private LevelConfigurations _levelConfig;

    
    /// <summary>
    /// Both accessors go through _instance, so using them before Start has run throws. Setting the
    /// value also caches the level's CharacterImage array, which CountCharacter, GetSpriteName and
    /// card drawing read.
    /// </summary>
    public static LevelConfigurations LevelConfig { 
        get { return _instance._levelConfig; } 
        set { 
            _instance._levelConfig = value;
            _instance._characterImageCollection = _instance._levelConfig.CharacterImage;
        } 
    }

    private Sprite[] _characterImageCollection;
    private int[] _characterSequence;

    public int CountCharacter() {
        return _characterImageCollection.Length;
    }

    public int CurrentIndex {
        get { return _currentIndex; }
    }
    
    public string GetCurrentSpriteName()
    {
        if(_currentSprite != null)
            return _currentSprite.name;
        return string.Empty;
    }

    public string GetSpriteName(int index) {
        if(_characterImageCollection[index] != null)
            return _characterImageCollection[index].name;
        return string.Empty;
    }
    /// <summary>
    /// Only the first instance registers itself, and later instances do not replace it.
    /// </summary>
    void Start () {
        if(_instance == null){
            _instance = this;
        }
    }

    public static void StartRun()
    {
        _instance.StartAct();
    }

    /// <summary>
    /// Starts a fresh stock and takes its front card, so the first character is the first index of
    /// the shuffled order. With an empty image collection, reading _availableCards[0] throws.
    /// </summary>
    void StartAct()
    {
        _availableCards = new List<int>();
        RestockCards();

        int chosenCardIndex = 0;
        _currentIndex = _availableCards[chosenCardIndex];
        _currentSprite = _characterImageCollection[_availableCards[chosenCardIndex]];
        _availableCards.RemoveAt(chosenCardIndex);

        GetComponent<Image>().sprite = _currentSprite;
    }

    /// <summary>
    /// Builds the identity order and shuffles it, e.g. 3 sprites give [0,1,2] before the shuffle.
    /// The result is appended to _availableCards, and _characterSequence keeps it for
    /// GetCharacterSequence.
    /// </summary>
    void RestockCards()
    {
        _characterSequence = new int[_characterImageCollection.Length];
        for(int i = 0; i < _characterImageCollection.Length; i++)
        {
            _characterSequence[i] = i;
        }
        _characterSequence = ItemGenerator.UniqueShuffle<int>(_characterSequence);
        for(int i = 0; i < _characterSequence.Length; i++)
        {
            _availableCards.Add(_characterSequence[i]);
        }
    }

    void CharacterEnter() {
        GetComponent<Image>().sprite = _currentSprite;
        Animator _anim = GetComponent<Animator>();
        _anim.enabled = true;
        _anim.SetFloat("SpeedMultiplier", 1);
        // The entrance is the animator state named in the inspector, played at speed multiplier 1.
        _anim.Play(_characterAppearAnimName);
	}

    void CharacterExit() 
    {
        Animator _anim = GetComponent<Animator>();
        _anim.enabled = true;
        // The exit plays a state with the same name plus the suffix " Reversed", so the animator
        // needs both states.
        _anim.Play(_characterAppearAnimName + " Reversed");
    }

    /// <summary>
    /// The 1 second wait lets the exit animation play before the sprite changes. The stock is
    /// refilled only when empty, so every shuffled index is shown once before a new shuffle starts.
    /// </summary>
    public IEnumerator SwitchNextCharacter()
    {
        CharacterExit();
        yield return new WaitForSeconds(1);
        if(_availableCards.Count == 0)
        {
            RestockCards();
        }
        int chosenCard = 0;
        _currentIndex = _availableCards[chosenCard];
        _currentSprite = _characterImageCollection[_availableCards[chosenCard]];
        _availableCards.RemoveAt(chosenCard);
        CharacterEnter();
	}

    public IEnumerator SwitchNextCharacter(List<int> fromThisList)
    {
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// Clamps the count to the sequence length, e.g. a request for 5 with 3 characters returns the
    /// first 3 indices.
    /// </summary>
    public int[] GetCharacterSequence(int count)
    {
        int newCount = count <= _characterSequence.Length ? count : _characterSequence.Length;
        int[] _result = new int[newCount];

        for (int i = 0; i < newCount; i++) {
            _result[i] = _characterSequence[i];
        }
        return _result;
    }
}
}
