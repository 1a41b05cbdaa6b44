/*
 * Holds the shared literal values of the GARRETRA namespace in one class. These are tag and name
 * strings, asset and folder paths, numeric limits, user-facing Indonesian messages and key
 * strings, plus a few static methods that build messages by filling placeholders through
 * string.Format. No instance state exists. The public static non-const fields can be reassigned by
 * any code at run time, so the values shown for them are only their starting values. Const members
 * are copied into each caller when it is built, so changing one means rebuilding the code that
 * reads it.
 */
using System;

namespace GARRETRA
{
	/// <summary>
	/// The class is not static but has no instance members, so every member is read through the
	/// type name and an instance adds nothing.
	/// </summary>
	public class Constants
	{
		/// <summary>
		/// Static rather than const, so a new value set at run time is seen by every later reader;
		/// the number carries no unit in this class.
		/// </summary>
		public static float Timeout = 300;

		//tag
		public const string PlayerTag = "Player";
		public const string DecorationTag = "Decoration";
		public const string ObstacleTag = "Obstacle";
		/// <summary>
		/// Contains a space, as the tap object tag below does, so a comparison against a trimmed or
		/// joined form of the text will not match.
		/// </summary>
		public const string BalloonPopupTag = "Balloon Popup";
		public const string TapObjectTag = "Tap Object";

		//dbpath
		public const string MiniGameDatabasePath = "Mini Game Database";

		/// <summary>
		/// Declared as long, so an expression mixing it with int values is evaluated in long
		/// arithmetic.
		/// </summary>
		public const long DeleteAssetBundleTimeThreashold = 10000000;

		/// <summary>
		/// A full path with folder, file name and extension, unlike the bare lowercase bundle tags
		/// that follow.
		/// </summary>
		public const string AssetBundleDummyPath = "Assets/_Data/Asset Bundle Dummy.asset";

		// asset bundle tag
		public const string CommonAssetBundleTag = "commons";
		public const string PointAndClickAssetBundleTag = "pointandclick";
		public const string MiniGameAssetBundleTag = "minigame";
		public const string CharacterAssetBundleTag = "character";
        public const string ComicAssetBundleTag = "comic";
        public const string QuizAssetBundleTag = "quiz";
		/// <summary>
		/// The AR tags extend the common tag with the suffixes -ar and -ar-scenes, and the coloring
		/// AR tags use -coloringar. A test for the prefix "commons" therefore matches all four of
		/// them as well as the common tag itself.
		/// </summary>
		public const string ArAssetBundleTag = "commons-ar";
		public const string ArScenesAssetBundleTag = "commons-ar-scenes";
        public const string ColoringArAssetBundleTag = "commons-coloringar";
        public const string ColoringArScenesAssetBundleTag = "commons-coloringar-scenes";

        // cache asset bundle tag
        public const string MiniGamesCommonsAssetBundleTag = "minigames-commons";
        public const string PointAndClicksCommonsAssetBundleTag = "pointandclicks-commons";
        public const string ComicsCommonsAssetBundleTag = "comics-commons";

		// cache asset bundle name
		public const string PointAndClicksEquipsAssetBundleTag = "pointandclicks-commons-equips";
		/// <summary>
		/// This name and its neighbours extend the point-and-click cache tag with a suffix, so a
		/// prefix test on "pointandclicks-commons" matches all three as well as that tag.
		/// </summary>
		public const string PACPropsAssetBundleTag = "pointandclicks-commons-props";
        public const string PACKartuKebaikansAssetBundleTag = "pointandclicks-commons-kartukebaikans";
		public const string EpisodeWorldCommonsAssetBundleTag = "episodeworld-commons";

		// asset bundle name
		public const string IconAssetBundleName = "icon";
        /// <summary>
        /// Contains a space, unlike the other bundle names, and the three names after it mix snake
        /// case and Pascal case, so each must be matched exactly as written.
        /// </summary>
        public const string IconAssetBundleName2 = "icon 2"; 
		public const string ExplanationAssetBundleName = "explanation";
		public const string TitleScreenAssetBundleName = "title_screen";
		public const string LevelConfigurationAssetBundleName = "LevelConfiguration";
	   	public const string QuizDataAssetBundleName = "QuizData";

		// character
		public const string IconCharacterAssetBundleName = "Icon";
		/// <summary>
		/// Differs only in letter case from the explanation bundle name above, as Icon does from
		/// icon; a case-sensitive comparison treats each pair as two different names.
		/// </summary>
		public const string ExplanationCharacterAssetBundleName = "EXPLANATION";

