// Stands in for the maker's framework (MfUnity.StaticData): the static-data download (a .tgz holding
// the SQLite database; the stand-in's data is not encrypted, so the password is only kept), the data
// sets filled from that database, and the remotely versioned data (the language) kept for Loc.
using System;
using System.Collections.Generic;
using System.Formats.Tar;
using System.IO;
using System.IO.Compression;
using System.Text.Json;
using Firebase;
using SQLite4Unity3d;
using UnityEngine;

namespace MfUnity.StaticData
{
	public abstract class BaseIDBInitialized
	{
		public abstract void InitializeData(SQLiteConnection dbConn);
	}

	public class RemoteDataVersions<T>
	{
		public readonly Dictionary<string, T> Rows = new Dictionary<string, T>();

		/// <summary>The row's id is the data's own; rows are kept by name.</summary>
		public void Add(T item, int id, string rowName)
		{
			Rows[rowName] = item;
		}
	}

	/// <summary>Data that arrives with a version. Each row's text (its ToString) is stored for the build
	/// and data version under PersistentDataPath, and the versions in PlayerPrefs.</summary>
	public abstract class RemoteData<T> : BaseIDBInitialized
	{
		protected readonly RemoteDataVersions<T> Versions = new RemoteDataVersions<T>();

		protected abstract string CurrVersion { get; }
		protected abstract string BuildVersionKey { get; }
		protected abstract string DownloadVersionKey { get; }
		protected abstract string DownloadedGzipFileName { get; }
		protected abstract string PersistentDataPath { get; }

		protected abstract void InsufficientSpaceErrorCallback(long requiredSpace);
		protected abstract void DownloadFailedCallback(string remoteUrl, string error);
		protected abstract void OnDataDownloadComplete(string downloadBuildVersion, int downloadVersion);

		/// <summary>Called once the data of that version has arrived and InitializeData has read it.</summary>
		public void CompleteDownload(int downloadVersion)
		{
			Dictionary<string, string> texts = new Dictionary<string, string>();
			foreach (KeyValuePair<string, T> row in Versions.Rows)
				texts[row.Key] = row.Value.ToString();
			File.WriteAllText(Path.Combine(PersistentDataPath, CurrVersion + "_" + downloadVersion + ".json"), JsonSerializer.Serialize(texts));
			PlayerPrefs.SetString(BuildVersionKey, CurrVersion);
			PlayerPrefs.SetInt(DownloadVersionKey, downloadVersion);
			OnDataDownloadComplete(CurrVersion, downloadVersion);
		}
	}

	/// <summary>Downloads the static data's .tgz, checks the free space, unpacks the SQLite file into the
	/// data folder and reports it synced.</summary>
	public class StaticDataSync
	{
		private readonly Func<string> GetVersion;
		private readonly string Password;
		private int Attempt;

		public StaticDataSync(Func<string> getVersion, string password)
		{
			GetVersion = getVersion;
			Password = password;
		}

		public bool SyncInProgress { get; private set; }
		public bool IsSynced { get; private set; }
		public string SyncedVersion { get; private set; }
		public string DatabasePath { get; private set; }

		/// <summary>Forgets the synced data; a download in flight is dropped.</summary>
		public void Reset()
		{
			Attempt++;
			IsSynced = false;
			SyncInProgress = false;
		}

		protected void Sync(string url, Action<long> onOutOfSpace, Action<string> onFailed)
		{
			int attempt = ++Attempt;
			string version = GetVersion();
			SyncInProgress = true;
			CoroutineRunner.WwwGet(url, www =>
			{
				if (attempt != Attempt)
					return;
				SyncInProgress = false;
				string failure = www.error ?? Unpack(www.bytes, version, onOutOfSpace);
				if (failure == null)
					return;
				onFailed(failure);
				// The failed download is also a failed request, reported as unhandled unless the
				// game's handling consumes it.
				NetworkError.CreateAndCall("StaticDataSync", url + ": " + failure, ErrorTypes.Null_Response, error => error.BodyMessage = "Static data download failed: " + failure);
			});
		}

		private string Unpack(byte[] tgz, string version, Action<long> onOutOfSpace)
		{
			try
			{
				long needed = 0;
				using (TarReader reader = new TarReader(new GZipStream(new MemoryStream(tgz), CompressionMode.Decompress)))
				{
					TarEntry entry;
					while ((entry = reader.GetNextEntry()) != null)
						needed += entry.Length;
				}
				string root = Application.persistentDataPath;
				long available = new DriveInfo(root).AvailableFreeSpace;
				if (available < needed)
				{
					onOutOfSpace(needed - available);
					return null;
				}
				string folder = Path.Combine(root, "StaticData", version);
				if (Directory.Exists(folder))
					Directory.Delete(folder, true);
				Directory.CreateDirectory(folder);
				TarFile.ExtractToDirectory(new GZipStream(new MemoryStream(tgz), CompressionMode.Decompress), folder, true);
				DatabasePath = Directory.GetFiles(folder, "*.sqlite", SearchOption.AllDirectories)[0];
				SyncedVersion = version;
				IsSynced = true;
				return null;
			}
			catch (Exception e)
			{
				return "Bad static data archive: " + e.Message;
			}
		}
	}
}
