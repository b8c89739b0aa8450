/*
 * Builds the data layer for each caller: the default provider in Config supplies a type name,
 * connection string and database owner, that type's (string, string) constructor is found once and
 * kept in the ASP.NET cache under "DataProvider", and every call invokes it for a new ISpacesData.
 * The two shorter overloads pass nulls into the four-argument one.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Reflection;
using Spaces.Data;
namespace Spaces
{
    /// <summary>
    /// 持久数据适配器
    /// </summary>
	public abstract class SpacesDataProvider
	{

        /// <summary>
        /// 返回持久数据接口
        /// </summary>
        /// <returns></returns>
		public static ISpacesData Instance()
		{
			// HttpContext.Current is null outside a request, which makes a load failure throw
			// instead of writing a response.
			return Instance(HttpContext.Current, null, null, null);
		}

        /// <summary>
        /// 返回持久数据接口
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static ISpacesData Instance(HttpContext context)
		{
			return Instance(context, null, null, null);
		}

        /// <summary>
        /// 返回持久数据接口
        /// </summary>
        /// <param name="context"></param>
        /// <param name="providerTypeName"></param>
        /// <param name="databaseOwner"></param>
        /// <param name="connectionString"></param>
        /// <returns></returns>
		public static ISpacesData Instance(HttpContext context, string providerTypeName, string databaseOwner, string connectionString)
		{
			Cache cache = HttpRuntime.Cache;

            Type providerType = null;
            Config config = Config.GetConfig();
            Provider provider = config.Providers[config.DefaultProvider];

            // Null arguments fall back to the default provider's attributes; explicit values are
            // kept.
            if (connectionString == null)
            {
                connectionString = provider.Attributes["connectionString"];
            }
            if (databaseOwner == null)
            {
                databaseOwner = provider.Attributes["databaseOwner"];
            }
            if (providerTypeName == null)
            {
                providerTypeName = config.Providers[config.DefaultProvider].Type;
            }

            // After the first load, providerTypeName is ignored until the cache entry is gone.
            if (cache["DataProvider"] == null)
            {
                try
                {
                    providerType = Type.GetType(providerTypeName);
                    // An unknown type name makes providerType null and this line throw into the
                    // catch.
                    cache.Insert("DataProvider", providerType.GetConstructor(new Type[] { typeof(string), typeof(string) }));
                }

                catch
                {
                    if (context != null)
                    {
                        context.Response.Write("数据适配器出现错误！");
                        context.Response.End();
                    }
                    else
                        throw new ApplicationException("不能载入" + config.DefaultProvider);
                }
            }

            // The owner comes before the connection string to fit the constructor's parameter
            // order.
            return (ISpacesData)((ConstructorInfo)cache["DataProvider"]).Invoke(new Object[] { databaseOwner, connectionString });
        }
	}
}
