/*
 * Wraps a REST web service in static calls. Initialize must run first: it stores the base URL that
 * every request is built from and fetches PlayerId. Most public methods first check that an auth
 * ID and a session token are present. Each builds a dictionary payload and hands it to
 * SendPostRequest. That method adds the token, serializes the payload to JSON, posts it to
 * WebServiceUrl plus a method name, and turns the reply into a parsed object or a NetworkError.
 * Results arrive asynchronously through the callbacks passed in.
 */
using Core.Diagnostics;
using Core.Logging;
using Core.Native;
using System;
using System.Collections.Generic;
using System.Net;
using Game.Network;
using Firebase;
using Firebase.Network.DotNetHTTP;
using MfUnity;
using MfUnity.Extensions;
using MfUnity.ThirdParty.Fabric;
using UnityEngine;

namespace Code.Game.Networking
{
  public static class MfWebServices
  {
    /// <summary>
    /// Timeout given to every POST: 60 * 1000 = 60000 ms, one minute. When it expires, the request
    /// reports ErrorTypes.Timeout.
    /// </summary>
    const int kRequestTimeoutDurationInMilliSec = 60 * 1000;

    /// <summary>
    /// Base address that SendPostRequest joins to method names by plain concatenation, so it must
    /// already end with whatever separator the endpoints need. Set by Initialize.
    /// </summary>
    public static string WebServiceUrl;
    /// <summary>
    /// Profile ID from the retrieveProfile call. It is null from the start of Initialize until that
    /// call succeeds, and it stays null if the call fails.
    /// </summary>
    public static string PlayerId { get; private set; }

    /// <summary>
    /// Checks credentials, stores the URL and clears PlayerId, then fetches the profile ID.
    /// onSuccess runs only after PlayerId has been set. A failure is logged with the auth ID before
    /// being passed to onError.
    /// </summary>
    public static void Initialize(string webServiceUrl, Action onSuccess, Action<NetworkError> onError)
    {
      if (!IsReadyForServerRequest("MfWebService-Initialize", onError))
      {
        return;
      }

      WebServiceUrl = webServiceUrl;

      // Cleared before the request so that an ID from an earlier session is not visible while the
      // new one is fetched or after the fetch fails.
      PlayerId = null;

      GetPlayerIdRequest(RESTWrapper.AuthID, 
        onSuccess: () =>  {onSuccess.SafeInvoke();},
        onError: (error) =>
        {
          MfLog.Error(LC.Network, "Error getting ProfileId for AuthId: {0}/{1}", RESTWrapper.AuthID, error.Info);
          onError.SafeInvoke(error);
        });
    }

    ///<summary>
    ///Creates a new game instance on the server using a given deck
    ///</summary>
    ///<param name="onSuccess">Gets called with the created GameInstance after a game is successfully created</param>
    ///<param name="onError">Gets called with the error if the request failed</param>
    public static void CreateGame(string deckName, bool askNorsavanOn, int numberRounds, Action<CoreFirebaseObject> onSuccess, Action<NetworkError> onError)
    {
      // Rejects an empty deck name or a round count of zero with Bad_Request before the credential
      // check, so no request is sent.
      if (string.IsNullOrEmpty(deckName) || numberRounds == 0)
      {
        NetworkError.CreateAndCall("CreateGame", "Bad input data", ErrorTypes.Bad_Request, onError);
        return;
      }

      if (!IsReadyForServerRequest("MfWebService-CreateGame", onError))
      {
        return;
      }

      CreateGameRequest(deckName, askNorsavanOn, numberRounds, onSuccess, onError);
    }

    public static void EndGame(Action onSuccess, Action<NetworkError> onError)
    {
      if (!IsReadyForServerRequest("MfWebService-EndGame", onError))
      {
        return;
      }

      EndGameRequest(onSuccess, onError);
    }

    public static void RedeemBonus(BonusTypes bonus, Action onSuccess, Action<NetworkError> onError)
    {
      if (!IsReadyForServerRequest("MfWebService-RedeemBonus", onError))
      {
        return;
      }

      RedeemBonusRequest(bonus, onSuccess, onError);
    }

    public static void BuyDeckWithCoins(string deckName, Action onSuccess, Action<NetworkError> onError)
    {
      if (!IsReadyForServerRequest("MfWebService-BuyDeckWithCoins", onError))
      {
        return;
      }

      BuyDeckWithCoinsRequest(deckName, onSuccess, onError);
    }

