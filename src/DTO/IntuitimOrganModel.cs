/*
 * Plain classes with public fields: patient coordinate lists, and business entries each holding a
 * name, a computed string and a result with proximity codes and distances.
 */
using System;
using System.Collections.Generic;

namespace JalneLia.DTO
{
    public class IntuitimOrganModel
    {
        public List<coordinates> patient;
        public List<Intutimdetails> business;
    }
    public class coordinates
    {
        /// <summary>
        /// Each inner list holds the doubles of one point.
        /// </summary>
        public List<List<Double>> points;
        public string name;
    }
    public class resultdata
    {
        public List<proximity> Proximity;
    }
    public class proximity
    {
        public string code;
        /// <summary>
        /// An int, so it defaults to 0 when not set.
        /// </summary>
        public int distance;

    }
    public class Intutimdetails
    {
        public string name;
        public string computed;
        public resultdata result;

    }
}
