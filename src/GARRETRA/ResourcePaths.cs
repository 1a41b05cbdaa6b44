/*
 * Maps names used across the game to asset path strings, either as fixed constants or built from
 * identifiers. The constants use two styles of path: full project paths that start with Assets/
 * and end in a file extension, and short paths with no extension. The static builders insert one
 * or two identifiers into a fixed pattern with string.Format. None of them checks that the asset
 * exists, changes the identifier's case or rejects null. string.Format writes a null argument as
 * an empty segment, so ArcIconPath(null) yields P&C//icon.
 */
using System;

namespace GARRETRA
{
    public static class ResourcePaths
    {
        public const string PACExtendableGameObjectData = "P&C/Data/ExtendableGameObjectData";

        /// <summary>
        /// Result screen paths: one generic path, then one for each star count from 0 to 3, the
        /// same range that ScoreToStarConverter returns.
        /// </summary>
        public const string UIResultPath = "MiniGames/Star Score Result";
        public const string UIResultNoStarPath = "MiniGames/Star Score Result 0 Star";
        public const string UIResultOneStarPath = "MiniGames/Star Score Result 1 Star";
        public const string UIResultTwoStarPath = "MiniGames/Star Score Result 2 Star";
        public const string UIResultThreeStarPath = "MiniGames/Star Score Result 3 Star";

        public const string UICountDownPath = "MiniGames/Count Down";

        //BalloonContent
        public const string NotificationBalloonPath = "Assets/_AssetBundles/P&C/Commons/Prefabs/Notification Object.prefab";
        public const string TriviumPath = "Assets/_AssetBundles/P&C/Commons/Prefabs/Trivium Object.prefab";
        public const string SparklePath = "Assets/_AssetBundles/P&C/Commons/Prefabs/Sparkle Balloon Popup.prefab";
        public const string DoorBallonPath = "Assets/_AssetBundles/P&C/Commons/Prefabs/Door Balloon Popup.prefab";
        public const string ToyBoxPath = "Assets/_AssetBundles/P&C/Commons/Prefabs/Toy Box.prefab";
        //Object
        public const string MultiSpineCharacterAssetPath = "Assets/_AssetBundles/P&C/Commons/Prefabs/Multi Spine Character.prefab";
        /// <summary>
        /// PlayerPath and NPCPath point into Assets/_Prefabs/P&amp;C, not the Commons prefab folder
        /// used by the entries above.
        /// </summary>
        public const string PlayerPath = "Assets/_Prefabs/P&C/Player Template.prefab";
        public const string NPCPath = "Assets/_Prefabs/P&C/NPC Template.prefab";

        public const string StaticObjectPath = "Assets/_AssetBundles/P&C/Commons/Prefabs/Static Object.prefab";

        public const string KartuKebaikanEffect = "P&C/Kartu Kebaikan Effect";
        public const string ArrowMarker = "Assets/_Prefabs/P&C/Arrow Marker.prefab";
        public const string DecorationObjectPath = "Assets/_Prefabs/P&C/Decoration Object New.prefab";
        public const string MoveHereObjectPath = "Assets/_Prefabs/P&C/Move Here Object.prefab";
        public const string TabObjectHandlerPath = "Assets/_Prefabs/P&C/Tap Object Handler.prefab";

        /// <summary>
        /// Fallback paths. The Kartu Kebaikan, Islamic encyclopedia and trivium defaults are full
        /// Assets/ paths with extensions. The two character defaults are exactly the strings
        /// CharacterExplanationPath and CharacterIcon2Path build for one identifier, so they use
        /// the short style.
        /// </summary>
        public const string DefaultKartuKebaikanIconPath = "Assets/_AssetBundles/KartuKebaikans/AnakSholeh/icon.png";
        public const string DefaultKartuKebaikanExplanationPath = "Assets/_AssetBundles/KartuKebaikans/AnakSholeh/EXPLANATION.txt";
        public const string DefaultIslamicEncyclopediaExplanationPath = "Assets/_AssetBundles/IslamicEncyclopedias/01-Wudhu/EXPLANATION.txt";
        public const string DefaultCharacterExplanationPath = "Characters/Gota/EXPLANATION";
        public const string DefaultCharacterIcon2Path = "Characters/Gota/Icon 2";
        public const string DefaultTriviumIconPath = "Assets/_AssetBundles/Trivia/01-Mabit/icon.png";
        public const string DefaultTriviumExplanationPath = "Assets/_AssetBundles/Trivia/01-Mabit/EXPLANATION.txt";

        //UI 
        public const string UIParentAppPath = "UI/UI Parent App";
        public const string UIPetunjukInstalasiPath = "UI/UI Petunjuk Instalasi";
        public const string UIConfirmPath = "UI/UI Confirm";
        public const string UIInputVoucherPath = "UI/UI Input Voucher";
        public const string UIInfoPath = "UI/UI Info";
        /// <summary>
        /// This is the only entry in the UI block without the UI/ prefix.
        /// </summary>
        public const string AssetMarketingContentPath = "Marketing Content Data";
        public const string UISelamatMeriahPath = "UI/UI Selamat Meriah";

        public const string UILogin = "UI/UI Login";
        public const string UISetting = "UI/UI Setting";

        public const string UIMiniGameMenuPath = "UI/UI Mini Game Menu";
        public const string UIMiniGameItemPath = "UI/UI Mini Game Item";

