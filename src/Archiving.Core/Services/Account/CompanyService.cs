/*
 * Company lookup built on CrudService<Company, CompanyDTO>. GetCompany only forwards the id to the
 * inherited Get.
 */
using Archiving.Core.Data;
using Archiving.Core.Data.Account;
using Archiving.Core.DataModels.DTOs.Account;
using AutoMapper;

namespace Archiving.Core.Services.Account
{
    public class CompanyService : CrudService<Company, CompanyDTO>, ICompanyService
    {
        public CompanyService(ArchivingContext context, IMapper mapper) : base(context, mapper) { }

        public CompanyDTO GetCompany(long id) => Get(id);
    }
}
