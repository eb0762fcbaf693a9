using System.IO;
using System.Text.Json;

using UnityEngine;

namespace core.system.io {
	/// <summary>
	/// The app's three storage folders (created on use, no trailing slash) and small object files.
	/// </summary>
	public static class FileKit {
		public static string documentPath { get { return folder(Application.persistentDataPath + "/Documents"); } }
		public static string libraryPath { get { return folder(Application.persistentDataPath + "/Library"); } }
		public static string cachesPath { get { return folder(Application.temporaryCachePath + "/Caches"); } }

		static string folder(string path) {
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>
		/// A missing, unreadable or corrupt file gives default(T).
		/// </summary>
		public static T load<T>(string path) {
			try {
				return JsonSerializer.Deserialize<T>(File.ReadAllText(path));
			} catch (System.Exception) {
				return default(T);
			}
		}

		/// <summary>
		/// Writes a temporary file beside the target, then renames it over the target.
		/// </summary>
		public static void save<T>(string path, T obj) {
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(obj));
			File.Move(path + ".tmp", path, true);
		}
	}
}
