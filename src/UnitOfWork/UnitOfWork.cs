/*
 * Gives one place to reach every repository for patient, case, consultation, anamnesis, treatment
 * and clinical-sign data, all working over a single TalvolixPatientDBEntities context owned by
 * this object. Each repository property builds its repository the first time it is read, passes in
 * that shared context and keeps the instance in a private field, so later reads return the same
 * object. Because all of them share one context, changes made through several repositories are
 * written together when Commit calls SaveChanges. Dispose releases the context and sets the field
 * to null, so Commit must be called before Dispose, never after it.
 */
using JalneLia.Repositories;
using JalneLia.Repositories.Interfaces;
using System;
using LorviRo.Repositories.Interfaces;
namespace JalneLia.UnitOfWork
{
    /// <summary>
    /// Implements IDisposable so that a using block, or an explicit Dispose call, ends the lifetime
    /// of the database context held below.
    /// </summary>
    public class UnitOfWork : IDisposable
    {
        /// <summary>
        /// One context per UnitOfWork. The field initializer creates it when the object is
        /// constructed, before any repository exists, and it lives until Dispose. It is not
        /// readonly because Dispose assigns null to it.
        /// </summary>
        TalvolixPatientDBEntities _dbContext = new TalvolixPatientDBEntities();
        /// <summary>
        /// Each repository field below stays null until its matching property is first read. After
        /// that it holds the single instance that every later read returns.
        /// </summary>
        private ICaseRepository _caseRepository;
        private ICountryRepository _countryRepository;
        private IConsultationRepository _consultationRepository;
        private IConsultationAttributeRepository _consultationAttributeRepository;
        private IConsultationAttachmentRepository _consultationAttachmentRepository;
        private IGenderRepository _genderRepository;
        private IPatientRepository _patientRepository;
        private IPatientViewRepository _patientViewRepository;
        private IPatientGlobalHealthAttributeRepository _patientGlobalHealthAttributeRepository;
        private IPatientScoreAttributeRepository _patientScoreAttributeRepository;
        private IStatusRepository _statusRepository;
        private IThemeRepository _themeRepository;
        private IThemeSignRepository _themeSignRepository;
        private IDoctorRepository _doctorRepository;
        private ICaseTherapeuticEntityRepository _caseTherapeuticEntityRepository;
        private IUserProfileRepository _userProfileRepository;
        private ICaseOrganMappingRepository _caseOrganMappingRepository;
        private IChosenTreatmentMethodRepository _chosenTreatmentMethodRepository;
        private IPatientMedicalDetailsRepository _patientMedicalDetailsRepository;
        private IAppointmentRepository _appointmentRepository;
        private IConsentRepository _consentRepository;
        private ISecondOpinionRepository _secondOpinionRepository;
        private ICaseMedicalDetailsRepository _caseMedicalDetailsRepository;
        private IConsentCaseRepository _consentCaseRepository;
        private IAnamnesisRepository _anamnesisRepository;
        private IAnamnesisDetailsRepository _anamnesisDetailsRepository;
        private IAnamnesisBlobDetailsRepository _anamnesisBlobDetailsRepository;
        private ISurgeryRepository _surgeryRepository;
        private ISurgeryDetailsRepository _surgeryDetailsRepository;
        private IConservativeTreatmentRepository _conservativeTreatmentRepository;
        private IConservativeTreatmentDetailsRepository _conservativeTreatmentsDetailsRepository;
        private IAnamnesisSurgeryRepository _anamnesisSurgeryRepository;
        private IAnamnesisTreatmentRepository _anamnesisTreatmentRepository;
        private IProstheticRepository _prostheticRepository;
        private IProstheticDetailsRepository _prostheticDetailsRepository;
        private IFractureRepository _fractureRepository;
        private IFractureDetailsRepository _fractureDetailsRepository;
        private ISprainRepository _sprainRepository;
        private ISprainDetailsRepository _sprainDetailsRepository;
        private IAnamnesisProstheticRepository _anamnesisProstheticRepository;
        private IAnamnesisFractureRepository _anamnesisFractureRepository;
        private IAnamnesisSprainRespository _anamnesisSprainRespository;
        private IAnamnesisFootModelRepository _anamnesisFootModelRepository;
        private IClinicalSignsRepository _clinicalSignsRepository;
        private IClinicalSignDetailsRepository _clinicalSignDetailsRepository;
        private IConsultationMappingRepository _consultationMappingRepository;
        private IOrganDetailsRepository _organDetailsRepository;
        private IClinicalSignsFootModelRepository _clinicalSignFootModelRepository;
        /// <summary>
        /// Starts as false. Dispose(bool) sets it to true, and a later Dispose call checks it and
        /// skips releasing the context a second time.
        /// </summary>
        private Boolean disposed;

