namespace LansaRen.PHPServerConn.HttpRequest.Minigame
{
    /// <summary>
    /// Names the asset bundle entry of one mini-game by its id.
    /// </summary>
    public class MiniGameAssetBundleInfo
    {
        private string _id;

        public MiniGameAssetBundleInfo(string id)
        {
            _id = id;
        }

        public string Id
        {
            get { return _id; }
        }
    }
}
