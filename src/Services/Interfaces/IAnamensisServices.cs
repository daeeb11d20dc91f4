/*
 * Service contract for anamnesis records and their files. Every method reports an
 * EnumerationUtils.ResponseCode; where data comes back, it arrives through out parameters, or
 * through a Task for the upload.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace JalneLia.Services.Interfaces
{
    public interface IAnamensisServices
    {
        /// <summary>
        /// The new id comes back through the nullable out parameter because the return value
        /// carries the response code.
        /// </summary>
        EnumerationUtils.ResponseCode CreateAnamnesis(AnamnesisModel anamnesis, out long? anamensisId);
        EnumerationUtils.ResponseCode GetAnamnesis(long? anamnesisId, long? patientId, out List<AnamnesisModel> anamnesisList);
        EnumerationUtils.ResponseCode EditAnamnesis(AnamnesisModel anamnesis, long anamnesisId);
        EnumerationUtils.ResponseCode SaveAnamnesisBlobDetails(AnamnesisBlobDetails anamnesisBlobDetails);
        EnumerationUtils.ResponseCode DownloadFile(long? patientId, long? anamnesisId, int? blobType, out GetFileResultModel resultModel);
        /// <summary>
        /// This is the only asynchronous member. It takes the raw HttpRequestMessage, and its
        /// response code is available only once the Task completes.
        /// </summary>
        Task<EnumerationUtils.ResponseCode> FileUploadInAnamnesis(HttpRequestMessage request, long anamnesisId, int blobType, string signUniqueId);
        EnumerationUtils.ResponseCode GetAnamnesisListForConsultationMapping(int? caseId, int patientId, out List<AnamnesisModel> anamnesisList);
        EnumerationUtils.ResponseCode CheckAnamnesisByAnmId(long? patientId, long anamnesisId);
        EnumerationUtils.ResponseCode DeleteBlob(int? fileId, int? anamnesisId);
        EnumerationUtils.ResponseCode GetSF12Scores(long anmId, string token, out Dictionary<string, double> result);
    }
}
