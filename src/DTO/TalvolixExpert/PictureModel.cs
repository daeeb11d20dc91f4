/*
 * Carries a picture's content as the Data64 string, its content type and length, server paths for
 * the full image and the thumbnail, and update stamps.
 */
using System;

namespace JalneLia.DTO.TalvolixExpert
{
    public class PictureModel
    {
        public PictureModel() { }
        public Nullable<int> DocumentID { get; set; }
        public string FileName { get; set; }
        public string Data64 { get; set; }
        public string ContentType { get; set; }
        public Nullable<int> ContentLength { get; set; }
        public string serverFullSavePath { get; set; }
        public string serverThumbNailPath { get; set; }
        public Nullable<System.DateTime> UpdatedDate { get; set; }
        public Nullable<System.Guid> UpdateBy { get; set; }
    }
}
