/*
 * Turns the server's IAP result string into an IAPResponseTypes value through a shared
 * name-to-enum map. Empty text, or a lookup that throws, leaves the value as Unknown.
 */
using Core.Diagnostics;
using Core.Logging;
using MfUnity.Util;

namespace Game.Network
{
  public class IAPServerResponse
  {
    public IAPResponseTypes Type;

    public IAPServerResponse(IAPResponseTypes type)
    {
      Type = type;
    }

    #region Static methods and data

    public static DBEnumMap<IAPResponseTypes> ErrorTypesMap = new DBEnumMap<IAPResponseTypes>();

    public static IAPServerResponse CreateFromResponse(string responseText)
    {
      IAPResponseTypes errorType = IAPResponseTypes.Unknown;
      try
      {
        if (!string.IsNullOrEmpty(responseText))
        {
          errorType = ErrorTypesMap.GetEnumValue(responseText, true);
        }
      }
      catch (System.Exception exception)
      {
        MfLog.Error(LC.Network, "Failed to parse error response. Exception:{0}, json:{1}", exception, responseText);
      }

      // The assert fires, but a response is still built. A caller can therefore receive Unknown,
      // which RedeemIAPRequest passes to its IAP error callback.
      Assert.IsTrue(errorType != IAPResponseTypes.Unknown, "Unknown errorType response from the server");

      return new IAPServerResponse(errorType);
    }

    #endregion
  }
}