        #region Repository Instances

        /// <summary>
        /// The pattern every property here follows: on the first read the field is null, so a
        /// CaseRepository is built over the shared context and stored. A second read finds the
        /// field set and returns that same object, so both callers work against one instance.
        /// </summary>
        public ICaseRepository CaseRepository
        {
            get
            {
                if (_caseRepository == null)
                {
                    // Passes the current value of _dbContext. Once Dispose has run that field is
                    // null, so a repository first created after Dispose receives null rather than
                    // a live context.
                    _caseRepository = new CaseRepository(_dbContext);
                }
                return _caseRepository;
            }
        }

        /// <summary>
        /// Same lazy build. A UnitOfWork that never reads this property never constructs a
        /// CountryRepository at all.
        /// </summary>
        public ICountryRepository CountryRepository
        {
            get
            {
                if (_countryRepository == null)
                {
                    _countryRepository = new CountryRepository(_dbContext);
                }
                return _countryRepository;
            }
        }

        /// <summary>
        /// Consultation data and its attribute, attachment and mapping repositories further down
        /// all receive the same context instance.
        /// </summary>
        public IConsultationRepository ConsultationRepository
        {
            get
            {
                if (_consultationRepository == null)
                {
                    _consultationRepository = new ConsultationRepository(_dbContext);
                }
                return _consultationRepository;
            }
        }

        /// <summary>
        /// Built over the shared context, like every other repository in this class.
        /// </summary>
        public IConsultationAttributeRepository ConsultationAttributeRepository
        {
            get
            {
                if (_consultationAttributeRepository == null)
                {
                    _consultationAttributeRepository = new ConsultationAttributeRepository(_dbContext);
                }
                return _consultationAttributeRepository;
            }
        }

        /// <summary>
        /// Returned through its interface type, so callers see only the members of
        /// IConsultationAttachmentRepository.
        /// </summary>
        public IConsultationAttachmentRepository ConsultationAttachmentRepository
        {
            get
            {
                if (_consultationAttachmentRepository == null)
                {
                    _consultationAttachmentRepository = new ConsultationAttachmentRepository(_dbContext);
                }
                return _consultationAttachmentRepository;
            }
        }

        /// <summary>
        /// Lazy build over the shared context.
        /// </summary>
        public IGenderRepository GenderRepository
        {
            get
            {
                if (_genderRepository == null)
                {
                    _genderRepository = new GenderRepository(_dbContext);
                }
                return _genderRepository;
            }
        }

        /// <summary>
        /// PatientRepository and PatientViewRepository below are separate objects but share one
        /// context, so one Commit saves work from both.
        /// </summary>
        public IPatientRepository PatientRepository
        {
            get
            {
                if (_patientRepository == null)
                {
                    _patientRepository = new PatientRepository(_dbContext);
                }
                return _patientRepository;
            }
        }

        /// <summary>
        /// Kept apart from PatientRepository in its own field, yet built over the same _dbContext.
        /// </summary>
        public IPatientViewRepository PatientViewRepository
        {
            get
            {
                if (_patientViewRepository == null)
                {
                    _patientViewRepository = new PatientViewRepository(_dbContext);
                }
                return _patientViewRepository;
            }
        }

        /// <summary>
        /// Same lazy pattern. The instance is created on first read and reused afterwards.
        /// </summary>
        public IPatientGlobalHealthAttributeRepository PatientGlobalHealthAttributeRepository
        {
            get
            {
                if (_patientGlobalHealthAttributeRepository == null)
                {
                    _patientGlobalHealthAttributeRepository = new PatientGlobalHealthAttributeRepository(_dbContext);
                }
                return _patientGlobalHealthAttributeRepository;
            }
        }

