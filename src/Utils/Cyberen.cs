/*
 * Maps a numeric status code to a CyberenReturn holding the code, a readable message and a success
 * flag. The Codes enum lists the known values, and GetCodeMessage switches on them. Any value not
 * in the enum gives code -1, an empty message and success false.
 */
namespace JalneLia.Utils
{
    public static class Cyberen
    {
        public enum Codes
        {
            Success = 200,
            /// <summary>
            /// NotFound is 204 and still counts as success, with a message saying nothing was
            /// returned.
            /// </summary>
            NotFound = 204,
            ErrorOnCreating = 400,
            LoginFailed = 401,
            InstitutionError = 403,
            NoPatients = 404
        }

        public struct CyberenReturn
        {
            public int Code;
            public string Message;
            /// <summary>
            /// Set true only for 200 and 204.
            /// </summary>
            public bool success;
        }

        public static CyberenReturn GetCodeMessage(int code)
        {
            // Every branch assigns all three fields, which C# requires before an unconstructed
            // local struct can be returned.
            CyberenReturn _cyberenReturn;
            switch (code)
            {
                case (int)Cyberen.Codes.Success:
                    _cyberenReturn.Code = code;
                    _cyberenReturn.Message = "Success";
                    _cyberenReturn.success = true;
                    break;
                case (int)Cyberen.Codes.NotFound:
                    _cyberenReturn.Code = code;
                    _cyberenReturn.Message = "Success but no return";
                    _cyberenReturn.success = true;
                    break;
                case (int)Cyberen.Codes.ErrorOnCreating:
                    _cyberenReturn.Code = code;
                    _cyberenReturn.Message = "Error on creating user";
                    _cyberenReturn.success = false;
                    break;
                case (int)Cyberen.Codes.LoginFailed:
                    _cyberenReturn.Code = code;
                    _cyberenReturn.Message = "Login failed on Cyberen";
                    _cyberenReturn.success = false;
                    break;
                case (int)Cyberen.Codes.InstitutionError:
                    _cyberenReturn.Code = code;
                    _cyberenReturn.Message = "Error with this institution Id in Cyberen";
                    _cyberenReturn.success = false;
                    break;
                case (int)Cyberen.Codes.NoPatients:
                    _cyberenReturn.Code = code;
                    _cyberenReturn.Message = "no patients found";
                    _cyberenReturn.success = false;
                    break;
                // Unknown codes are reported as -1, not as the value passed in.
                default:
                    _cyberenReturn.Code = -1;
                    _cyberenReturn.Message = "";
                    _cyberenReturn.success = false;
                    break;
            }

            return _cyberenReturn;
        }
    }
}
