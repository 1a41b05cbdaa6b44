/*
 * Holds the string keys used to name fields in stored and exchanged records, such as the JSON
 * entries ArcProgress writes to and reads from PlayerPrefs. Because each value is a const, it is
 * copied at compile time into the code that uses it, so a change only takes effect in code rebuilt
 * against it.
 */
namespace GARRETRA
{
    public class DBFieldName
    {
        /// <summary>
        /// Id maps to the client_id key, not to a key named id.
        /// </summary>
        public const string Id = "client_id";
        public const string Name = "name";
        public const string Type = "type";
        public const string MainIdentifier = "main_identifier";
        public const string MainAssetBundleVersion = "main_asset_bundle_version";
        public const string MuatanEdukasi = "muatan_edukasi";
        public const string Episodes = "episodes";
        public const string SceneCount = "scene_count";
        public const string SceneName = "scene_name";
        public const string Characters = "characters";
        public const string MiniGames = "mini_games";
        public const string Comic = "comic";
        public const string AdditionalTrophyType = "additional_trophy_type";
        public const string SceneAssetBundleVersion = "scene_asset_bundle_version";
        public const string UIAssetBundleVersion = "ui_asset_bundle_version";
        public const string Rooms = "rooms";
        public const string Online = "online";
        public const string IslamicEncyclopedias = "islamic_encyclopedias";
        public const string Trivium = "trivium";
        public const string KartuKebaikan = "kartu_kebaikan";
        public const string FoundCharacters = "found_characters";
        public const string ConfigurationAssetBundleVersion = "configuration_asset_bundle_version";
        public const string Bonus = "bonus";
        public const string ConfigurationIdentifier = "configuration_identifier";
        public const string Categories = "categories";
        public const string Found = "found";
        public const string ArcId = "arc_id";
        public const string EpisodeId = "episode_id";
        public const string NextArcId = "next_arc_id";
        public const string NextEpisodeId = "next_episode_id";
        public const string MiniGameId = "mini_game_id";
        public const string MiniGameIndex = "mini_game_index";
        public const string EnergiKebaikan = "energi_kebaikan";
        public const string Star = "star";
        public const string CharacterId = "character_id";
        public const string IslamicEncyclopediaId = "islamic_encyclopedia_id";
        public const string PlayDuration = "play_duration";
        public const string CompletedDate = "completed_date";
        public const string QuizQuestions = "quiz_questions";
        /// <summary>
        /// Question is a different key from QuestionId below, and the two are not interchangeable.
        /// </summary>
        public const string Question = "question";
        public const string IconUrl = "icon_url";
        /// <summary>
        /// Answer and Answers differ only by the trailing s, so use the one that matches the
        /// record's field exactly.
        /// </summary>
        public const string Answer = "answer";
        public const string Answers = "answers";
        public const string ComicId = "comic_id";
        /// <summary>
        /// QuestionId and Correct are the two keys of each stored evaluation answer in
        /// ArcProgress.Save and Load, so renaming either leaves answers saved under the old value
        /// unmatched by Load.
        /// </summary>
        public const string QuestionId = "question_id";
        public const string Correct = "correct";
        public const string EvaluationQuestions = "evaluation_questions";
        public const string IconUrlDetail = "icon_url_detail";
        public const string IconUrlNotification = "icon_url_notification";
        public const string IconUrlEvaluationNotification = "icon_url_evaluation_notification";
        public const string ContentType = "content_type";
        public const string Arcs = "arcs";
        public const string Maintenance = "maintenance";
        public const string Kode = "kode";
        public const string SpecialEvent = "special_event";
        public const string AllowAccess = "allow_access";
    }
}
