using UnityEngine;

namespace GARRETRA.MarketingTool
{
    /// <summary>
    /// The content catalogue that ships inside the app (the asset at
    /// ResourcePaths.AssetMarketingContentPath): seasons, arcs with their episodes, mini games,
    /// comics, good-deed cards, trivia, characters and the Islamic encyclopedia, with the texts and
    /// art the menus show. Ids are the content ids the rest of the game keys on.
    /// </summary>
    public class MarketingContentData : ScriptableObject
    {
        [SerializeField] private MarketingSeasonData[] _seasons = new MarketingSeasonData[0];
        [SerializeField] private MarketingArcData[] _arcs = new MarketingArcData[0];
        [SerializeField] private MarketingMiniGameData[] _miniGames = new MarketingMiniGameData[0];
        [SerializeField] private MarketingComicData[] _comics = new MarketingComicData[0];
        [SerializeField] private MarketingKartuKebaikanData[] _kartuKebaikans = new MarketingKartuKebaikanData[0];
        [SerializeField] private MarketingTriviumData[] _trivia = new MarketingTriviumData[0];
        [SerializeField] private MarketingCharacterData[] _characters = new MarketingCharacterData[0];
        [SerializeField] private MarketingIslamicEncyclopediaData[] _islamicEncyclopedias = new MarketingIslamicEncyclopediaData[0];

        /// <summary>
        /// The asset as Resources holds it; read each time, so a new asset is seen at once.
        /// </summary>
        public static MarketingContentData Instance { get { return Resources.Load<MarketingContentData>(ResourcePaths.AssetMarketingContentPath); } }

        public MarketingSeasonData[] Seasons { get { return _seasons; } }
        public MarketingArcData[] Arcs { get { return _arcs; } }
        public MarketingMiniGameData[] MiniGames { get { return _miniGames; } }
        public MarketingComicData[] Comics { get { return _comics; } }
        public MarketingKartuKebaikanData[] KartuKebaikans { get { return _kartuKebaikans; } }
        public MarketingTriviumData[] Trivia { get { return _trivia; } }
        public MarketingCharacterData[] Characters { get { return _characters; } }
        public MarketingIslamicEncyclopediaData[] IslamicEncyclopedias { get { return _islamicEncyclopedias; } }

        #region Get By Id
        // Each returns the first entry with the id, or null when there is none.
        public MarketingMiniGameData GetMarketingMiniGameData(string id) { return System.Array.Find(_miniGames, d => d.Id == id); }
        public MarketingComicData GetMarketingComicData(string id) { return System.Array.Find(_comics, d => d.Id == id); }
        public MarketingKartuKebaikanData GetMarketingKartuKebaikanData(string id) { return System.Array.Find(_kartuKebaikans, d => d.Id == id); }
        public MarketingTriviumData GetMarketingTriviumData(string id) { return System.Array.Find(_trivia, d => d.Id == id); }
        public MarketingCharacterData GetMarketingCharacterData(string id) { return System.Array.Find(_characters, d => d.Id == id); }
        public MarketingIslamicEncyclopediaData GetMarketingIslamicEncyclopediaData(string id) { return System.Array.Find(_islamicEncyclopedias, d => d.Id == id); }
        #endregion
    }
}
