using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace GARRETRA
{
	public static class SerializationManager
	{
		/// <summary>
		/// The root is resolved once, when the class is first used.
		/// </summary>
		private static string _root = Application.persistentDataPath + "/";
		private static string _ext = ".dat";

		/// <summary>
		/// Save the specified fileName and data.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <param name="data">Data.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static void Save<T>(string fileName, T data)
		{
			BinaryFormatter formatter = new BinaryFormatter ();
			// Create truncates any existing file, so each save replaces the whole previous
			// content.
			FileStream file = File.Create (_root + fileName + _ext);
			formatter.Serialize (file, data);
			file.Close ();
			Debug.LogFormat ("Save File {0} Success", fileName);
		}

		/// <summary>
		/// Load the specified fileName.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T Load<T>(string fileName)
		{
			// A missing file logs an error and returns default(T): null for reference types and
			// zero values for structs. Callers must handle that result.
			if (File.Exists (_root + fileName + _ext)) 
			{
				BinaryFormatter formatter = new BinaryFormatter ();
				FileStream file = File.Open (_root + fileName + _ext, FileMode.Open);
				// The cast throws if the file holds a different type.
				T data = (T)formatter.Deserialize (file);
				file.Close ();
				return data;
			}
			Debug.LogErrorFormat ("File {0} Not Found", fileName + _ext);
			return default(T);
		}

		public static void Delete(string fileName)
		{
			if (File.Exists (_root + fileName + _ext))
			{
				File.Delete (_root + fileName + _ext);
			}
			// Success is logged even when no file existed.
			Debug.LogFormat ("Delete File {0} Success", fileName);
		}
	}
}
