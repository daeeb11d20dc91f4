/*
 * Reads every country from the store and returns them as (id, name) pairs sorted by name, with
 * Success; errors are rethrown unchanged.
 */
using JalneLia.Enumerations;
using JalneLia.UnitOfWork;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneLia.Services
{
    public class GlobalListServices
    {
        /// <summary>
        /// Each service instance creates its own unit of work.
        /// </summary>
        UnitOfWork.UnitOfWork _unitOfWork = new UnitOfWork.UnitOfWork();

        public EnumerationUtils.ResponseCode GetCountryList(out List<Tuple<int, string>> countryList)
        {
            try
            {
                var countries = this._unitOfWork.CountryRepository.GetAll();
                countryList = countries.Select(e => new Tuple<int, string>(e.CNT_Id, e.CNT_Name)).OrderBy(e => e.Item2).ToList();
                return EnumerationUtils.ResponseCode.Success;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