        /// <summary>
        /// Same lazy pattern over the shared context.
        /// </summary>
        public IPatientScoreAttributeRepository PatientScoreAttributeRepository
        {
            get
            {
                if (_patientScoreAttributeRepository == null)
                {
                    _patientScoreAttributeRepository = new PatientScoreAttributeRepository(_dbContext);
                }
                return _patientScoreAttributeRepository;
            }
        }

        /// <summary>
        /// Created only when first requested and then cached in _statusRepository.
        /// </summary>
        public IStatusRepository StatusRepository
        {
            get
            {
                if (_statusRepository == null)
                {
                    _statusRepository = new StatusRepository(_dbContext);
                }
                return _statusRepository;
            }
        }

        /// <summary>
        /// ThemeRepository and ThemeSignRepository below each keep their own cached instance.
        /// </summary>
        public IThemeRepository ThemeRepository
        {
            get
            {
                if (_themeRepository == null)
                {
                    _themeRepository = new ThemeRepository(_dbContext);
                }
                return _themeRepository;
            }
        }

        /// <summary>
        /// Cached in _themeSignRepository after the first read.
        /// </summary>
        public IThemeSignRepository ThemeSignRepository
        {
            get
            {
                if (_themeSignRepository == null)
                {
                    _themeSignRepository = new ThemeSignRepository(_dbContext);
                }
                return _themeSignRepository;
            }
        }

        /// <summary>
        /// Lazy build over the shared context.
        /// </summary>
        public IDoctorRepository DoctorRepository
        {
            get
            {
                if (_doctorRepository == null)
                {
                    _doctorRepository = new DoctorRepository(_dbContext);
                }
                return _doctorRepository;
            }
        }

        /// <summary>
        /// Same pattern. The repository is stored on first read.
        /// </summary>
        public ICaseTherapeuticEntityRepository CaseTherapeuticEntityRepository
        {
            get
            {
                if (_caseTherapeuticEntityRepository == null)
                {
                    _caseTherapeuticEntityRepository = new CaseTherapeuticEntityRepository(_dbContext);
                }
                return _caseTherapeuticEntityRepository;
            }
        }

        /// <summary>
        /// Lazy build. Later reads return the stored UserProfileRepository.
        /// </summary>
        public IUserProfileRepository UserProfileRepository
        {
            get
            {
                if (_userProfileRepository == null)
                {
                    _userProfileRepository = new UserProfileRepository(_dbContext);
                }
                return _userProfileRepository;
            }
        }

        /// <summary>
        /// Same lazy pattern over the shared context.
        /// </summary>
        public ICaseOrganMappingRepository CaseOrganMappingRepository
        {
            get
            {
                if (_caseOrganMappingRepository == null)
                {
                    _caseOrganMappingRepository = new CaseOrganMappingRepository(_dbContext);
                }
                return _caseOrganMappingRepository;
            }
        }

        /// <summary>
        /// Built on first access with the shared context.
        /// </summary>
        public IChosenTreatmentMethodRepository ChosenTreatmentMethodRepository
        {
            get
            {
                if (_chosenTreatmentMethodRepository == null)
                {
                    _chosenTreatmentMethodRepository = new ChosenTreatmentMethodRepository(_dbContext);
                }
                return _chosenTreatmentMethodRepository;
            }
        }

        /// <summary>
        /// Lazy build, as with the other repositories.
        /// </summary>
        public IPatientMedicalDetailsRepository PatientMedicalDetailsRepository
        {
            get
            {
                if (_patientMedicalDetailsRepository == null)
                {
                    _patientMedicalDetailsRepository = new PatientMedicalDetailsRepository(_dbContext);
                }
                return _patientMedicalDetailsRepository;
            }
        }

        /// <summary>
        /// Lazy build over the shared context.
        /// </summary>
        public IAppointmentRepository AppointmentRepository
        {
            get
            {
                if (_appointmentRepository == null)
                {
                    _appointmentRepository = new AppointmentRepository(_dbContext);
                }
                return _appointmentRepository;
            }
        }

        /// <summary>
        /// ConsentRepository and ConsentCaseRepository are separate cached objects over one
        /// context.
        /// </summary>
        public IConsentRepository ConsentRepository
        {
            get
            {
                if (_consentRepository == null)
                {
                    _consentRepository = new ConsentRepository(_dbContext);
                }
                return _consentRepository;
            }
        }

