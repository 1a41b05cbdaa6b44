using System.Collections.Generic;

namespace GARRETRA.AR
{
    /// <summary>
    /// Cards by their MetaData (the scanned id), as MinigameCardDatabase builds them.
    /// </summary>
    [System.Serializable]
    public class CardDataDictionary : Dictionary<string, CardData>
    {
    }
}
