/*
 * Adds to the COT_ConsultationAttachment repository a lookup by id and a lookup by consultation id
 * plus file name.
 */
using JalneLia.Common;

namespace JalneLia.Repositories.Interfaces
{
    public interface IConsultationAttachmentRepository : IBaseRepository<COT_ConsultationAttachment>
    {
        COT_ConsultationAttachment GetById(int id);
        COT_ConsultationAttachment GetByConsultationAndFilename(int consultationId, string longname);
    }
}
