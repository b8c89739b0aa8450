/*
 * FileKeys passes file-key adds and lookups straight to SpacesDataProvider.Instance() and adds no
 * logic of its own. DiskCache chooses an ASP.NET cache and stores objects so that they are dropped
 * when the assembly file holding their type changes.
 */
using System;
using System.Data ;

namespace Spaces
{
	public static class FileKeys
	{
		public static void AddFileKey(FileKey fk )
		{
			SpacesDataProvider.Instance().AddFileKey(fk);
		}

		public static String FileKeyExists(string account,int fileID)
		{
			return SpacesDataProvider.Instance().FileKeyExists(account,fileID); 
		}

		public static DataView FileKeyToFilePath(string key)
		{
			return SpacesDataProvider.Instance().FileKeyToFilePath(key);
		}
	}

	public static class DiskCache
	{

		
		public static System.Web.Caching.Cache Cache(System.Web.HttpContext context){
			return GetCache(context);
		}

		public static System.Web.Caching.Cache Cache(){
			return Cache(SelroRelContext.Current.Context);
		}

		public static void AssemblyCacheDependency(string cacheKey, object obj){
			AssemblyCacheDependency(cacheKey,obj, SelroRelContext.Current.Context);
		}

		public static void AssemblyCacheDependency(string cacheKey, object obj, System.Web.HttpContext context)
		{
			if(cacheKey!=null && obj!=null)
			{
				// The dependency watches the assembly file that defines obj's type, so replacing
				// that file evicts the entry. A null key or null object is skipped silently.
				System.Web.Caching.CacheDependency fileDependency = new System.Web.Caching.CacheDependency(obj.GetType().Assembly.Location);

				Cache().Insert(cacheKey, obj, fileDependency);
			}
		}


		private static System.Web.Caching.Cache GetCache(System.Web.HttpContext context)
		{
			
			// When there is no request context, it falls back to the application-wide
			// HttpRuntime.Cache.
			if(context!=null){
				return context.Cache;
			}else{
				return System.Web.HttpRuntime.Cache;
			}
		}
	}
}
