using GARRETRA.Data;
using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// The offline content kept in the project (the asset at Constants.AssetBundleDummyPath), in the
    /// shape the asset bundles would give: seasons, arcs and the content their episodes name, found
    /// by id.
    /// </summary>
    public class AssetBundleDummy : ScriptableObject
    {
        [SerializeField] private SeasonData[] _seasons = new SeasonData[0];
        [SerializeField] private ArcData[] _arcs = new ArcData[0];
        [SerializeField] private MiniGameData[] _miniGames = new MiniGameData[0];
        [SerializeField] private ComicData[] _comics = new ComicData[0];
        [SerializeField] private TriviaData[] _trivia = new TriviaData[0];
        [SerializeField] private KartuKebaikanData[] _kartuKebaikans = new KartuKebaikanData[0];
        [SerializeField] private CharacterData[] _characters = new CharacterData[0];
        [SerializeField] private IslamicEncyclopediaData[] _islamicEncyclopedias = new IslamicEncyclopediaData[0];

        public static AssetBundleDummy Instance { get { return Resources.Load<AssetBundleDummy>(Constants.AssetBundleDummyPath); } }

        public SeasonData[] Seasons { get { return _seasons; } }

        /// <summary>
        /// The season's arcs in the order the season lists them; ids with no arc are left out.
        /// </summary>
        public ArcData[] GetArcsOfSeason(SeasonData season)
        {
            var arcs = new System.Collections.Generic.List<ArcData>();
            foreach (string id in season.Arcs)
            {
                ArcData arc = System.Array.Find(_arcs, a => a.Id == id);
                if (arc != null) arcs.Add(arc);
            }
            return arcs.ToArray();
        }

        // Each returns the entry with the id, or null.
        public MiniGameData GetMiniGame(string id) { return System.Array.Find(_miniGames, d => d.Id == id); }
        public ComicData GetComic(string id) { return System.Array.Find(_comics, d => d.Id == id); }
        public TriviaData GetTrivium(string id) { return System.Array.Find(_trivia, d => d.Id == id); }
        public KartuKebaikanData GetKartuKebaikan(string id) { return System.Array.Find(_kartuKebaikans, d => d.Id == id); }
        public CharacterData GetCharacter(string id) { return System.Array.Find(_characters, d => d.Id == id); }
        public IslamicEncyclopediaData GetIslamicEncyclopedia(string id) { return System.Array.Find(_islamicEncyclopedias, d => d.Id == id); }
    }
}