    /// <summary>
    /// Android purchases send the store signature and original JSON. No credential check runs here,
    /// so whatever token is currently set is added by SendPostRequest.
    /// </summary>
    public static void RedeemIAPAndroid(string purchaseSignature, string purchaseOriginalJson, Action OnSuccess, Action<IAPServerResponse> OnIAPError, Action<NetworkError> OnNetworkError)
    {
      Dictionary<string, object> iapPayload = new Dictionary<string, object>
        {
          { "AuthId", RESTWrapper.AuthID },
          { "Platform", "Android" },
          { "PurchaseSignature", purchaseSignature },
          { "PurchaseOriginalJson", purchaseOriginalJson },
        };

      RedeemIAPRequest(iapPayload, OnSuccess, OnIAPError, OnNetworkError);
    }

    /// <summary>
    /// The iOS payload carries the auth ID, the platform tag and the receipt data. Its reply is
    /// routed through RedeemIAPRequest in the same way as on Android.
    /// </summary>
    public static void RedeemIAPIOS(string appStoreKey, string receiptData, string transactionId, Action OnSuccess, Action<IAPServerResponse> OnIAPError, Action<NetworkError> OnNetworkError)
    {
      Dictionary<string, object> iapPayload = new Dictionary<string, object>
        {
          { "AuthId", RESTWrapper.AuthID },
          { "Platform", "IOS" },
          { "ReceiptData", receiptData },
        };

      RedeemIAPRequest(iapPayload, OnSuccess, OnIAPError, OnNetworkError);
    }

    #region Private Methods

    /// <summary>
    /// Returns false and reports Bad_Request when either the auth ID or the player's token is
    /// empty. The message includes the auth ID, but for the token it says only whether one is set,
    /// never its value.
    /// </summary>
    private static bool IsReadyForServerRequest(string nameForLogging, Action<NetworkError> onError)
    {
      if (String.IsNullOrEmpty(RESTWrapper.AuthID) || String.IsNullOrEmpty(Player.SettingsInstance.Token))
      {
        NetworkError.CreateAndCall(nameForLogging,
                                       "Missing data for initializing web service {0}/{1}"
                                              .Fmt(RESTWrapper.AuthID, String.IsNullOrEmpty(Player.SettingsInstance.Token) ? "<no token>" : "<token set>"),
                                       ErrorTypes.Bad_Request,
                                       onError);
        return false;
      }

      return true;
    }

    private static void GetPlayerIdRequest(string authId, Action onSuccess, Action<NetworkError> onError)
    {
      Dictionary<string, object> postData = new Dictionary<string, object>
      {
        { "AuthId", RESTWrapper.AuthID },
      };

      // The reply must be a JSON object with a PlayerId key, because the cast and the indexer
      // below throw otherwise.
      SendPostRequest("MfWebService-GetPlayerId", "retrieveProfile", postData,
        onSuccess: (parsedResponse) =>
        {
          Dictionary<string, object> parsedJson = (Dictionary<string, object>)parsedResponse;
          // PlayerId is assigned before onSuccess runs, so code that continues after Initialize
          // can read it. The ID is then also handed to the crash reporter.
          PlayerId = parsedJson["PlayerId"].ToString();
          Core.Diagnostics.Assert.IsTrue(!string.IsNullOrEmpty(PlayerId), "Empty PlayerId for AuthId " + RESTWrapper.AuthID);
          onSuccess.SafeInvoke();
          // Now that we have the PlayerID, tell Crashlytics in order to add it to the crash report.
          MfCrashlyticsGlue.setUserIdentifier(PlayerId);
        },
        onError: (NetworkError error) =>
          {
            onError.SafeInvoke(error);
          });
    }

