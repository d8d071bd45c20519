using AlneDex.Entities.Marketplace.TenderingSupport;

namespace AlneDex.Entities.Marketplace.Helpers
{
    public static class PimHelper
    {
        /// <summary>
        /// The business item that the buyer side keeps of a question.
        /// </summary>
        public static BusinessItem ConvertFromQuestionBuyerSide(SinglePriceQuestion question)
        {
            return new BusinessItem
            {
                Identifier = question.Identifier,
                PimId = question.PimId,
                Name = question.Name
            };
        }
    }
}