		// world
		public const string WorldAssetBundleName = "world";

		/// <summary>
		/// No other constant here uses angle brackets, so this value cannot equal any of the tags
		/// or names above.
		/// </summary>
		public const string NoneAttribute = "<None>";


		// sfx
		public const string SelectSFX = "select";
		public const string SkipSFX = "skip";
		/// <summary>
		/// Contains an ampersand, which needs escaping wherever the value is placed in a URL or
		/// markup.
		/// </summary>
		public const string DefaultPNCBGM = "default_bgm_p&c";
		public const string LangkahKakiSFX = "langkah_kaki_loop";

		// minigame
		public const int MiniGameAmountPerEpisode = 4;

		/// <summary>
		/// Taken together with the per-episode amount above, the two limits give 4 × 3 = 12 as
		/// their product.
		/// </summary>
		public const int MaxStarMiniGame = 3;

		// Toy Box
		public const int MaxToyBoxCollection = 3;

		// Trophy
        public static int EnergiKebaikanAdditionalTrophyBonus = 50;
        /// <summary>
        /// These bonuses and the grinding-star cap are static fields, not const, so they can be
        /// reassigned at run time. With the values shown, the three bonuses sum to 50 + 150 + 100 =
        /// 300.
        /// </summary>
        public static int EnergiKebaikanBookTrophyBonus = 150;
        public static int EnergiKebaikanRealLifeQuestBonus = 100;
		public static int MaxMiniGameGrindingStar = 200;


		public const string Characters = "Characters";

		//asset bundle path
		public const string MiniGamesAssetPath = "Assets/_AssetBundles/MiniGames/";
		/// <summary>
		/// Path constants end with a slash, so a name can be appended directly: ComicsAssetPath +
		/// "x" gives "Assets/_AssetBundles/Comics/x". The folder-name constants below, such as
		/// Commons and Textures, have no slash.
		/// </summary>
		public const string ComicsAssetPath = "Assets/_AssetBundles/Comics/";

		// Commons
		public const string CommonsFolder = "Commons";

		// Texture
		public const string TexturesFolder = "Textures";
		public const string TexturesPath = "Assets/Textures/";

		//asset bundle path
		public const string AssetBundlesPath = "Assets/_AssetBundles/";

		/// <summary>
		/// Trophy display names are Indonesian text with spaces and mixed case, unlike the
		/// lowercase bundle tags above.
		/// </summary>
		public const string BookTrophyName = "Selesaikan Episode";
		public const string QuizTrophyName = "Kuis Kisah";
		public const string ToyBoxTrophyName = "Lakukan Eksplorasi";
		public const string TriviumTrophyName = "Pengetahuan Unik";
		public const string MiniGameTrophyName = "Mini Game";

		// skin
		public const string DefaultSkin = "default";

		public const string Tema = "TEMA";

		public const string ExitMessageGame = "Kamu yakin ingin keluar dari game?";
		public const string ExitMessageEpisodes = "Kembali ke menu?";
		public const string ExitMessageMiniGames = "Lewati minigame?";
		/// <summary>
		/// A second, smaller line of text that sits beside the mini game exit question above it.
		/// </summary>
		public const string ExitSmallMessageMiniGames = "Kamu tidak akan mendapat bintang jika melewati minigame";
		/// <summary>
		/// Fills {0} with contentName. A null name is formatted as empty text, so the message then
		/// starts with a space.
		/// </summary>
		public static string UpsKontenPremium(string contentName) {
			return string.Format("{0} hanya bisa diakses oleh VIP. Ayo, ajak orang tuamu untuk menjadi VIP", contentName);
		}
		/// <summary>
		/// For example, AktifkanMisiSekarang(3, "X") gives "Misi Khusus Episode 3
		/// :\n\"X\"\n\nAktifkan misi sekarang?\n", with the task wrapped in escaped quotes and
		/// ending in a line break.
		/// </summary>
		public static string AktifkanMisiSekarang(int episodeNumber, string task) {
			return string.Format("Misi Khusus Episode {0} :\n\"{1}\"\n\nAktifkan misi sekarang?\n", episodeNumber, task);
		}
		public static string MisiSudahAktif(string task) {
			return string.Format("Misi Khusus sudah aktif!\n\"{0}\"\n\nBeritahu orang tuamu jika sudah menyelesaikan misi ya!\n", task);
		}

