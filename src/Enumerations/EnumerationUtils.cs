/*
 * Groups the program's enums as nested types of one class, so callers write names such as
 * EnumerationUtils.Role. Most enums pin explicit numbers, which matters wherever values are stored
 * or sent as integers. The FAOS and SF12 sign enums use default numbering from zero in declaration
 * order, so their numbers shift if members are reordered. CrudResult is a data contract, so
 * serializers carry it by member name.
 */
using System.Runtime.Serialization;

namespace JalneLia.Enumerations
{
    public class EnumerationUtils
    {
        #region "Enumeration"

        /// <summary>
        /// Numbering starts at 0, so default(Application) is PatientWeb.
        /// </summary>
        public enum Application
        {
            PatientWeb = 0,
            Expert = 1,
            BackOffice = 2
        }

        /// <summary>
        /// Numbering starts at 1, so a default or unset value of 0 matches no member.
        /// </summary>
        public enum AppointmentStatus
        {
            New = 1,
            Confirmed = 2,
            Cancelled = 3,
            Completed = 4
        }

        /// <summary>
        /// Numbering starts at 1; 0 names no status.
        /// </summary>
        public enum CaseStatus
        {
            New = 1,
            In_Progress = 2,
            Closed = 3
        }

        /// <summary>
        /// Numbering starts at 1; 0 names no status.
        /// </summary>
        public enum ConsentStatus
        {
            Open = 1,
            Approved = 2,
            Rejected = 3
        }

        /// <summary>
        /// The fixed contract name, together with [EnumMember] on each member, makes serializers
        /// write the member name, so renaming a member changes the serialized form. Implicit values
        /// run from Error = 0 to CircularReference = 7, so default(CrudResult) is Error.
        /// </summary>
        [DataContract(Name = "CrudResult")]
        public enum CrudResult
        {
            [EnumMember]
            Error,

            [EnumMember]
            Success,

            [EnumMember]
            Denied,

            [EnumMember]
            EmptyValue,

            [EnumMember]
            ContextError,

            [EnumMember]
            CurrentUser,

            [EnumMember]
            Doobloon,

            [EnumMember]
            CircularReference
        }


        /// <summary>
        /// Implicit values 0 to 16 follow declaration order, so inserting or moving a member
        /// renumbers every member after it.
        /// </summary>
        public enum FAOSDailyLifeSigns
        {
            SIG_UNIQUEID_FAOS_FUNCTIONS_DESCENDING_STAIRS,
            SIG_UNIQUEID_FAOS_FUNCTIONS_ASCENDING_STAIRS,
            SIG_UNIQUEID_FAOS_FUNCTIONS_RISINGFROM_SITTING,
            SIG_UNIQUEID_FAOS_FUNCTIONS_STANDING,
            SIG_UNIQUEID_FAOS_FUNCTIONS_BENDING_TO_FLOOR,
            SIG_UNIQUEID_FAOS_FUNCTIONS_WALKING_ON_FLAT_SURFACE,
            SIG_UNIQUEID_FAOS_FUNCTIONS_GETTING_INOUT_CAR,
            SIG_UNIQUEID_FAOS_FUNCTIONS_SHOPPING,
            SIG_UNIQUEID_FAOS_FUNCTIONS_PUTTING_ON_SOCKS,
            SIG_UNIQUEID_FAOS_FUNCTIONS_RISING_FORM_BED,
            SIG_UNIQUEID_FAOS_FUNCTIONS_PUTTING_OFF_SOCKS,
            SIG_UNIQUEID_FAOS_FUNCTIONS_LYING_IN_BED,
            SIG_UNIQUEID_FAOS_FUNCTIONS_GETTING_ONOFF_BATH,
            SIG_UNIQUEID_FAOS_FUNCTIONS_SITTING,
            SIG_UNIQUEID_FAOS_FUNCTIONS_GETTING_ONOFF_TOILET,
            SIG_UNIQUEID_FAOS_FUNCTIONS_HEAVY_DOMESTIC_DUTIES,
            SIG_UNIQUEID_FAOS_FUNCTIONS_LIGHT_DOMESTIC_DUTIES
        }
        /// <summary>
        /// Implicit values 0 to 6 in declaration order.
        /// </summary>
        public enum FAOSOtherSymptomsSigns
        {
            SIG_UNIQUEID_FAOS_SYMPTOMS_GRINDING_OTHER,
            SIG_UNIQUEID_FAOS_SYMPTOMS_CATCH_HANG,
            SIG_UNIQUEID_FAOS_SYMPTOMS_STRAIGHTEN,
            SIG_UNIQUEID_FAOS_SYMPTOMS_FULLYBEND,
            SIG_UNIQUEID_FAOS_SYMPTOMS_SWELLING,
            SIG_UNIQUEID_FAOS_SYMPTOMS_AFTER_WAKENING,
            SIG_UNIQUEID_FAOS_SYMPTOMS_AFTER_SITTING_LYING_RESTING
        }
        /// <summary>
        /// Implicit values 0 to 8 in declaration order; unlike the other FAOS groups, member names
        /// have no FAOS segment.
        /// </summary>
        public enum FAOSPainSigns
        {
            SIG_UNIQUEID_PAIN_FREQUENCY,
            SIG_UNIQUEID_PAIN_TWISTING,
            SIG_UNIQUEID_PAIN_STRETCHING,
            SIG_UNIQUEID_PAIN_BENDING,
            SIG_UNIQUEID_PAIN_WALKING,
            SIG_UNIQUEID_PAIN_UPSTAIRS,
            SIG_UNIQUEID_PAIN_IN_BED,
            SIG_UNIQUEID_PAIN_SITTING,
            SIG_UNIQUEID_PAIN_STANDING
        }

