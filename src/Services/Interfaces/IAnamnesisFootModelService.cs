/*
 * Foot-model contract that returns a ResponseCode and puts any new id or URL in out parameters;
 * the URL and delete calls take anmId and a type string.
 */
using JalneLia.DTO;
using JalneLia.Enumerations;
using System.Net.Http;

namespace JalneLia.Services.Interfaces
{
    public interface IAnamnesisFootModelService
    {
        EnumerationUtils.ResponseCode CreateFootModelIntuitim(AnamnesisFootModel footModel, out long anmFootModelId);
        EnumerationUtils.ResponseCode CreateIntuitimURL(long anmId, string type, out string url);
        EnumerationUtils.ResponseCode DeleteAnamnesisFootModel(long anmId, string type);
    }
 }
