/*
 * Downloads the encrypted static-data archive for the version stored in player settings, through
 * the base sync class, which is given the same version lookup. A lack of storage space goes to the
 * app's out-of-space handler, and a download failure is logged and then asserted on.
 */
using Code.Game.Networking;
using Core.Diagnostics;
using Core.Logging;
using MfUnity;
using MfUnity.StaticData;

namespace Game.Network
{
  public class StaticData : StaticDataSync
  {
    public StaticData() : base(() => { return Player.SettingsInstance.StaticDataVersion; }, "STATIC_DATA_PASSWORD")
    {
    }

    public void Sync()
    {
      string url = string.Format("https://data.example/psych-data/{0}/sqlite-encrypted.tgz", Player.SettingsInstance.StaticDataVersion);
      Sync(url, size_needed =>
        {
          App.OutOfSpace(size_needed);
        }, 
        reason =>
        {
          MfLog.Error(LC.Sync, "Download failed [{0}], Error: {1}!", url, reason);
          Assert.Never(LC.Sync, "Download failed [{0}], Error: {1}!", url, reason);
        });
    }
  }
}
