// Stand-in for the Unity engine's Resources (UnityEngine): there are no resource files, so Load gives a
// blank object of the asked type named after the path.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
			asset.name = Path.GetFileName(path);
			return asset;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}
}