		/// <summary>
		/// The episode number and season title are joined by one space, so SelesaikanDuluMisi(2,
		/// "A") gives "Selesaikan dulu misi khusus episode 2 A."
		/// </summary>
		public static string SelesaikanDuluMisi(int episodeNumber, string seasonTitle) {
			return string.Format("Selesaikan dulu misi khusus episode {0} {1}.", episodeNumber, seasonTitle);
		}
		/// <summary>
		/// String with a capital S is the same type as string. Each email goes on its own line, the
		/// old one first and the new one second.
		/// </summary>
		public static string ConfirmPindahkanData(string oldEmail, string newEmail) {
			return String.Format("Anda akan melanjutkan Data atau progress VIP di akun email\n{0}\nke email\n{1}\nApakah Anda yakin?", oldEmail, newEmail);
		}
		/// <summary>
		/// Same layout and argument order as ConfirmPindahkanData; only the opening words differ,
		/// with "tidak" negating the sentence.
		/// </summary>
		public static string ConfirmaDeleteData(string oldEmail, string newEmail) {
			return String.Format("Anda tidak akan melanjutkan Data atau progress VIP di akun email\n{0}\nke email\n{1}\nApakah Anda yakin?", oldEmail, newEmail);
		}

		public const string MengunduhKonten = "Menyiapkan Konten";
		public const string MengirimData = "Mengirim Data";
		public const string ServerIsNotResponeded = "Gagal terhubung ke server";
		public const string ErrorBelumTerdefinisi = "Error belum terdefinisi";
		public const string PasswordTidakSama = "Password Tidak Sama";
		public const string UsernameTidakBolehKosong = "Username atau Password tidak boleh kosong";
		public const string EmailTidakBolehKosong = "Email tidak boleh kosong";
		public const string UsernamePassOrConfirmPassTidakBolehKosong = "Username, Password, atau Ulang Password tidak boleh kosong";
		public const string PasswordOrConfirmSandiTidakBolehKosong = "Password atau Ulang Password tidak boleh kosong";
		public const string EmailTelahTerdaftar = "Email telah terdaftar";
		public const string UsernameAtauPasswordSalah = "Username atau password salah";
		public const string DaftarBerhasil = "Terima Kasih telah daftar";
		public const string LupaPasswordBerhasil = "Permintaan untuk reset Password sudah dikirim ke email";
		public const string RedeemTokenGagal = "Kode yang anda masukkan salah";
		public const string RedeemTokenBerhasil = "Redeem Voucher berhasil";
		public const string TokenTidakBolehKosong = "Token tidak boleh kosong";
		public const string SemuaCategory = "Semua";

		public const string BukaDuluSeason = "Kamu belum bisa akses season ini.\nMinta orang tuamu belikan ceritanya ya.\n\n(Info lebih lanjut, akses Menu Orang Tua)";
		public const string KamuInginMajuKeTemaPetualanganBerikutnya = "Kamu ingin maju ke tema petualangan berikutnya?";
		public const string PermintaanmuSudahDikirimKeOrangTua = "Kamu baru saja mengirimkan permintaan VIP ke orang tuamu. Ayo beritahu orangtuamu untuk cek permintaannya!";
		public const string PermintaanmuGagal = "Permintaanmu gagal dikirim. Periksa kembali koneksi internetmu";
		public const string KamuMendapatkanKarakterBaru = "Kamu mendapat karakter baru!";
        public const string KamuMendapatkanKartuKebaikanBaru = "Kamu mendapat kartu kebaikan baru!";
        public const string KamuMendapatkanKisahBaru = "Kamu mendapat kisah teladan baru!";
        public const string KamuMendapatkanEnsiklopediaUmumBaru = "Kamu mendapat ensiklopedia umum baru!";
        public const string KamuMendapatkanEnsiklopediaIslamBaru = "Kamu mendapat ensiklopedia islam baru!";
		/// <summary>
		/// Written on one line but works like the other builders: seasonTitle fills {0}, and the
		/// text holds four line breaks.
		/// </summary>
		public static string BukaDuluSeasonNext(string seasonTitle) {return string.Format("Tema {0} belum bisa diakses.\nMinta belikan orang tuamu ya.\n\n(Info lebih lanjut:\n akses Menu Orang Tua)", seasonTitle);}
		public const string KamuYakinInginLogout = "Kamu yakin ingin Logout dari Game Anak Sholeh?\nKamu harus Login dengan akun PAS orang tuamu jika ingin bermain lagi setelah logout.";

