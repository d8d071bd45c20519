/*
 * Sets single links between data lines by copying an Identifier into ParentLine, SiblingLine or
 * FirstChildLine, and clears those links. Instance is one shared object with no state. Only
 * SetAsFirstChildLine writes to two lines, filling in both ends of the parent link.
 */
namespace AlneDex.Entities.Marketplace.DataSheet
{
    /// <summary>
    /// Sets and clears the links between data lines.
    /// </summary>
    public class DataLineOperationManager
    {
        public static DataLineOperationManager Instance { get; } = new DataLineOperationManager();

        public void SetAsParentLine(IDataLine childLine, IDataLine parentLine)
        {
            childLine.ParentLine = parentLine.Identifier;
        }

        public void SetAsSiblingLine(IDataLine line, IDataLine siblingLine)
        {
            // Only line changes; siblingLine's own SiblingLine stays as it was.
            line.SiblingLine = siblingLine.Identifier;
        }

        public void SetAsFirstChildLine(IDataLine parentLine, IDataLine childLine)
        {
            parentLine.FirstChildLine = childLine.Identifier;
            SetAsParentLine(childLine, parentLine);
        }

        public void ClearSiblingLine(IDataLine line)
        {
            line.SiblingLine = null;
        }

        public void ClearFirstChildLine(IDataLine line)
        {
            line.FirstChildLine = null;
        }

        /// <summary>
        /// Clears all three of this line's own links; any line that points at it keeps its link.
        /// </summary>
        public void ClearLinePointers(IDataLine line)
        {
            line.ParentLine = null;
            ClearSiblingLine(line);
            ClearFirstChildLine(line);
        }
    }
}
