namespace JalneLia.Services
{
    public class SignAttr
    {
        public string SIG_ID { get; set; }

        public string SVA_ID { get; set; }

        public SignAttr(string sigId, string svaId)
        {
            SIG_ID = sigId;
            SVA_ID = svaId;
        }

        public override string ToString() {
            // Null parts become empty text, so a null SVA_ID with SIG_ID "A" gives "A@".
            return SIG_ID+"@"+SVA_ID;
        }

    }
}
