namespace GARRETRA
{
    /// <summary>
    /// Something that keeps its state in PlayerPrefs. Save with directSave also flushes to disk.
    /// </summary>
    public interface IPlayerPrefable
    {
        void Save(bool directSave);

        void Load();
    }
}
