/*
 * Declares class 站点, which holds no state and only an empty constructor.
 */
using System.Data.OleDb;

namespace AccessDataProvider
{
    public class 站点
    {
        public 站点()
        {
        }
    }
}
