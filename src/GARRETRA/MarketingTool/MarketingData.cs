/*
 * Plain serializable records for the catalogue, each keeping its values in private serialized
 * fields behind get-only properties, with no setters or logic. Records link in two ways: a season
 * names its arcs by id, while an arc embeds its episodes and evaluations and a comic embeds its
 * quiz questions. An episode then names its mini games, comic, trivium, encyclopedia entries,
 * good-deed card and characters by id, which MarketingContentData resolves. Array properties
 * return the stored arrays themselves, not copies, so callers share them.
 */
using GARRETRA.Data;
using UnityEngine;

namespace GARRETRA.MarketingTool
{
    // The entries of MarketingContentData. The game reads them only; the values come from the asset.

    [System.Serializable]
    public class MarketingSeasonData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _name;
        /// <summary>
        /// Only id strings, so each arc itself lives in MarketingContentData.Arcs and a season
        /// merely names it; one arc can be listed by several seasons this way.
        /// </summary>
        [SerializeField] private string[] _arcs;

        public string Id { get { return _id; } }
        public string Name { get { return _name; } }
        /// <summary>
        /// The ids of the season's arcs, in their order.
        /// </summary>
        public string[] Arcs { get { return _arcs; } }
    }

    [System.Serializable]
    public class MarketingArcData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _name;
        [SerializeField] private string _kode;
        /// <summary>
        /// Episodes and evaluations are held inline rather than by id; MarketingContentData has no
        /// lookup for them, so they are reached only through their arc's arrays.
        /// </summary>
        [SerializeField] private MarketingEpisodeData[] _episodes;
        [SerializeField] private MarketingEvaluationData[] _evaluations;

        public string Id { get { return _id; } }
        public string Name { get { return _name; } }
        public string Kode { get { return _kode; } }
        public MarketingEpisodeData[] Episodes { get { return _episodes; } }
        public MarketingEvaluationData[] Evaluations { get { return _evaluations; } }
    }

    [System.Serializable]
    public class MarketingEpisodeData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _name;
        [SerializeField] private TrophyType _additionalTrophyType;
        [SerializeField] private string[] _scenes;
        /// <summary>
        /// Each of these ids is resolved by the matching Get...Data method of MarketingContentData,
        /// which returns the first entry whose Id equals it: a duplicate id in the catalogue hides
        /// every later entry, and an id with no entry gives null, so a reader must check the
        /// result.
        /// </summary>
        [SerializeField] private string[] _miniGameIds;
        [SerializeField] private string _comicId;
        [SerializeField] private string _triviumId;
        [SerializeField] private string[] _islamicEncyclopediaIds;
        [SerializeField] private string _kartuKebaikanId;
        [SerializeField] private string[] _characterIds;

        public string Id { get { return _id; } }
        public string Name { get { return _name; } }
        public TrophyType AdditionalTrophyType { get { return _additionalTrophyType; } }
        public string[] Scenes { get { return _scenes; } }
        public string[] MiniGameIds { get { return _miniGameIds; } }
        public string ComicId { get { return _comicId; } }
        public string TriviumId { get { return _triviumId; } }
        public string[] IslamicEncyclopediaIds { get { return _islamicEncyclopediaIds; } }
        public string KartuKebaikanId { get { return _kartuKebaikanId; } }
        /// <summary>
        /// The characters found in the episode.
        /// </summary>
        public string[] CharacterIds { get { return _characterIds; } }
    }

    /// <summary>
    /// Holds the same question, answers and answer number as MarketingQuizData but without an icon,
    /// and belongs to an arc, where quiz entries belong to a comic.
    /// </summary>
    [System.Serializable]
    public class MarketingEvaluationData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _question;
        [SerializeField] private string[] _answers;
        [SerializeField] private int _answer;

        public string Id { get { return _id; } }
        public string Question { get { return _question; } }
        public string[] Answers { get { return _answers; } }
        public int Answer { get { return _answer; } }
    }

    [System.Serializable]
    public class MarketingQuizData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _question;
        [SerializeField] private string[] _answers;
        [SerializeField] private int _answer;
        [SerializeField] private Sprite _icon;

        public string Id { get { return _id; } }
        public string Question { get { return _question; } }
        /// <summary>
        /// Empty or null for a true/false question.
        /// </summary>
        public string[] Answers { get { return _answers; } }
        public int Answer { get { return _answer; } }
        public Sprite Icon { get { return _icon; } }
    }

    [System.Serializable]
    public class MarketingComicData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _name;
        [SerializeField] private Sprite _icon;
        /// <summary>
        /// Quiz questions are embedded whole, so a comic carries its quiz with it and no catalogue
        /// lookup reaches a single question.
        /// </summary>
        [SerializeField] private MarketingQuizData[] _quizQuestions;

        public string Id { get { return _id; } }
        public string Name { get { return _name; } }
        public Sprite Icon { get { return _icon; } }
        public MarketingQuizData[] QuizQuestions { get { return _quizQuestions; } }
    }

    [System.Serializable]
    public class MarketingMiniGameData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _name;
        /// <summary>
        /// A plain scene name string; renaming the scene asset does not update it, so the two must
        /// be kept in step by hand.
        /// </summary>
        [SerializeField] private string _sceneName;
        [SerializeField] private string[] _categories;
        [SerializeField] private Sprite _icon;

        public string Id { get { return _id; } }
        public string Name { get { return _name; } }
        public string SceneName { get { return _sceneName; } }
        public string[] Categories { get { return _categories; } }
        public Sprite Icon { get { return _icon; } }
    }

    [System.Serializable]
    public class MarketingCharacterData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _name;
        /// <summary>
        /// The explanation is a TextAsset, so its text sits in a separate file asset and only the
        /// reference is stored here.
        /// </summary>
        [SerializeField] private TextAsset _explanation;
        [SerializeField] private GameObject _icon;
        /// <summary>
        /// A second picture object beside _icon; this entry keeps the two independent and says
        /// nothing of which one a view shows.
        /// </summary>
        [SerializeField] private GameObject _icon2;

        public string Id { get { return _id; } }
        public string Name { get { return _name; } }
        public TextAsset Explanation { get { return _explanation; } }
        /// <summary>
        /// The character's pictures are objects (animated), not sprites.
        /// </summary>
        public GameObject Icon { get { return _icon; } }
        public GameObject Icon2 { get { return _icon2; } }
    }

    /// <summary>
    /// Shares its four fields with MarketingTriviumData; the two differ only by type, which keeps
    /// card and trivium ids in separate arrays and lookups.
    /// </summary>
    [System.Serializable]
    public class MarketingKartuKebaikanData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _name;
        [SerializeField] private TextAsset _explanation;
        [SerializeField] private Sprite _icon;

        public string Id { get { return _id; } }
        public string Name { get { return _name; } }
        public TextAsset Explanation { get { return _explanation; } }
        public Sprite Icon { get { return _icon; } }
    }

    [System.Serializable]
    public class MarketingTriviumData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _name;
        [SerializeField] private TextAsset _explanation;
        [SerializeField] private Sprite _icon;

        public string Id { get { return _id; } }
        public string Name { get { return _name; } }
        public TextAsset Explanation { get { return _explanation; } }
        public Sprite Icon { get { return _icon; } }
    }

    [System.Serializable]
    public class MarketingIslamicEncyclopediaData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _name;
        /// <summary>
        /// The kind of explanation is an enum nested in IslamicEncyclopediaData; unlike the other
        /// explained entries, this one has no icon.
        /// </summary>
        [SerializeField] private IslamicEncyclopediaData.ExplanationType _type;
        [SerializeField] private TextAsset _explanation;

        public string Id { get { return _id; } }
        public string Name { get { return _name; } }
        public IslamicEncyclopediaData.ExplanationType Type { get { return _type; } }
        public TextAsset Explanation { get { return _explanation; } }
    }
}
