using System;
using System.Data.SQLite;

namespace JalneLia
{
    /// <summary>
    /// EntityFunctions.AddMinutes as the SQLite EF6 provider names it in SQL. The date comes and
    /// goes as text in the connection's own datetime format, so comparisons with stored dates hold.
    /// </summary>
    [SQLiteFunction(Name = "AddMinutes", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class SQLiteAddMinutes : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[0] is DBNull || args[1] is DBNull) return null;
            return SQLiteConvert.ToDateTime(args[0].ToString()).AddMinutes(Convert.ToDouble(args[1]));
        }
    }

    /// <summary>
    /// EntityFunctions.TruncateTime, in the same way: the date at midnight.
    /// </summary>
    [SQLiteFunction(Name = "TruncateTime", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class SQLiteTruncateTime : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[0] is DBNull) return null;
            return SQLiteConvert.ToDateTime(args[0].ToString()).Date;
        }
    }
}
