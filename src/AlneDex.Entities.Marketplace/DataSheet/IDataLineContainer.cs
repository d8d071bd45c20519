using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Entities.Marketplace.DataSheet
{
    public interface IDataLineContainer<T> where T : BaseEntity, IDataLine
    {
        EntityList<T> DataLines { get; }

        string FirstChildLine { get; set; }

        LinesFindMode FindLinesMode { get; set; }

        /// <summary>
        /// The container's lines as they are saved, read afresh.
        /// </summary>
        EntityList<T> GetDataLinesFromDatabase();
    }
}
