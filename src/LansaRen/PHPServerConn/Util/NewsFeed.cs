/*
 * Holds the current news item as static state shared by all callers. Init sends a GET to the
 * server's news path, and GetNewsData fills the fields from the JSON reply. Any failed fetch,
 * unparsed reply or missing field leaves HasNews false. Whether the item was already seen is
 * tracked by storing its id in PlayerPrefs, which MarkDontShowAgain writes and the fetch compares
 * against.
 */
using LansaRen.Core.Util;
using UnityEngine;

namespace LansaRen.PHPServerConn.Util
{
    public class NewsFeed
    {
        public enum NewsType
        {
            ExternalLink,
            Shop
        }

        private static bool _hasNews;
        private static bool _isViewed;
        private static NewsType _type;

        #region Properties

        public static bool HasNews
        {
            get { return _hasNews; }
        }

        public static bool IsViewed
        {
            get { return _isViewed; }
        }

        public static NewsType Type
        {
            get { return _type; }
        }

        public static string ImageURL
        {
            get { return _imageUrl; }
        }

        public static string LinkURL
        {
            get { return _linkUrl; }
        }

        /// <summary>
        /// Stays -1 until a fetch succeeds. -1 is also the default read back from PlayerPrefs when
        /// no id was stored.
        /// </summary>
        private static int _newsId = -1;

        /// <summary>
        /// Fallback values returned before a fetch succeeds; a successful response replaces both.
        /// </summary>
        private static string _imageUrl = "http://203.0.113.10:81/game-server/news/news.png";
        private static string _linkUrl = "http://www.publisher.example/";

        #endregion

        #region Request

        private static Base.HttpRequest request;

        /// <summary>
        /// Each call builds a new request and subscribes GetNewsData, which reads the static
        /// request field when the GET finishes.
        /// </summary>
        public static void Init()
        {
            request = new Base.HttpRequest();
            request.OnRequestDone += GetNewsData;

            request.DoHttpGetRequest(ServerSetting.Instance.baseUrl + "news", null);
        }

        private static void GetNewsData()
        {
            if (!request.IsError)
            {
                string result = request.Output;
                JSONObject data = new JSONObject(result);

                if (data != null)
                {
                    // All five fields must be present. If any is missing, nothing is updated
                    // except HasNews, which is set to false.
                    if (data.HasFields(new string[] { "news_exist", "id", "type", "link_url", "image_name" }))
                    {
                        // Only the exact string "true" counts as having news; any other value
                        // gives false.
                        _hasNews = data["news_exist"].str == "true"? true : false;
                        _newsId = int.Parse(data["id"].ToString());
                        // The type field is read as a number and cast: 0 is ExternalLink and 1 is
                        // Shop.
                        _type = (NewsType)int.Parse(data["type"].ToString());
                        _linkUrl = data["link_url"].str;
                        // The server sends only a file name, and the image URL is built under the
                        // news path of baseUrl.
                        _imageUrl = ServerSetting.Instance.baseUrl + "news/" + data["image_name"].str;

                        // Viewed means the id stored by MarkDontShowAgain matches the current news
                        // id, so a new id makes the news show again.
                        _isViewed = PlayerPrefs.GetInt("fenlador_news_id", -1) == _newsId;

                        Debug.Log("News Feed initialized");
                        Debug.Log("News Id: " + _newsId);
                        Debug.Log("Has News: " + _hasNews);
                        Debug.Log("Is Viewed: " + _isViewed);
                        Debug.Log("Type: " + _type);
                        Debug.Log("Link URL: " + _linkUrl);
                        Debug.Log("Image URL: " + _imageUrl);
                    }
                    else
                    {
                        Debug.LogWarning("Failed to read news from server");
                        _hasNews = false;
                    }
                }
                else
                {
                    Debug.LogWarning("Failed to parse news from server");
                    _hasNews = false;
                }


            }
            else
            {
                Debug.LogWarning("Failed to fetch news from server");
                _hasNews = false;
            }
        }
        #endregion

        public static void MarkDontShowAgain()
        {
            // Stores the current id so later fetches of the same news report IsViewed. If called
            // before any fetch, it stores -1.
            PlayerPrefs.SetInt("fenlador_news_id", _newsId);
            _isViewed = true;
        }
    }
}
