// Stands in for the maker's client library of the realtime JSON database (namespace Firebase): the
// REST calls, sign-in, errors and listeners. Requests go over HttpClient through the engine
// stand-in's host mapping, and every callback runs on the engine's frame.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Network.DotNetHTTP
{
	public static class HTTP
	{
		public enum VerbTypes { GET, PUT, POST, PATCH, DELETE }

		public static void SendASync(string url, VerbTypes verb, Dictionary<string, string> headers, string body, int timeoutMilliseconds,
			Action<HttpStatusCode, string> onResponse, Action onTimeout, Action<string> onError)
		{
			HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(verb.ToString()), HostMapping.Resolve(url));
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> header in headers)
					request.Headers.TryAddWithoutValidation(header.Key, header.Value);
			}
			if (body != null)
				request.Content = new StringContent(body, Encoding.UTF8, "application/json");
			CancellationTokenSource timeout = new CancellationTokenSource(timeoutMilliseconds);
			Send(request, timeout.Token).ContinueWith(task =>
			{
				if (task.IsCanceled || task.Exception != null && task.Exception.GetBaseException() is TaskCanceledException)
					EngineHost.Post(() => onTimeout());
				else if (task.Exception != null)
					EngineHost.Post(() => onError(task.Exception.GetBaseException().Message));
				else
					EngineHost.Post(() => onResponse(task.Result.Key, task.Result.Value));
			});
		}

		private static async Task<KeyValuePair<HttpStatusCode, string>> Send(HttpRequestMessage request, CancellationToken token)
		{
			using (HttpResponseMessage response = await HostMapping.Client.SendAsync(request, token))
				return new KeyValuePair<HttpStatusCode, string>(response.StatusCode, await response.Content.ReadAsStringAsync(token));
		}
	}
}

namespace Firebase
{
	using Firebase.Network.DotNetHTTP;
	using MfUnity.Extensions;

	public enum ErrorTypes
	{
		Unknown,
		Bad_Request,
		Unauthorized,
		Not_Found,
		Timeout,
		Invalid_URL,
		JsonNull,
		Null_Response,
		Server_Error
	}

	public class NetworkError
	{
		public string NameForLogging { get; private set; }
		public string Info { get; private set; }
		public ErrorTypes Type { get; private set; }
		public string BodyMessage { get; set; }
		public bool IsConsumed { get; private set; }

		/// <summary>A consumed error goes to no other handler.</summary>
		public void Consume()
		{
			IsConsumed = true;
		}

		public override string ToString()
		{
			return NameForLogging + " " + Type + ": " + Info;
		}

		/// <summary>Calls onError, then, unless it consumed the error, the auth-error handler for a 401 or
		/// else the unhandled-error handler given to RESTWrapper.Initialize.</summary>
		public static void CreateAndCall(string nameForLogging, string info, ErrorTypes type, Action<NetworkError> onError)
		{
			NetworkError error = new NetworkError { NameForLogging = nameForLogging, Info = info, Type = type };
			Debug.LogWarning("Network error " + error);
			if (onError != null)
				onError(error);
			if (!error.IsConsumed)
				RESTWrapper.HandleUnconsumed(error);
		}

		public static void CreateAndCall(string nameForLogging, string info, HttpStatusCode statusCode, Action<NetworkError> onError)
		{
			CreateAndCall(nameForLogging, info, ToErrorType(statusCode), onError);
		}

		private static ErrorTypes ToErrorType(HttpStatusCode status)
		{
			switch (status)
			{
				case HttpStatusCode.BadRequest: return ErrorTypes.Bad_Request;
				case HttpStatusCode.Unauthorized: return ErrorTypes.Unauthorized;
				case HttpStatusCode.NotFound: return ErrorTypes.Not_Found;
				case HttpStatusCode.NoContent: return ErrorTypes.Null_Response;
				case HttpStatusCode.RequestTimeout: return ErrorTypes.Timeout;
				default: return (int)status >= 500 ? ErrorTypes.Server_Error : ErrorTypes.Unknown;
			}
		}
	}

	public static class RESTWrapper
	{
		public enum ConnectionStates { None, Authenticated }

		private const int kTimeoutMilliseconds = 60 * 1000;
		private const float kListenerPeriod = 0.5f;

