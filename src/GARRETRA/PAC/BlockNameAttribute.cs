namespace GARRETRA.PAC
{
    /// <summary>
    /// Marks a string field that holds the id of a dialog block, so the inspector can offer the
    /// blocks by name.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class BlockNameAttribute : System.Attribute
    {
    }
}
