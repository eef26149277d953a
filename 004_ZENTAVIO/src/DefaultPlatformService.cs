/*
 * Hands out one file-based data provider per service, so every caller shares its player cache.
 */
using UnityEngine;
namespace ZENTAVIO{
	public class DefaultPlatformService:BasePlatformService
	{
		private FilePlatformServiceDataProvider fileProvider=new FilePlatformServiceDataProvider();

		public override BasePlatformServiceDataProvider GetPlatformServiceDataProvider ()
		{
			return fileProvider;
		}
	}
}
