/*
 * Pairs a list of AnamnesisBlobDetails with a dictionary of byte arrays keyed by long, as one
 * result object.
 */
using System.Collections.Generic;

namespace JalneLia.DTO
{
    public class GetFileResultModel
    {
        public List<AnamnesisBlobDetails> AnamnesisBlobDetailsList { get; set; }
        public Dictionary<long, byte[]> ByteList { get; set; }

        public GetFileResultModel()
        {

        }

        /// <summary>
        /// Stores the references passed in; later changes to those collections show through this
        /// model.
        /// </summary>
        public GetFileResultModel(List<AnamnesisBlobDetails> blobList, Dictionary<long, byte[]> byteList)
        {
            AnamnesisBlobDetailsList = blobList;
            ByteList = byteList;
        }
    }
}