		public const string MisiTelahDiaktifkan = "Misi khusus sudah aktif! Beritahu orangtuamu jika sudah menyelesaikan misi ya.";
		public const string BookTrophyUncompletedMessage = "Mainkan Episode ini untuk mendapatkan prestasi";
		public const string ComicTrophyUncompletedMessage = "Dapatkan 3 bintang dalam Kuis Kisah Teladan untuk mendapatkan prestasi";
		public const string TriviumTrophyUncompletedMessage = "Temukan Pengetahuan Umum untuk mendapatkan prestasi";
		public const string ToyBoxUncompletedMessage = "Temukan Benda Rahasia untuk mendapatkan prestasi";
		public const string PlayNextEpisode = "Mainkan cerita sebelumnya untuk bisa membuka episode ini";
		public const string KamuSedangBermainDiDeviceLain = "Kamu sedang bermain di HP lain. Kamu yakin mau memindahkan permainanmu ke HP ini?";
		public const string AkunmuSedangBermainDiDeviceLain = "Akunmu sedang dimainkan di HP lain. Kamu akan logout dari HP ini";

		public const string KolomTidakBolehKosong = "Kolom tidak boleh kosong";
		public const string KoneksiTerputus = "Koneksi terputus";
		public const string MasaAktifVoucherHabis = "Masa aktif kode voucher sudah habis";
		public const string KodeVoucherTidakTerdaftar = "Kode voucher tidak terdaftar";
		public const string KodeVoucherSudahTerpakai = "Kode voucher sudah terpakai";
		public const string CobaLagi60Menit = "Maaf, anda tidak bisa redeem voucher untuk sementara. Cobalah lagi setelah 60 menit";
		public const string KuotaVoucherSudahHabis = "Maaf, quota kode voucher ini sudah habis";
		public const string SesiHabis = "Maaf, Sesi anda habis";
		public const string MengecekKodeVerifikasi = "Mengecek Kode Verifikasi";
		public const string MengecekNomorTelpon = "Mengecek Nomor Telpon";
		public const string PasswordTidakBolehKosong = "Password Tidak Boleh Kosong";
		public const string KodeVerifikasiSudahPernahDikirim = "Kode verifikasi sudah pernah dikirimkan ke nomor ini. Anda tidak bisa mengirim ulang SMS verifikasi untuk sementara waktu";
		public const string EmailInvalid = "Email tidak terdaftar";
		public const string KodeOTPInvalid = "Kode OTP Salah";
		public const string NomorHPTidakBolehKosong = "Nomor tidak boleh HP Kosong";
		

		/// <summary>
		/// Lowercase snake-case key strings, unlike the PascalCase keys that follow.
		/// </summary>
		public const string ErrorCode = "error_code";
		public const string Arcs = "arcs";
		public const string Token = "token";
		public const string MiniGameBonuses = "bonus_mini_game";
		public const string PublishedArcs = "published_arcs";
	 
		/// <summary>
		/// Each value here equals its constant's name, so the value and the name read as the same
		/// text.
		/// </summary>
		public const string PlayerPlayTutorialAndAliMuza = "PlayerPlayTutorialAndAliMuza";
		public const string UnlockEpisodeCheatActivated = "UnlockEpisodeCheatActivated";
		public const string TurnOffEpisodeDateLockingSystem = "TurnOffEpisodeDateLockingSystem";



		/// <summary>
		/// The key values drop the "KeyVar" suffix that their constant names carry.
		/// </summary>
		public const string CurrentMainMissionIndexKeyVar = "CurrentMainMissionIndex";
		public const string CurrentHintBlockIdKeyVar = "CurrentHintBlockId";
		public const string PlayTriggerAnimKey = "Play";

		// UI
		public const string MainMenuScene = "MainMenuARStandalone";
		/// <summary>
		/// The two AR scene names end in OfflineMode, while the main menu scene on the line above
		/// ends in ARStandalone.
		/// </summary>
		public const string ARSceneName = "AROfflineMode";
		public const string ColoringARSceneName = "ColoringAROfflineMode";

		/// <summary>
		/// The only key with an "Episode_" prefix.
		/// </summary>
		public const string ClickedToyBoxCounterKey = "Episode_ClickedToyBoxCounter";

		public const string TrialVersionKey = "TrialVersion";

		// my var
		public const string DebugGARRETRAPrefix = "[GARRETRA] - ";
		/// <summary>
		/// Follows the same name-as-value pattern as the keys above.
		/// </summary>
		public const string PlayEpisodeAfterGiveUp = "PlayEpisodeAfterGiveUp";
	}
}
