namespace AlneDex.Entities.Marketplace.DataSheet
{
    /// <summary>
    /// A line of a data sheet outline; each link holds the Identifier of the line it points at.
    /// </summary>
    public interface IDataLine
    {
        string Identifier { get; set; }

        string ParentLine { get; set; }

        string SiblingLine { get; set; }

        string FirstChildLine { get; set; }
    }
}