		private static ConnectionStates _State;
		private static string DatabaseUrl;
		private static string ApiKey;
		private static string DeviceId;
		private static string Token;
		private static Action<NetworkError> OnAuthError;
		private static Action<NetworkError> OnUnhandledError;
		private static bool NeedsSignIn;
		private static bool SigningIn;
		private static Pump ListenerPump;
		private static readonly Dictionary<CoreFirebaseObject, float> Listeners = new Dictionary<CoreFirebaseObject, float>();
		private static readonly HashSet<CoreFirebaseObject> Polling = new HashSet<CoreFirebaseObject>();
		private static readonly Queue<Action> Writes = new Queue<Action>();
		private static bool Writing;

		public static string AuthID { get; private set; }
		public static bool InitializedForGameplay { get; private set; }

		/// <summary>Setting None signs in again.</summary>
		public static ConnectionStates State
		{
			get { return _State; }
			set
			{
				_State = value;
				if (value == ConnectionStates.None)
					NeedsSignIn = true;
			}
		}

		public static void Initialize(string apiKey, string firebaseUrl, string deviceId, Action<NetworkError> onAuthError, Action<NetworkError> onUnhandledNetworkError)
		{
			ApiKey = apiKey;
			DatabaseUrl = firebaseUrl;
			DeviceId = deviceId;
			OnAuthError = onAuthError;
			OnUnhandledError = onUnhandledNetworkError;
			NeedsSignIn = true;
			EnsurePump();
		}

		/// <summary>Network errors are reported to analytics only once the login has completed.</summary>
		public static void SetInitializedForGameplay(bool initialized)
		{
			InitializedForGameplay = initialized;
		}

		public static string CombinePath(string path, string child)
		{
			return string.IsNullOrEmpty(path) ? child : path.TrimEnd('/') + "/" + child;
		}

		/// <summary>One PATCH at the target's path with what is set on the dummy. Once the server has it,
		/// the target takes the write too, before onSuccess, as the database's client keeps its data.</summary>
		public static void Patch(string nameForLogging, CoreFirebaseObject target, CoreFirebaseObject patchData, Action onSuccess, Action<NetworkError> onError)
		{
			Dictionary<string, object> body = new Dictionary<string, object>();
			patchData.WritePatch(string.Empty, body);
			Write(nameForLogging, HTTP.VerbTypes.PATCH, target, body, () => CoreFirebaseObject.WithPatch(target.Data(), body), onSuccess, onError);
		}

		/// <summary>PUTs the dummy's value at the target's path.</summary>
		public static void OverrideData(string nameForLogging, CoreFirebaseObject target, CoreFirebaseObject newData, Action onSuccess, Action<NetworkError> onError)
		{
			object data = newData.Data();
			Write(nameForLogging, HTTP.VerbTypes.PUT, target, data, () => data, onSuccess, onError);
		}

		public static void RemoveData(string nameForLogging, CoreFirebaseObject target, Action onSuccess, Action<NetworkError> onError)
		{
			Write(nameForLogging, HTTP.VerbTypes.DELETE, target, null, () => null, onSuccess, onError);
		}

		/// <summary>Writes go out one at a time, so that the server takes them in the order made.</summary>
		private static void Write(string nameForLogging, HTTP.VerbTypes verb, CoreFirebaseObject target, object body, Func<object> written, Action onSuccess, Action<NetworkError> onError)
		{
			string json = body == null ? null : fastJSON.JSON.Instance.ToJSON(body, null);
			Writes.Enqueue(() => Send(nameForLogging, verb, target.PathWithName, json, text =>
			{
				NextWrite();
				target.TakeLocalWrite(written());
				onSuccess.SafeInvoke();
			}, error =>
			{
				NextWrite();
				onError.SafeInvoke(error);
			}));
			if (!Writing)
				NextWrite();
		}

		private static void NextWrite()
		{
			Writing = Writes.Count > 0;
			if (Writing)
				Writes.Dequeue()();
		}

		/// <summary>GETs the path and hands on the parsed JSON (null where there is no data).</summary>
		internal static void Get(string nameForLogging, string path, Action<object> onData, Action<NetworkError> onError)
		{
			Send(nameForLogging, HTTP.VerbTypes.GET, path, null, text => onData(fastJSON.JSON.Instance.Parse(text)), onError);
		}