    ///<summary>
    ///Sends a request to the server to create a new game instance using the specified deck
    ///</summary>
    ///<param name="onSuccess">Gets called with the created GameInstance after a game is successfully created</param>
    ///<param name="onError">Gets called with the error if the request failed</param>
    private static void CreateGameRequest(string deckName, bool askNorsavanOn, int numberRounds, Action<CoreFirebaseObject> onSuccess, Action<NetworkError> onError)
    {
      // Identifies the host by Player.PlayerID, whereas the other requests send the AuthId.
      Dictionary<string, object> postData = new Dictionary<string, object>
      {
        { "HostId", Player.PlayerID },
        { "DeckName", deckName },
        { "AskNorsavanOn", askNorsavanOn },
        { "MaxRounds", numberRounds }
      };

      SendPostRequest("MfWebService-CreateGameWithDeckRequest", "createGame", postData,
        onSuccess: (parsedResponse) =>
        {
          if (parsedResponse != null)
          {
            Dictionary<string, object> parsedJson = (Dictionary<string, object>)parsedResponse;
            string gameKeyStr = parsedJson["GameKey"].ToString();   
            // Creates a root GameInstance at the path derived from the returned GameKey. It then
            // fills the instance from the whole reply as an Added update, so the caller receives
            // an object that already holds the server's data.
            GameInstance gameInstance = CoreFirebaseObject.CreateRootObject<GameInstance>(GameInstance.GetPathFromGameKey(gameKeyStr), gameKeyStr);

            gameInstance.UpdateLocalData(parsedResponse, CoreFirebaseObject.UpdateTypes.Added, true);
            onSuccess.SafeInvoke(gameInstance);
          }
          else
          {
            MfLog.Error(LC.Network, "CreateGameWithDeckRequest returned null");
            NetworkError.CreateAndCall("MfWebService-CreateGameWithDeckRequest", "CreateGameWithDeckRequest returned null", HttpStatusCode.NoContent, onError);
          }
        },
        onError: (error) =>
      {
        onError.SafeInvoke(error);
      });
    }

    private static void EndGameRequest(Action onSuccess, Action<NetworkError> onError)
    {
      Dictionary<string, object> postData = new Dictionary<string, object>
      {
        { "AuthId", RESTWrapper.AuthID },
      };

      // Sends only the auth ID, and the content of the reply is ignored on success.
      SendPostRequest("MfWebService-EndGame", "endGame", postData,
        onSuccess: (parsedResponse) =>
        {
          onSuccess.SafeInvoke();
        },
        onError: (error) =>
        {
          onError.SafeInvoke(error);
        });
    }

    private static void RedeemBonusRequest(BonusTypes bonus, Action onSuccess, Action<NetworkError> onError)
    {
      string loggingName = "MfWebService-RedeemBonusRequest";
      string bonusType = null;

      // Maps the bonus to the wire string: LoginBonus becomes "login" and VideoBonus becomes
      // "video". Any other value leaves BonusType null in the payload.
      switch (bonus)
      {
        case BonusTypes.LoginBonus:
          bonusType = "login";
          break;
        case BonusTypes.VideoBonus:
          bonusType = "video";
          break;
      }

      Dictionary<string, object> postData = new Dictionary<string, object>
      {
        { "AuthId", RESTWrapper.AuthID },
        { "BonusType", bonusType },
      };

      SendPostRequest(loggingName, "redeemBonus", postData,
        onSuccess: (parsedResponse) =>
        {
          if (parsedResponse != null)
          {
            Dictionary<string, object> parsedJson = (Dictionary<string, object>)parsedResponse;
            onSuccess.SafeInvoke();
          }
          else
          {
            MfLog.Error(LC.Network, "RedeemBonusRequest returned null");
            NetworkError.CreateAndCall(loggingName, "RedeemBonusRequest returned null", HttpStatusCode.NoContent, onError);
          }
        },
        onError: (error) =>
        { 
          onError.SafeInvoke(error);
        });

    }

    private static void BuyDeckWithCoinsRequest(string deckName, Action onSuccess, Action<NetworkError> onError)
    {
      string loggingName = "MfWebService-BuyDeckWithCoinsRequest";

      Dictionary<string, object> postData = new Dictionary<string, object>
      {
        { "AuthId", RESTWrapper.AuthID },
        { "DeckName", deckName },
      };

      SendPostRequest(loggingName, "buyDeckWithCoins", postData,
        onSuccess: (parsedResponse) =>
        {
          if (parsedResponse != null)
          {
            onSuccess.SafeInvoke();
          }
          else
          {
            MfLog.Error(LC.Network, "BuyDeckWithCoinsRequest returned null");
            NetworkError.CreateAndCall(loggingName, "BuyDeckWithCoinsRequest returned null", HttpStatusCode.NoContent, onError);
          }
        },
        onError: (error) =>
        { 
          onError.SafeInvoke(error);
        });
    }