        /// <summary>
        /// Lazy build over the shared context.
        /// </summary>
        public ISecondOpinionRepository SecondOpinionRepository
        {
            get
            {
                if (_secondOpinionRepository == null)
                {
                    _secondOpinionRepository = new SecondOpinionRepository(_dbContext);
                }
                return _secondOpinionRepository;
            }
        }

        /// <summary>
        /// Same pattern. Stored in _caseMedicalDetailsRepository.
        /// </summary>
        public ICaseMedicalDetailsRepository CaseMedicalDetailsRepository
        {
            get
            {
                if (_caseMedicalDetailsRepository == null)
                {
                    _caseMedicalDetailsRepository = new CaseMedicalDetailsRepository(_dbContext);
                }
                return _caseMedicalDetailsRepository;
            }
        }

        /// <summary>
        /// Cached in _consentCaseRepository after its first construction.
        /// </summary>
        public IConsentCaseRepository ConsentCaseRepository
        {
            get
            {
                if (_consentCaseRepository == null)
                {
                    _consentCaseRepository = new ConsentCaseRepository(_dbContext);
                }
                return _consentCaseRepository;
            }
        }
        /// <summary>
        /// First of the anamnesis group. Each anamnesis repository below has its own field and lazy
        /// getter over the same context.
        /// </summary>
        public IAnamnesisRepository AnamnesisRepository
        {
            get
            {
                if (_anamnesisRepository == null)
                {
                    _anamnesisRepository = new AnamnesisRepository(_dbContext);
                }
                return _anamnesisRepository;
            }
        }
        /// <summary>
        /// The property and field are spelled "Anamnesis", but the concrete class built here is
        /// AnamnsisDetailsRepository, so that is the name to search for when changing it.
        /// </summary>
        public IAnamnesisDetailsRepository AnamnesisDetailsRepository
        {
            get
            {
                if (_anamnesisDetailsRepository == null)
                {
                    _anamnesisDetailsRepository = new AnamnsisDetailsRepository(_dbContext);
                }
                return _anamnesisDetailsRepository;
            }
        }
        /// <summary>
        /// Lazy build over the shared context.
        /// </summary>
        public IAnamnesisBlobDetailsRepository AnamnesisBlobDetailsRepository
        {
            get
            {
                if (_anamnesisBlobDetailsRepository == null)
                {
                    _anamnesisBlobDetailsRepository = new AnamnesisBlobDetailsRepository(_dbContext);
                }
                return _anamnesisBlobDetailsRepository;
            }
        }

        /// <summary>
        /// SurgeryRepository and SurgeryDetailsRepository each cache their own instance.
        /// </summary>
        public ISurgeryRepository SurgeryRepository
        {
            get
            {
                if (_surgeryRepository == null)
                {
                    _surgeryRepository = new SurgeryRepository(_dbContext);
                }
                return _surgeryRepository;
            }
        }

        /// <summary>
        /// Same lazy pattern.
        /// </summary>
        public ISurgeryDetailsRepository SurgeryDetailsRepository
        {
            get
            {
                if (_surgeryDetailsRepository == null)
                {
                    _surgeryDetailsRepository = new SurgeryDetailsRepository(_dbContext);
                }
                return _surgeryDetailsRepository;
            }
        }

        /// <summary>
        /// Lazy build over the shared context.
        /// </summary>
        public IConservativeTreatmentRepository ConservativeTreatmentRepository
        {
            get
            {
                if (_conservativeTreatmentRepository == null)
                {
                    _conservativeTreatmentRepository = new ConservativeTreatmentRepository(_dbContext);
                }
                return _conservativeTreatmentRepository;
            }
        }

