/*
 * A company reference entity with a code and a name. Its shared repository returns every reference
 * whose Code is among the given codes.
 */
using System.Collections.Generic;
using System.Linq;
using Fenlalio.CommonLibrary.Entities;

namespace AlneDex.Entities.Marketplace.References
{
    public class CompanyRefRepository : EntityRepository<CompanyRef>
    {
        public EntityList<CompanyRef> GetCompanyRefsByCode(IEnumerable<string> codes)
        {
            return Where(company => codes.Contains(company.Code));
        }
    }

    public class CompanyRef : BaseEntity
    {
        public static CompanyRefRepository Repository { get; } = new CompanyRefRepository();

        public string Code { get; set; }

        public string Name { get; set; }
    }
}
