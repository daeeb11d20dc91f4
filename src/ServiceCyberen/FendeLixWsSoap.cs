using System.ServiceModel;
using System.Threading.Tasks;
using System.CodeDom.Compiler;

namespace JalneLia.ServiceCyberen
{
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(ConfigurationName = "ServiceCyberen.FendeLixWsSoap")]
    public interface FendeLixWsSoap
    {

        [OperationContractAttribute(Action = "http://tempuri.org/CreatePatient", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        string CreatePatient(string login_, string password_, string patientJson_);

        [OperationContractAttribute(Action = "http://tempuri.org/CreatePatient", ReplyAction = "*")]
        Task<string> CreatePatientAsync(string login_, string password_, string patientJson_);

        [OperationContractAttribute(Action = "http://tempuri.org/Exists", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        string Exists(string login_, string password_, int institutionId_, string name_, string firstname_, string patientReference_, string birthdate_, string fileReference_, string country_);

        [OperationContractAttribute(Action = "http://tempuri.org/Exists", ReplyAction = "*")]
        Task<string> ExistsAsync(string login_, string password_, int institutionId_, string name_, string firstname_, string patientReference_, string birthdate_, string fileReference_, string country_);

        [OperationContractAttribute(Action = "http://tempuri.org/GetAllPatients", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        string GetAllPatients(string login_, string password_, int institutionId_);

        [OperationContractAttribute(Action = "http://tempuri.org/GetAllPatients", ReplyAction = "*")]
        Task<string> GetAllPatientsAsync(string login_, string password_, int institutionId_);

        [OperationContractAttribute(Action = "http://tempuri.org/GetReturnCodes", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        string GetReturnCodes();

        [OperationContractAttribute(Action = "http://tempuri.org/GetReturnCodes", ReplyAction = "*")]
        Task<string> GetReturnCodesAsync();

        [OperationContractAttribute(Action = "http://tempuri.org/GetPatientById", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        string GetPatientById(string login_, string password_, int id_);

        [OperationContractAttribute(Action = "http://tempuri.org/GetPatientById", ReplyAction = "*")]
        Task<string> GetPatientByIdAsync(string login_, string password_, int id_);

        [OperationContractAttribute(Action = "http://tempuri.org/GetPatients", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        string GetPatients(string login_, string password_, int institutionId_, string name_, string firstname_, string patientReference_, string birthdate_, string fileReference_, string country_);

        [OperationContractAttribute(Action = "http://tempuri.org/GetPatients", ReplyAction = "*")]
        Task<string> GetPatientsAsync(string login_, string password_, int institutionId_, string name_, string firstname_, string patientReference_, string birthdate_, string fileReference_, string country_);

        [OperationContractAttribute(Action = "http://tempuri.org/SavePatient", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        string SavePatient(string login_, string password_, string patientJson_);

        [OperationContractAttribute(Action = "http://tempuri.org/SavePatient", ReplyAction = "*")]
        Task<string> SavePatientAsync(string login_, string password_, string patientJson_);

        [OperationContractAttribute(Action = "http://tempuri.org/DeletePatient", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        string DeletePatient(string login_, string password_, int institutionId_, int patientId_);

        [OperationContractAttribute(Action = "http://tempuri.org/DeletePatient", ReplyAction = "*")]
        Task<string> DeletePatientAsync(string login_, string password_, int institutionId_, int patientId_);
    }
}
