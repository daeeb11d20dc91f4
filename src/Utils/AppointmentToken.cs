/*
 * Builds the next appointment token for a date, in the form yyyyMMdd_ followed by a letter and
 * five digits, continuing from the last issued token when that token carries the same date. A
 * token is built only when InstitutionServices.GetInstitutionNameByIds returns 0 and gives back a
 * dictionary. Otherwise the empty string is returned. The looked-up institution name is read but
 * never enters the token.
 */
using JalneLia.DTO;
using JalneLia.Services;
using System;
using System.Collections.Generic;

namespace JalneLia.Utils
{
    public class AppointmentToken
    {
        public static string GenerateToken(string lastToken, int insId, Guid token, DateTime appointmentDate)
        {
            InstitutionServices institutionServices = new InstitutionServices();
            string strToken = "";
            string strMonth;
            string strDay;
            List<int> institutionIds = new List<int>() { insId };
            Dictionary<int, string> institutionNames = new Dictionary<int, string>();
            if (institutionServices.GetInstitutionNameByIds(institutionIds, token, out institutionNames) == 0)
            {
                if (institutionNames != null)
                {
                    // The indexer throws KeyNotFoundException if the returned dictionary has no
                    // entry for insId.
                    string institutionName = institutionNames[insId];

                    // Month and day are zero-padded to two digits, so March becomes "03" and the
                    // date part is always eight characters.
                    strMonth = (appointmentDate.Month >= 10) ? appointmentDate.Month.ToString() : "0" + appointmentDate.Month.ToString();
                    strDay = (appointmentDate.Day >= 10) ? appointmentDate.Day.ToString() : "0" + appointmentDate.Day.ToString();

                    string strDate = appointmentDate.Year.ToString() + strMonth + strDay;

                    // An empty last token starts the day at A00000. Otherwise, the eight
                    // characters starting 15 from the end are the date part of a token ending
                    // "yyyyMMdd_A00042", and they are compared with the new date.
                    if (lastToken == "")
                        strToken = strDate + "_A00000";
                    else if (lastToken.Substring(lastToken.Length - 15, 8) == strDate)
                    {
                        // The last six characters are the letter plus five digits, for example
                        // "A00042".
                        strToken = lastToken.Substring(lastToken.Length - 6, 6);

                        char charLetter = strToken.Substring(0, 1).ToCharArray()[0];
                        string strNumber = strToken.Substring(1, strToken.Length - 1);
                        // After 99999 the letter advances and the number restarts: A99999 becomes
                        // B00000.
                        if (Convert.ToInt32(strNumber) == 99999)
                        {
                            charLetter = Convert.ToChar(charLetter + 1);
                            strToken = strDate + "_" + charLetter.ToString() + "00000";
                        }
                        else
                        {
                            // Each branch pads the incremented number back to five digits, so 42
                            // becomes "00043" and 9999 becomes "10000".
                            if ((Convert.ToInt32(strNumber) + 1) < 10)
                                strNumber = "0000" + (Convert.ToInt32(strNumber) + 1).ToString();

                            else if ((Convert.ToInt32(strNumber) + 1) >= 10 && (Convert.ToInt32(strNumber) + 1) < 100)
                                strNumber = "000" + (Convert.ToInt32(strNumber) + 1).ToString();

                            else if ((Convert.ToInt32(strNumber) + 1) >= 100 && (Convert.ToInt32(strNumber) + 1) < 1000)
                                strNumber = "00" + (Convert.ToInt32(strNumber) + 1).ToString();

                            else if ((Convert.ToInt32(strNumber) + 1) >= 1000 && (Convert.ToInt32(strNumber) + 1) < 10000)
                                strNumber = "0" + (Convert.ToInt32(strNumber) + 1).ToString();

                            else if ((Convert.ToInt32(strNumber) + 1) >= 10000)
                                strNumber = (Convert.ToInt32(strNumber) + 1).ToString();

                            strToken = strDate + "_" + charLetter.ToString() + strNumber;
                        }
                    }
                    else
                    {
                        // A last token from a different date restarts the sequence at A00000 for
                        // the new date.
                        strToken = strDate + "_A00000";
                    }
                }
            }

            return strToken;
        }
    }
}