    /// <summary>
    /// The validateIAP reply must hold a "result" string. IAPServerResponse maps it to a type. Only
    /// Success reaches onSuccess; every other type, Unknown included, goes to onIAPError. Transport
    /// and HTTP failures go to onNetworkError.
    /// </summary>
    private static void RedeemIAPRequest(Dictionary<string, object> iapPayload, Action onSuccess, Action<IAPServerResponse> onIAPError, Action<NetworkError> onNetworkError)
    {
      string loggingName = "MfWebService-RedeemIAPRequest";

      SendPostRequest(loggingName, "validateIAP", iapPayload,
        onSuccess: (parsedResponse) =>
        {    
          if (parsedResponse != null)
          {
            Dictionary<string, object> parsedJson = parsedResponse as Dictionary<string, object>;
            IAPServerResponse errorResponse = IAPServerResponse.CreateFromResponse(parsedJson["result"].ToString());

            if(errorResponse.Type == IAPResponseTypes.Success)
            {
              onSuccess.SafeInvoke();
            }
            else
            {
              onIAPError.SafeInvoke(errorResponse);
            }        
          }
          else
          {
            MfLog.Error(LC.Network, "RedeemIAPRequest returned null");
            NetworkError.CreateAndCall(loggingName, "RedeemIAPRequest returned null", HttpStatusCode.NoContent, onNetworkError);
          }
        },
        onError: (error) =>
        {
          onNetworkError.SafeInvoke(error);
        });

    }

    /// <summary>
    /// Writes the Token key into the caller's dictionary, so the payload object is changed by
    /// sending it.
    /// </summary>
    private static void SendPostRequest(string loggingName, string methodURL, Dictionary<string, object> payloadDict, Action<object> onSuccess, Action<NetworkError> onError)
    {
      Assert.IsNotNull(methodURL, "Method URL cannot be null");

      string url = WebServiceUrl + methodURL;

      payloadDict["Token"] = Player.SettingsInstance.Token;

      fastJSON.JSONParameters jsonParams = new fastJSON.JSONParameters();
      // With extensions off, the serializer writes plain JSON without its own type metadata, which
      // keeps the body readable by a generic server.
      jsonParams.UseExtensions = false;

      string postVars = fastJSON.JSON.Instance.ToJSON(payloadDict, jsonParams);

      Firebase.Network.DotNetHTTP.HTTP.SendASync(
        url,
        Firebase.Network.DotNetHTTP.HTTP.VerbTypes.POST,
        null,
        postVars,
        kRequestTimeoutDurationInMilliSec,
        (httpResponseCode, responseJson) =>
        {
          object parsedJson = ParseJsonResponse(responseJson);
          // Success requires both status 200 and a body that parses to a non-null value. A 200
          // whose body is empty or unparseable becomes an error that carries the raw body and the
          // status code.
          if (httpResponseCode == HttpStatusCode.OK && parsedJson != null)
          {
            onSuccess.SafeInvoke(parsedJson);
          }
          else
          {
            NetworkError.CreateAndCall(loggingName, responseJson, httpResponseCode, onError);
          }
        },
        () =>
        {
          // The timeout message includes the full URL, so logs show which endpoint stalled.
          NetworkError.CreateAndCall(loggingName, "Request timedout. Url: " + url, ErrorTypes.Timeout, onError);
        },
        errorInfo =>
        {
          // Every other transport failure is classified as Invalid_URL, with the HTTP layer's
          // error text as its info.
          NetworkError.CreateAndCall(loggingName, errorInfo, ErrorTypes.Invalid_URL, onError);
        });
    }

    /// <summary>
    /// Returns the parsed object, or null when parsing throws. The exception is logged together
    /// with the raw text and not rethrown, so callers only ever see null.
    /// </summary>
    private static object ParseJsonResponse(string json)
    {
      try
      {
        object parsed = fastJSON.JSON.Instance.Parse(json);

        if (parsed == null)
        {
          return null;
        }

        return parsed;
      }
      catch (Exception e)
      {
        MfLog.Error(LC.Network, "Error parsing {0}/{1}", json, e);
        return null;
      }
    }

    #endregion Private Methods
  }
}
