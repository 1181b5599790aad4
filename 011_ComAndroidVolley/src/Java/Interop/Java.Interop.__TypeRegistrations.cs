/*
 * Maps Java classes in the com/android/volley package to managed types: RegisterPackages hands the
 * type manager a lookup callback, which builds its mapping table on its first call and resolves
 * names through Lookup.
 */
using System;

namespace Java.Interop {

	partial class __TypeRegistrations {

		static string[] package_com_android_volley_mappings;

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (
					new string[]{
						"com/android/volley",
					},
					new Converter<string, Type>[]{
						lookup_com_android_volley_package,
					});
		}

		static Type Lookup (string[] mappings, string javaType)
		{
			string managedType = TypeManager.LookupTypeMapping (mappings, javaType);
			// An unmapped Java name yields null instead of attempting a type load.
			if (managedType == null)
				return null;
			return Type.GetType (managedType);
		}

		static Type lookup_com_android_volley_package (string klass)
		{
			if (package_com_android_volley_mappings == null) {
				package_com_android_volley_mappings = new string[]{
					"com/android/volley/Cache$Entry:Com.Android.Volley.CacheEntry",
				};
			}

			return Lookup (package_com_android_volley_mappings, klass);
		}
	}
}