        /// <summary>
        /// Implicit values 0 to 3 in declaration order.
        /// </summary>
        public enum FAOSQualitySigns
        {
            SIG_UNIQUEID_FAOS_QUALITY_HOW_OFTEN,
            SIG_UNIQUEID_FAOS_QUALITY_HOW_MODIFIED_LIFESTYLE,
            SIG_UNIQUEID_FAOS_QUALITY_HOW_TROUBLED_CONFIDENCE,
            SIG_UNIQUEID_FAOS_QUALITY_HOW_MUCH_DIFFICULTY
        }


        /// <summary>
        /// Implicit values 0 to 4 in declaration order.
        /// </summary>
        public enum FAOSSportsSigns
        {
            SIG_UNIQUEID_FAOS_ACTIVITY_SQUATTING,
            SIG_UNIQUEID_FAOS_ACTIVITY_RUNNING,
            SIG_UNIQUEID_FAOS_ACTIVITY_JUMPING,
            SIG_UNIQUEID_FAOS_ACTIVITY_TWISTING_PIVOTING,
            SIG_UNIQUEID_FAOS_ACTIVITY_KNEELING
        }

        /// <summary>
        /// Starts at 1, so 0 is not a gender value.
        /// </summary>
        public enum Gender
        {
            Male = 1,
            Female = 2
        }

        /// <summary>
        /// Shares PatientWeb = 0 and Expert = 1 with Application, but the two are separate types,
        /// so converting between them needs an explicit cast through int.
        /// </summary>
        public enum LicenceFeature
        {
            PatientWeb = 0,
            Expert = 1,
            Simulation3D = 2
        }

        public enum LicenceType
        {
            Institution = 0,
            Insurance = 1
        }

        /// <summary>
        /// Paid is 0, so default(PaymentStatus) reads as Paid rather than Not_Paid.
        /// </summary>
        public enum PaymentStatus
        {
            Paid = 0,
            Not_Paid = 1,
            Partially_Paid = 2
        }

        /// <summary>
        /// Codes 0 to 20 are contiguous, with Success = 0. Any other integer still casts to this
        /// type but names no member, so Enum.IsDefined is needed to tell the two apart.
        /// </summary>
        public enum ResponseCode
        {
            Success = 0,
            LoginDoesNotExist = 1,
            WrongPassword = 2,
            CanLoginWithoutLicense = 3,
            CanNotLoginToThisApplication = 4,
            SelectLicenseForLogin = 5,
            NoLicenseFoundForThisUser = 6,
            MaximumUserCountHasReachedForLicense = 7,
            DataNotFound = 8,
            DataAlreadyExists = 9,
            ServiceUnavailable = 10,
            InternalServerError = 11,
            InvalidHeader = 12,
            DataPartiallyUnavailable = 13,
            FailedToUpdateDB = 14,
            InUseAndCannotDeleted = 15,
            UnKnownError = 16,
            UserExistsInCurrentInstitution = 17,
            UserExistsInAnotherInstitution = 18,
            MinimumScoreNotAchieved = 19,
            MaximumScoreExceeded = 20
        }

