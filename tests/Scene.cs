using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// the scripts keep singletons: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Scene
{
	// the scene that the example builds, over a temporary copy of the streaming assets.
	public static Host New(string password = "")
	{
		string root = AppContext.BaseDirectory;
		// Climbs from the test binaries to the folder that holds the sources.
		while (!Directory.Exists(Path.Combine(root, "src/Assets/StreamingAssets")))
			root = Path.GetDirectoryName(root);
		// A fresh copy for each scene, so one test's saves reach neither the sources nor another
		// test.
		Application.streamingAssetsPath = Directory.CreateTempSubdirectory().FullName;
		Directory.CreateDirectory(Application.streamingAssetsPath + "/speakeasy");
		File.Copy(root + "/src/Assets/StreamingAssets/speakeasy/default.json", Application.streamingAssetsPath + "/speakeasy/default.json");
		return new Host(password);
	}

	// what the screen shows at path, null when nothing.
	public static string Shows(this Host host, string path) => host.Screen().TryGetValue(path, out string text) ? text : null;

	public static string[] Children(Transform parent) => Enumerable.Range(0, parent.childCount).Select(x => parent.GetChild(x).gameObject.name).ToArray();
}