        /// <summary>
        /// Backed by the field _conservativeTreatmentsDetailsRepository and the class
        /// ConservativeTreatmentsDetailsRepository. Both use "Treatments" where this property uses
        /// "Treatment".
        /// </summary>
        public IConservativeTreatmentDetailsRepository ConservativeTreatmentDetailsRepository
        {
            get
            {
                if (_conservativeTreatmentsDetailsRepository == null)
                {
                    _conservativeTreatmentsDetailsRepository = new ConservativeTreatmentsDetailsRepository(_dbContext);
                }
                return _conservativeTreatmentsDetailsRepository;
            }
        }
        /// <summary>
        /// Same check-then-create pattern as the other getters.
        /// </summary>
        public IProstheticRepository ProstheticRepository
        {
            get
            {
                if (_prostheticRepository== null)
                {
                    _prostheticRepository = new ProstheticRepository(_dbContext);
                }
                return _prostheticRepository;
            }
        }
        /// <summary>
        /// Lazy build over the shared context.
        /// </summary>
        public IProstheticDetailsRepository ProstheticDetailsRepository
        {
            get
            {
                if (_prostheticDetailsRepository == null)
                {
                    _prostheticDetailsRepository = new ProstheticDetailsRepository(_dbContext);
                }
                return _prostheticDetailsRepository;
            }

        }

        /// <summary>
        /// FractureRepository and FractureDetailsRepository are cached separately.
        /// </summary>
        public IFractureRepository FractureRepository
        {
            get
            {
                if (_fractureRepository == null)
                {
                    _fractureRepository = new FractureRepository(_dbContext);
                }
                return _fractureRepository;
            }
        }

        /// <summary>
        /// Lazy build over the shared context.
        /// </summary>
        public IFractureDetailsRepository FractureDetailsRepository
        {
            get
            {
                if (_fractureDetailsRepository == null)
                {
                    _fractureDetailsRepository = new FractureDetailsRepository(_dbContext);
                }
                return _fractureDetailsRepository;
            }

        }
        /// <summary>
        /// Same pattern. The sprain repositories follow the same shape as the fracture pair above.
        /// </summary>
        public ISprainRepository SprainRepository
        {
            get
            {
                if (_sprainRepository == null)
                {
                    _sprainRepository = new SprainRepository(_dbContext);
                }
                return _sprainRepository;
            }
        }

        /// <summary>
        /// Lazy build over the shared context.
        /// </summary>
        public ISprainDetailsRepository SprainDetailsRepository
        {
            get
            {
                if (_sprainDetailsRepository == null)
                {
                    _sprainDetailsRepository = new SprainDetailsRepository(_dbContext);
                }
                return _sprainDetailsRepository;
            }

        }
        /// <summary>
        /// Its backing field is declared earlier in the field list than this property's position
        /// suggests. The behaviour is the same lazy build.
        /// </summary>
        public IAnamnesisSurgeryRepository AnamnesisSurgeryRepository
        {
            get
            {
                if (_anamnesisSurgeryRepository == null)
                {
                    _anamnesisSurgeryRepository = new AnamnesisSurgeryRepository(_dbContext);
                }
                return _anamnesisSurgeryRepository;
            }
        }

        /// <summary>
        /// Lazy build over the shared context.
        /// </summary>
        public IAnamnesisTreatmentRepository AnamnesisTreatmentRepository
        {
            get
            {
                if (_anamnesisTreatmentRepository == null)
                {
                    _anamnesisTreatmentRepository = new AnamnesisTreatmentRepository(_dbContext);
                }
                return _anamnesisTreatmentRepository;
            }
        }
        /// <summary>
        /// Same lazy pattern.
        /// </summary>
        public IAnamnesisProstheticRepository AnamnesisProstheticRepository
        {
            get
            {
                if (_anamnesisProstheticRepository == null)
                {
                    _anamnesisProstheticRepository = new AnamnesisProstheticRepository(_dbContext);
                }
                return _anamnesisProstheticRepository;
            }
        }
        /// <summary>
        /// Same lazy pattern over the shared context.
        /// </summary>
        public IAnamnesisFractureRepository AnamnesisFractureRepository
        {
            get
            {
                if (_anamnesisFractureRepository == null)
                {
                    _anamnesisFractureRepository = new AnamnesisFractureRepository(_dbContext);
                }
                return _anamnesisFractureRepository;
            }
        }
        /// <summary>
        /// The return type IAnamnesisSprainRespository and the field _anamnesisSprainRespository
        /// are spelled "Respository", while the property and the concrete class
        /// AnamnesisSprainRepository use "Repository".
        /// </summary>
        public IAnamnesisSprainRespository AnamnesisSprainRepository
        {
            get
            {
                if (_anamnesisSprainRespository == null)
                {
                    _anamnesisSprainRespository = new AnamnesisSprainRepository(_dbContext);
                }
                return _anamnesisSprainRespository;
            }
        }
        /// <summary>
        /// ClinicalSignsRepository and ClinicalSignDetailsRepository keep separate cached
        /// instances.
        /// </summary>
        public IClinicalSignsRepository ClinicalSignsRepository
        {
            get
            {
                if (_clinicalSignsRepository == null)
                {
                    _clinicalSignsRepository = new ClinicalSignsRepository(_dbContext);
                }
                return _clinicalSignsRepository;
            }
        }

