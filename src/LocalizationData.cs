/*
 * Keeps localization tables as remote data. The current version comes from the app bundle, and
 * downloads are stored under the localization folder with their own version keys. When a SQLite
 * connection is loaded, the Versions collection gets one template per table row. A failed download
 * is raised as a network error whose handler consumes it, logs the URL and restarts the login
 * flow.
 */
using Core.Diagnostics;
using Core.Logging;
using Core.Native;
using Core.Util;
using Firebase;
using System;
using Game.DB.Schema;
using MfUnity;
using MfUnity.Extensions;
using MfUnity.Localization;
using MfUnity.StaticData;
using MfUnity.Util;
using SQLite4Unity3d;

public class LocalizationData : RemoteData<LocalizationTemplate>
{
  public LocalizationData()
  {
  }

  protected override string CurrVersion { get { return MfApp.Inst.GetBundleVersion(); } }

  protected override void InsufficientSpaceErrorCallback(long requiredSpace)
  {
    App.OutOfSpace(requiredSpace);
  }

  protected override void DownloadFailedCallback(string remoteUrl, string error)
  {
    NetworkError.CreateAndCall("LocDownloadFailed", string.Format("{0}/{1}", remoteUrl, error), ErrorTypes.Null_Response, loseNetworkError =>
    {
      loseNetworkError.Consume();
      MfLog.Error(LC.Localization, "Failed to download {0}. Error: {1}", remoteUrl, error);
      LoginScreenSet.CreateAndInitLoginProcess();
      return;
    });
  }

  protected override string BuildVersionKey
  {
    get { return "Loc Build Version"; }
  }

  protected override string DownloadVersionKey
  {
    get { return "Loc Downloaded Version"; }
  }

  protected override string DownloadedGzipFileName
  {
    get { return "loc.tar.gz"; }
  }
  protected override string PersistentDataPath
  {
    get { return PersistentData.Localization; }
  }

  public override void InitializeData(SQLiteConnection dbConn)
  {
    try
    {
      foreach (LocalizationSD localLoc in LocalizationSD.Table(dbConn))
      {
        Versions.Add(new LocalizationTemplate(localLoc), localLoc.Id, localLoc.RowName);
      }
    }
    catch (SQLiteException e)
    {
      // A missing table is treated as data from an older build and asserted on rather than thrown.
      // Any other SQLite error is rethrown to the caller.
      if (e.Message.StartsWith("no such table"))
      {
        Assert.Never(LC.Foundation, "Missing localization table (old data?)");
      }
      else
      {
        throw e;
      }
    }
  }

  protected override void OnDataDownloadComplete(string downloadBuildVersion, int downloadVersion)
  {
    Loc.LoadDownloadedLanguage(downloadBuildVersion, downloadVersion);
  }
}
