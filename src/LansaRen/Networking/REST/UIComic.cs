using GARRETRA;

namespace LansaRen.Networking.REST
{
    /// <summary>
    /// The comics popup: the list of comic items. It is made anew for each visit and destroys itself when
    /// closed.
    /// </summary>
    public class UIComic : UIListPopup
    {
    }
}