        public const string UIEnsiklopediaMenuPath = "UI/UI Ensiklopedia";
        public const string UIIslamicEncycDetailPath = "UI/UI Islamic Encyclopedia Detail";
        public const string UIGeneralEncycItemPath = "UI/UI General Encyclopedia Item";
        public const string UIGeneralEncycDetailPath = "UI/UI General Encyclopedia Detail";

        public const string UIKoleksiPath = "UI/UI Koleksi";
        public const string UICharacterItemPath = "UI/UI Character Item";
        public const string UICharacterDetailPath = "UI/UI Character Detail";
        public const string UIKartuKebaikanItemPath = "UI/UI Kartu Kebaikan Item";
        public const string UIKartuKebaikanDetailPath = "UI/UI Kartu Kebaikan Detail";

        public const string UIInputPhoneNumberPath = "UI/UI Input Phone Number";
        public const string UIInputOTPPath = "UI/UI Input OTP";
        public const string UIConfirmDataDifferent = "UI/UI Confirm Data Different";

        public const string UILoginIOSPath = "UI/UI Login IOS";
        public const string UIRegisterPath = "UI/UI Register";
        public const string UIInputPasswordPath = "UI/UI Input Password";
        public const string UIForgotPasswordPath = "UI/UI Forgot Password";
        public const string UISelamatPath = "UI/UI Selamat";

        /// <summary>
        /// Builds P&amp;C/{id}/icon, so ArcIconPath("arc1") gives P&amp;C/arc1/icon.
        /// ArcTitleScreenPath below uses the same folder with title_screen.
        /// </summary>
        public static string ArcIconPath(string mainIdentifier)
        {
            return string.Format("P&C/{0}/icon", mainIdentifier);
        }

        public static string ArcTitleScreenPath(string mainIdentifier)
        {
            return string.Format("P&C/{0}/title_screen", mainIdentifier);
        }

        /// <summary>
        /// The configuration folder nests under the main one, so ("quiz", "lv2") gives
        /// MiniGames/quiz/lv2/LevelConfiguration. An empty configurationIdentifier is not
        /// special-cased here and yields MiniGames/quiz//LevelConfiguration.
        /// </summary>
        public static string MiniGameLevelConfigurationPath(string mainIdentifier, string configurationIdentifier)
        {
            return string.Format("MiniGames/{0}/{1}/LevelConfiguration", mainIdentifier, configurationIdentifier);
        }

        public static string MiniGameIconPath(string mainIdentifier, string configurationIdentifier)
        {
            // Placeholder {1} appears twice, so ("quiz", "lv2") gives MiniGames/quiz/lv2/icon_lv2.
            // A null or empty configurationIdentifier falls back to the main folder's own icon,
            // MiniGames/quiz/icon.
            if (!string.IsNullOrEmpty(configurationIdentifier))
            {
                return string.Format("MiniGames/{0}/{1}/icon_{1}", mainIdentifier, configurationIdentifier);
            }
            else
            {
                return string.Format("MiniGames/{0}/icon", mainIdentifier);
            }
        }

        /// <summary>
        /// Short form of DefaultIslamicEncyclopediaExplanationPath: no Assets/_AssetBundles prefix
        /// and no .txt extension.
        /// </summary>
        public static string IslamicEncyclopediaExplanationPath(string mainidentifier)
        {
            return string.Format("IslamicEncyclopedias/{0}/EXPLANATION", mainidentifier);
        }

        /// <summary>
        /// Uses Icon with a capital I, unlike the lowercase icon in the arc, mini game, Kartu
        /// Kebaikan, comic and trivium builders.
        /// </summary>
        public static string CharacterIconPath(string mainIdentifier)
        {
            return string.Format("Characters/{0}/Icon", mainIdentifier);
        }

        /// <summary>
        /// Uses the same folder as CharacterIconPath; the asset name Icon 2 contains a space.
        /// </summary>
        public static string CharacterIcon2Path(string mainIdentifier)
        {
            return string.Format("Characters/{0}/Icon 2", mainIdentifier);
        }

        public static string CharacterExplanationPath(string mainIdentifier)
        {
            return string.Format("Characters/{0}/EXPLANATION", mainIdentifier);
        }

        /// <summary>
        /// The Kartu Kebaikan, comic and trivium builders share one pattern, Folder/{id}/icon or
        /// Folder/{id}/EXPLANATION. They add no extension, unlike the Default constants for the
        /// same content.
        /// </summary>
        public static string KartuKebaikanExplanationPath(string mainIdentifier)
        {
            return string.Format("KartuKebaikans/{0}/EXPLANATION", mainIdentifier);
        }

        public static string KartuKebaikanIconPath(string mainIdentifier)
        {
            return string.Format("KartuKebaikans/{0}/icon", mainIdentifier);
        }

        public static string ComicIconPath(string mainIdentifier)
        {
            return string.Format("Comics/{0}/icon", mainIdentifier);
        }

        public static string TriviumExplanationPath(string mainidentifier)
        {
            return string.Format("Trivia/{0}/EXPLANATION", mainidentifier);
        }

        public static string TriviumIconPath(string mainIdentifier)
        {
            return string.Format("Trivia/{0}/icon", mainIdentifier);
        }
    }
}
