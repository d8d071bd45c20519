namespace AlneDex.Entities.Marketplace.TenderingSupport
{
    public enum BusinessItemPimTypeEnum
    {
        SinglePriceQuestion
    }

    /// <summary>
    /// A question that asks for one price.
    /// </summary>
    public class SinglePriceQuestion : BusinessItem
    {
    }
}
