namespace AlneDex.Entities.Marketplace.DataSheet
{
    /// <summary>
    /// Where a container's lines are looked for, after the changes made so far.
    /// </summary>
    public enum LinesFindMode
    {
        DataSheet,
        UsingDataBase,
        DataSheetAndDatabase
    }
}