        /// <summary>
        /// One explicit number per permission, from 0 to 42. A new right needs a fresh number so
        /// that existing values keep their meaning.
        /// </summary>
        public enum Right
        {
            ViewPatientList = 0,
            AddPatient = 1,
            RemovePatient = 2,
            ViewCaseList = 3,
            CreateCase = 4,
            RemoveCase = 5,
            AddSign = 6,
            RemoveSign = 7,
            CreateReport = 8,
            ViewReport = 9,
            DiagnoseCase = 10,
            Simulation3D = 11,
            UseTemplates = 12,
            SendForSecondOpinion = 13,
            CreateConsent = 14,
            ApproveRejectConsent = 15,
            RemoveConsent = 16,
            ViewAppointments = 17,
            CreateAppointments = 18,
            ResheduleAppointments = 19,
            ConfirmCancelAppointments = 20,
            CompleteAppointments = 21,
            RemoveAppointment = 22,
            CreateInstitution = 23,
            ViewInstitutionList = 24,
            RemoveInstitution = 25,
            MapUsersToInstitution = 26,
            CreateLicence = 27,
            ViewLiscenceList = 28,
            RemoveLicence = 29,
            MapUsersToLicence = 30,
            CreateUsers = 31,
            ViewUserList = 32,
            RemoveUser = 33,
            CreateRole = 34,
            ViewRoleList = 35,
            RemoveRole = 36,
            ExpertVersionAdmin = 37,
            ExpertWrite = 38,
            ExpertRead = 39,
            ViewCaseSideBar = 40,
            ViewConsentSideBar = 41,
            ViewTemplateSideBar = 42
        }

        /// <summary>
        /// Values 0 to 6; Doctor is 0 and therefore the default.
        /// </summary>
        public enum Role
        {
            Doctor = 0,
            DoctorExpert = 1,
            DataNurse = 2,
            Secretary = 3,
            Patient = 4,
            BackOfficeAdmin = 5,
            BackOfficeUser = 6
        }

        /// <summary>
        /// Implicit values 0 to 11 in declaration order.
        /// </summary>
        public enum SF12Signs
        {
            SIG_UNIQUEID_HEALTH_STATUS,
            SIG_UNIQUEID_HEALTH_LIMIT_MODERATE_ACTIVITIES,
            SIG_UNIQUEID_HEALTH_LIMIT_STAIRS,
            SIG_UNIQUEID_HEALTH_ACCOMPLISH_LESS,
            SIG_UNIQUEID_HEALTH_LIMIT_ACTIVITIES,
            SIG_UNIQUEID_HEALTH_EMOTION_ACCOMPLISH,
            SIG_UNIQUEID_HEALTH_EMOTION_CAREFULLY,
            SIG_UNIQUEID_HEALTH_HOW_MUCH_PAIN,
            SIG_UNIQUEID_HEALTH_CALM,
            SIG_UNIQUEID_HEALTH_ENERGY,
            SIG_UNIQUEID_HEALTH_DEPRESSED,
            SIG_UNIQUEID_HEALTH_HOW_MUCH_PHYSICAL
        }

        /// <summary>
        /// Numbering starts at 1; the status stages run from New = 1 to Closed = 4.
        /// </summary>
        public enum SecondOpinionStatus
        {
            New = 1,
            ContactedDoctor = 2,
            SecondOpinionReceived = 3,
            Closed = 4
        }

        /// <summary>
        /// Add, Update and Delete are 1 to 3. Inside EnumerationUtils, the bare name Type refers to
        /// this enum and not to System.Type.
        /// </summary>
        public enum Type
        {
            Add = 1,
            Update = 2,
            Delete = 3
        }

        #endregion
    }
}