		private static void Send(string nameForLogging, HTTP.VerbTypes verb, string path, string body, Action<string> onOk, Action<NetworkError> onError)
		{
			string url = DatabaseUrl + path + ".json?auth=" + Uri.EscapeDataString(Token ?? string.Empty);
			HTTP.SendASync(url, verb, null, body, kTimeoutMilliseconds, (status, text) =>
			{
				if (status == HttpStatusCode.OK)
					onOk(text);
				else
					NetworkError.CreateAndCall(nameForLogging, text, status, onError);
			},
			() => NetworkError.CreateAndCall(nameForLogging, "Request timed out: " + path, ErrorTypes.Timeout, onError),
			info => NetworkError.CreateAndCall(nameForLogging, info, ErrorTypes.Invalid_URL, onError));
		}

		internal static void HandleUnconsumed(NetworkError error)
		{
			if (InitializedForGameplay)
				Debug.Log("Analytics: network error " + error);
			Action<NetworkError> handler = error.Type == ErrorTypes.Unauthorized ? OnAuthError : OnUnhandledError;
			if (handler != null)
				handler(error);
		}

		private static void SignIn()
		{
			NeedsSignIn = false;
			SigningIn = true;
			string body = fastJSON.JSON.Instance.ToJSON(new Dictionary<string, object> { { "DeviceId", DeviceId } }, null);
			HTTP.SendASync(DatabaseUrl + "auth/signIn?key=" + Uri.EscapeDataString(ApiKey ?? string.Empty), HTTP.VerbTypes.POST, null, body, kTimeoutMilliseconds, (status, text) =>
			{
				SigningIn = false;
				if (status != HttpStatusCode.OK)
				{
					NetworkError.CreateAndCall("SignIn", text, status, OnAuthError);
					return;
				}
				Dictionary<string, object> response = (Dictionary<string, object>)fastJSON.JSON.Instance.Parse(text);
				AuthID = (string)response["AuthId"];
				Token = (string)response["Token"];
				_State = ConnectionStates.Authenticated;
			},
			() =>
			{
				SigningIn = false;
				NetworkError.CreateAndCall("SignIn", "Sign-in timed out", ErrorTypes.Timeout, OnAuthError);
			},
			info =>
			{
				SigningIn = false;
				NetworkError.CreateAndCall("SignIn", info, ErrorTypes.Invalid_URL, OnAuthError);
			});
		}

		internal static void Listen(CoreFirebaseObject obj)
		{
			EnsurePump();
			Listeners[obj] = 0f;
		}

		internal static void StopListening(CoreFirebaseObject obj)
		{
			Listeners.Remove(obj);
		}

		/// <summary>The pump lives as long as the engine: a new one starts with no requests in flight.</summary>
		private static void EnsurePump()
		{
			if (ListenerPump)
				return;
			ListenerPump = new GameObject("[RESTWrapper]").AddComponent<Pump>();
			SigningIn = false;
			Writing = false;
			Writes.Clear();
			Polling.Clear();
			Listeners.Clear();
		}

		/// <summary>Signs in when asked to, and polls each listened path every half second of engine time;
		/// only a real change of the data bumps an object's Version.</summary>
		private sealed class Pump : MonoBehaviour
		{
			private void Update()
			{
				if (NeedsSignIn && !SigningIn && DatabaseUrl != null)
					SignIn();
				if (_State != ConnectionStates.Authenticated)
					return;
				foreach (CoreFirebaseObject obj in new List<CoreFirebaseObject>(Listeners.Keys))
				{
					if (Polling.Contains(obj) || Listeners[obj] > Time.time)
						continue;
					Listeners[obj] = Time.time + kListenerPeriod;
					Polling.Add(obj);
					int writes = obj.LocalWrites;
					Get("Listener " + obj.PathWithName, obj.PathWithName, data =>
					{
						Polling.Remove(obj);
						// Data read before a write of this client's is older than what it holds.
						if (Listeners.ContainsKey(obj) && obj.LocalWrites == writes)
							obj.UpdateLocalData(data, CoreFirebaseObject.UpdateTypes.Changed, true);
					}, error =>
					{
						Polling.Remove(obj);
						obj.OnListenerError(error);
					});
				}
			}
		}
	}
}
