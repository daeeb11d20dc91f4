/*
 * Looks up consultation attachments through BaseRepository.FindBy on the injected context, either
 * by attachment id or by consultation plus long file name. The extra myContext is created but not
 * used by these lookups.
 */
using System.Linq;
using JalneLia.Repositories.Interfaces;
using JalneLia.Common;
using System.Data.Entity;

namespace JalneLia.Repositories
{
    public class ConsultationAttachmentRepository : BaseRepository<COT_ConsultationAttachment>, IConsultationAttachmentRepository
    {
        #region Fields

        protected TalvolixPatientDBEntities myContext;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialises Consultation Attachment Repository with connection to database
        /// </summary>
        /// <param name="context"></param>
        public ConsultationAttachmentRepository(DbContext context)
            : base(context)
        {
            myContext = new TalvolixPatientDBEntities();
        }

        #endregion

        #region public methods

        public COT_ConsultationAttachment GetById(int id)
        {
            // Returns null when no attachment has this COT_Id.
            return FindBy(x => x.COT_Id == id).FirstOrDefault();
        }


        public COT_ConsultationAttachment GetByConsultationAndFilename(int id, string longname)
        {
            // Both conditions must hold. The same long name under another consultation does not
            // match, and when several rows match, the first one returned is taken.
            return FindBy(x => (x.CON_Id == id && x.COT_Longname == longname)).FirstOrDefault();
        }

        #endregion
    }
}