        /// <summary>
        /// Lazy build over the shared context.
        /// </summary>
        public IClinicalSignDetailsRepository ClinicalSignDetailsRepository
        {
            get
            {
                if (_clinicalSignDetailsRepository == null)
                {
                    _clinicalSignDetailsRepository = new ClinicalSignDetailsRepository(_dbContext);
                }
                return _clinicalSignDetailsRepository;
            }
        }

        /// <summary>
        /// Lazy build. Stored in _anamnesisFootModelRepository.
        /// </summary>
        public IAnamnesisFootModelRepository AnamnesisFootModelRepository
        {
            get
            {
                if (_anamnesisFootModelRepository == null)
                {
                    _anamnesisFootModelRepository = new AnamnesisFootModelRepository(_dbContext);
                }
                return _anamnesisFootModelRepository;
            }
        }
        /// <summary>
        /// Same lazy pattern over the shared context.
        /// </summary>
        public IConsultationMappingRepository ConsultationMappingRepository
        {
            get
            {
                if (_consultationMappingRepository == null)
                {
                    _consultationMappingRepository = new ConsultationMappingRepository(_dbContext);
                }
                return _consultationMappingRepository;
            }
        }

        /// <summary>
        /// Lazy build over the shared context.
        /// </summary>
        public IOrganDetailsRepository OrganDetailsRepository
        {
            get
            {
                if (_organDetailsRepository == null)
                {
                    _organDetailsRepository = new OrganDetailsRepository(_dbContext);
                }
                return _organDetailsRepository;
            }
        }
        /// <summary>
        /// Backed by _clinicalSignFootModelRepository, which has singular "Sign", unlike the
        /// property and class names.
        /// </summary>
        public IClinicalSignsFootModelRepository ClinicalSignsFootModelRepository
        {
            get
            {
                if (_clinicalSignFootModelRepository == null)
                {
                    _clinicalSignFootModelRepository = new ClinicalSignsFootModelRepository(_dbContext);
                }
                return _clinicalSignFootModelRepository;
            }
        }
        /// <summary>
        /// Unlike the properties above, this is a plain auto-property typed object. It is not built
        /// from the context, stays null until a caller assigns it, and Dispose does not touch it.
        /// </summary>
        public object SemioticRepository { get; set; }

        #endregion

        /// <summary>
        /// Returns whatever int the context's SaveChanges returns. It covers changes made through
        /// every repository read from this instance, since they share the context. Calling it after
        /// Dispose dereferences the null _dbContext and throws.
        /// </summary>
        public int Commit()
        {
            return _dbContext.SaveChanges();
        }

        /// <summary>
        /// Standard disposable pattern. disposing is true when called from the public Dispose, and
        /// in that case the managed context is released. The method is virtual so a derived class
        /// can extend the cleanup.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Guards against a second call. Without it, a repeated Dispose would call Dispose on a
            // null _dbContext and throw a NullReferenceException.
            if (!disposed)
            {

                // Managed objects such as the context are released only on the disposing path, not
                // during finalization.
                if (disposing)
                {
                    // Releases the context that all repositories created by this instance share,
                    // so none of them should be used after this point.
                    _dbContext.Dispose();
                    // Clearing the field drops this object's reference to the disposed context.
                    // Any later getter or Commit call then sees null.
                    _dbContext = null;
                }

            }
            // Set after the check whatever disposing was, so every later call to Dispose(bool)
            // skips the release block.
            this.disposed = true;
        }

        public void Dispose()
        {
            // Runs the shared cleanup on the managed path.
            Dispose(true);
            // This class declares no finalizer. The call matters only if a derived class adds one,
            // and it stops the runtime from finalizing an object that has already been cleaned up.
            GC.SuppressFinalize(this);
        }
    }
}
