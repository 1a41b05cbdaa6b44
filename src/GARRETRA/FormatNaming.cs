/*
 * Static helpers that build the string names used for asset bundles and scenes from content ids.
 * Most follow a kind-id pattern with an optional suffix such as -scenes or -ui; the episode
 * helpers combine an arc id with an episode id.
 */
using GARRETRA.Utility;
using System;
using UnityEngine;

namespace GARRETRA {
    public class FormatNaming {

        static public string Seasons( string seasonId ) {
			return string.Format( "seasons-{0}", seasonId );
		}

		public static string MiniGames(string minigameId) {
            return string.Format( "minigames-{0}", minigameId );
        }

		public static string MiniGamesScenes( string minigameId ) {
			return string.Format( "minigames-{0}-scenes", minigameId );
		}

		public static string MiniGamesUI( string minigameId ) {
			return string.Format( "minigames-{0}-ui", minigameId );
		}

		public static string MiniGamesLevelConfigurations(string minigameId, string configurationId) {
            return string.Format( "minigames-{0}-levelconfigurations-{1}", minigameId, configurationId );
        }

        /// <summary>
        /// A null or empty id falls back to the bare name icon instead of icon_.
        /// </summary>
        public static string MiniGameIcon( string minigameId ) {
            if ( string.IsNullOrEmpty( minigameId ) ) {
                return "icon";
            }
            return string.Format( "icon_{0}", minigameId );
        }

		public static string PointAndClicks(string pointAndClickId) {
            return string.Format( "pointandclicks-{0}", pointAndClickId );
        }

		public static string PointAndClicksScenes(string pointAndClickId) {
            return string.Format( "pointandclicks-{0}-scenes", pointAndClickId );
        }

		public static string PointAndClicksUI( string pointAndClickId ) {
			return string.Format( "pointandclicks-{0}-ui", pointAndClickId );
		}

		/// <summary>
		/// Rooms and characters take only their own id under a pointandclicks-commons prefix, with
		/// no episode id.
		/// </summary>
		public static string PointAndClicksRoom( string roomId ) {
			return string.Format( "pointandclicks-commons-rooms-{0}", roomId );
		}

		/// <summary>
		/// Lowercases both parts and joins them with an underscore, so Arc1 and Ep2 give arc1_ep2;
		/// a null argument throws on ToLower. EpisodeData passes the result to PointAndClicks and
		/// PointAndClicksScenes.
		/// </summary>
		public static string EpisodeMainIdentifier(string arcId, string episodeId) {
            return string.Format( "{0}_{1}", arcId.ToLower(), episodeId.ToLower() );
        }

        /// <summary>
        /// Keeps the ids' original case, unlike EpisodeMainIdentifier; the scene number passes
        /// through ToDigitalNumber with argument 2 before being appended after Scene.
        /// </summary>
        public static string EpisodeSceneName( string arcId, string episodeId, int sceneNumber ) {
            return string.Format( "{0}-{1}-Scene{2}", arcId, episodeId, sceneNumber.ToString().ToDigitalNumber( 2 ) );
        }

		public static string Characters( string characterId ) {
			return string.Format( "pointandclicks-commons-characters-{0}", characterId );
		}

		public static string Comics(string comicId) {
            return string.Format( "comics-{0}", comicId );
        }

		public static string ComicsScenes(string comicId) {
            return string.Format( "comics-{0}-scenes", comicId );
        }

		public static string ComicsUI( string comicId ) {
			return string.Format( "comics-{0}-ui", comicId );
		}

		public static string ComicsConfiguration( string comicId ) {
			return string.Format( "comics-{0}-quizicons", comicId );
		}

		public static string ComicQuizIcons( string comicId ) {
			return string.Format( "comics-{0}-quizicons", comicId );
		}

		/// <summary>
		/// Card, trivium and encyclopedia names share a commons prefix and take only their own id.
		/// </summary>
		public static string KartuKebaikan( string kartuKebaikanId ) {
			return string.Format( "commons-kartukebaikans-{0}", kartuKebaikanId );
		}

		public static string Trivium( string triviumId ) {
			return string.Format( "commons-trivium-{0}", triviumId );
		}

		public static string IslamicEncyclopedia( string id ) {
			return string.Format( "commons-islamicencyclopedia-{0}", id );
		}
	}
}
