/*
 * Gives callers a typed WCF client for a remote SOAP patient service. Each operation method
 * forwards its arguments unchanged to the channel that ClientBase builds from the endpoint chosen
 * by the constructor, and returns the service's string reply. Every operation has a blocking form
 * and a Task-returning form with the same parameters. The patient operations take a login and
 * password on every call instead of holding a session on the client; GetReturnCodes is the only
 * call without them. Errors raised by the channel or the service reach the caller unchanged, since
 * no method catches anything.
 */
using System.Threading.Tasks;

namespace JalneLia.ServiceCyberen
{
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these one-line forwarders. The constructors
    /// only pass an endpoint configuration name, an address or a binding on to ClientBase, so the
    /// binding overload does not depend on an endpoint section in configuration.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class FendeLixWsSoapClient : global::System.ServiceModel.ClientBase<FendeLixWsSoap>, FendeLixWsSoap
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FendeLixWsSoapClient"/> class.
        /// </summary>
        public FendeLixWsSoapClient()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FendeLixWsSoapClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">Configuration name</param>
        public FendeLixWsSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FendeLixWsSoapClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">Configuration name</param>
        /// <param name="remoteAddress">Remote Address</param>
        public FendeLixWsSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FendeLixWsSoapClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">Configuration name</param>
        /// <param name="remoteAddress">Remote Address</param>
        public FendeLixWsSoapClient(string endpointConfigurationName, global::System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FendeLixWsSoapClient"/> class.
        /// </summary>
        /// <param name="binding">The binding</param>
        /// <param name="remoteAddress">Remote Address</param>
        public FendeLixWsSoapClient(global::System.ServiceModel.Channels.Binding binding, global::System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// patientJson_ is passed through as text with no checks here, and the reply string is
        /// returned exactly as the channel delivers it.
        /// </summary>
        public string CreatePatient(string login_, string password_, string patientJson_)
        {
            return base.Channel.CreatePatient(login_, password_, patientJson_);
        }

        /// <summary>
        /// Task form of CreatePatient: the task completes with the same reply string, so awaiting
        /// it does not block the calling thread.
        /// </summary>
        public System.Threading.Tasks.Task<string> CreatePatientAsync(string login_, string password_, string patientJson_)
        {
            return base.Channel.CreatePatientAsync(login_, password_, patientJson_);
        }

        /// <summary>
        /// Takes the same search fields as GetPatients. Every value except the institution id
        /// travels as a string, birthdate_ included, so the caller must format dates before the
        /// call.
        /// </summary>
        public string Exists(string login_, string password_, int institutionId_, string name_, string firstname_, string patientReference_, string birthdate_, string fileReference_, string country_)
        {
            return base.Channel.Exists(login_, password_, institutionId_, name_, firstname_, patientReference_, birthdate_, fileReference_, country_);
        }

        public System.Threading.Tasks.Task<string> ExistsAsync(string login_, string password_, int institutionId_, string name_, string firstname_, string patientReference_, string birthdate_, string fileReference_, string country_)
        {
            return base.Channel.ExistsAsync(login_, password_, institutionId_, name_, firstname_, patientReference_, birthdate_, fileReference_, country_);
        }

        /// <summary>
        /// Lists patients for one institution by its integer id; no name or reference filters are
        /// sent.
        /// </summary>
        public string GetAllPatients(string login_, string password_, int institutionId_)
        {
            return base.Channel.GetAllPatients(login_, password_, institutionId_);
        }

        public System.Threading.Tasks.Task<string> GetAllPatientsAsync(string login_, string password_, int institutionId_)
        {
            return base.Channel.GetAllPatientsAsync(login_, password_, institutionId_);
        }

        /// <summary>
        /// Takes no arguments, so its reply depends only on the service.
        /// </summary>
        public string GetReturnCodes()
        {
            return base.Channel.GetReturnCodes();
        }

        public System.Threading.Tasks.Task<string> GetReturnCodesAsync()
        {
            return base.Channel.GetReturnCodesAsync();
        }

        /// <summary>
        /// Looks up a single patient by the service's integer id instead of by the search fields.
        /// </summary>
        public string GetPatientById(string login_, string password_, int id_)
        {
            return base.Channel.GetPatientById(login_, password_, id_);
        }

        public System.Threading.Tasks.Task<string> GetPatientByIdAsync(string login_, string password_, int id_)
        {
            return base.Channel.GetPatientByIdAsync(login_, password_, id_);
        }

        /// <summary>
        /// Takes the same nine arguments as Exists, in the same order. Swapping name_ and
        /// firstname_ still compiles, because both are strings.
        /// </summary>
        public string GetPatients(string login_, string password_, int institutionId_, string name_, string firstname_, string patientReference_, string birthdate_, string fileReference_, string country_)
        {
            return base.Channel.GetPatients(login_, password_, institutionId_, name_, firstname_, patientReference_, birthdate_, fileReference_, country_);
        }

        public System.Threading.Tasks.Task<string> GetPatientsAsync(string login_, string password_, int institutionId_, string name_, string firstname_, string patientReference_, string birthdate_, string fileReference_, string country_)
        {
            return base.Channel.GetPatientsAsync(login_, password_, institutionId_, name_, firstname_, patientReference_, birthdate_, fileReference_, country_);
        }

        /// <summary>
        /// Same shape as CreatePatient; only the operation invoked on the channel differs.
        /// </summary>
        public string SavePatient(string login_, string password_, string patientJson_)
        {
            return base.Channel.SavePatient(login_, password_, patientJson_);
        }

        public System.Threading.Tasks.Task<string> SavePatientAsync(string login_, string password_, string patientJson_)
        {
            return base.Channel.SavePatientAsync(login_, password_, patientJson_);
        }

        /// <summary>
        /// Needs both the institution id and the patient id. Both are int parameters, so passing
        /// them in the wrong order still compiles.
        /// </summary>
        public string DeletePatient(string login_, string password_, int institutionId_, int patientId_)
        {
            return base.Channel.DeletePatient(login_, password_, institutionId_, patientId_);
        }

        public System.Threading.Tasks.Task<string> DeletePatientAsync(string login_, string password_, int institutionId_, int patientId_)
        {
            return base.Channel.DeletePatientAsync(login_, password_, institutionId_, patientId_);
        }
    }
}
