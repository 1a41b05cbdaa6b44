namespace GARRETRA
{
    /// <summary>
    /// The additional trophy an episode gives besides its book trophy. The server sends it as an int,
    /// so keep the member order: 0 none, 1 the comic quiz, 2 a trivium.
    /// </summary>
    public enum TrophyType
    {
        None,
        Quiz,
        Trivia
    }
}
