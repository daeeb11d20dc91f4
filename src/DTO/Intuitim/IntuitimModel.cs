/*
 * Public-field data classes that nest into one tree: an IntuitimAPIObject holds BusinessObject
 * items, each holding a ResultObject whose Proximity list holds ProximityObject entries with a
 * distance and a code.
 */
using System.Collections.Generic;

namespace JalneLia.DTO.Intuitim
{
    public class ProximityObject
    {
        public int distance;
        public string code;
    }
    public class ResultObject
    {
        public List<ProximityObject> Proximity;
    }
    public class BusinessObject
    {
        public ResultObject result;
        public string computed;
        public string name;
    }
    public class IntuitimAPIObject
    {
        public string _id;
        public string expiration;
        public string token;
        public string id;
        public int __v;
        public List<BusinessObject> business;
    }
}
