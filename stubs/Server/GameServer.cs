// Stands in for the game's servers, in one local process on 127.0.0.1: the realtime JSON database
// (its REST subset: GET/PUT/PATCH/DELETE /<path>.json?auth=<token>) with its sign-in, the game's web
// services (POST /<method>), the static-data download and the photo storage (PUT/GET /<bucket>/<key>).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
	public sealed partial class Server : IDisposable
	{
		private readonly HttpListener Listener = new HttpListener();
		private readonly ConcurrentDictionary<string, string> AuthIdsByDevice = new ConcurrentDictionary<string, string>();
		private readonly ConcurrentDictionary<string, bool> Tokens = new ConcurrentDictionary<string, bool>();
		private readonly ConcurrentDictionary<string, byte[]> Photos = new ConcurrentDictionary<string, byte[]>();

		public readonly JsonDatabase Database = new JsonDatabase();

		public Server(string staticDataSql)
		{
			Database.Set("Settings", new JsonObject { ["StaticDataVersion"] = "1", ["Token"] = NewId() });
			StaticData = new StaticDataFile(staticDataSql);
		}

		public int Port { get; private set; }

		/// <summary>Listens on 127.0.0.1 only.</summary>
		public void Start(int port)
		{
			Port = port;
			Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			Listener.Start();
			Task.Run(async () =>
			{
				while (Listener.IsListening)
				{
					HttpListenerContext context;
					try
					{
						context = await Listener.GetContextAsync();
					}
					catch (Exception)
					{
						return;
					}
					_ = Task.Run(() => Handle(context));
				}
			});
		}

		public void Dispose()
		{
			Listener.Close();
		}

		internal static string NewId()
		{
			return Guid.NewGuid().ToString("N");
		}

		private void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;
			try
			{
				string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
				byte[] body = ReadBody(request);
				Reply reply;
				if (path == "/")
					reply = Reply.Json(200, "ok");
				else if (path.EndsWith(".json", StringComparison.Ordinal))
					reply = HandleDatabase(request.HttpMethod, path.Substring(0, path.Length - ".json".Length), request.QueryString["auth"], body);
				else if (request.HttpMethod == "POST" && path == "/auth/signIn")
					reply = SignIn(JsonNode.Parse(body));
				else if (request.HttpMethod == "GET" && path.StartsWith("/psych-data/", StringComparison.Ordinal))
					reply = StaticData.Serve(path, (string)Database.Get("Settings/StaticDataVersion"));
				else if (request.HttpMethod == "POST" && path.LastIndexOf('/') == 0)
					reply = HandleService(path.Substring(1), JsonNode.Parse(body) as JsonObject);
				else
					reply = HandlePhoto(request.HttpMethod, path, request.QueryString["versionId"], request.Headers["x-amz-decoded-content-length"] != null ? DecodeAwsChunked(body) : body);
				response.StatusCode = reply.Status;
				foreach (var header in reply.Headers)
					response.AddHeader(header.Key, header.Value);
				response.ContentType = reply.ContentType;
				response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				response.StatusCode = 500;
			}
			finally
			{
				response.Close();
			}
		}

		private static byte[] ReadBody(HttpListenerRequest request)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				request.InputStream.CopyTo(stream);
				return stream.ToArray();
			}
		}

		private Reply HandleDatabase(string method, string path, string auth, byte[] body)
		{
			if (auth == null || !Tokens.ContainsKey(auth))
				return Reply.Json(401, new JsonObject { ["error"] = "Permission denied" });
			switch (method)
			{
				case "GET":
					return Reply.Json(200, Database.Get(path));
				case "PUT":
					JsonNode value = JsonNode.Parse(body);
					Database.Set(path, value);
					return Reply.Json(200, value);
				case "PATCH":
					JsonObject values = (JsonObject)JsonNode.Parse(body);
					Database.Patch(path, values);
					return Reply.Json(200, values);
				case "DELETE":
					Database.Set(path, null);
					return Reply.Json(200, null);
				// The realtime database's REST API also takes POST, which pushes the body under a
				// newly generated key; here POST and any other method get 405.
				default:
					return Reply.Json(405, new JsonObject { ["error"] = "Method not allowed" });
			}
		}

		/// <summary>A plain sign-in: the same device gets the same auth id back, and a fresh token.</summary>
		private Reply SignIn(JsonNode request)
		{
			string deviceId = (string)request?["DeviceId"];
			if (string.IsNullOrEmpty(deviceId))
				return Reply.Json(400, new JsonObject { ["error"] = "No DeviceId" });
			string token = NewId();
			Tokens[token] = true;
			return Reply.Json(200, new JsonObject { ["AuthId"] = AuthIdsByDevice.GetOrAdd(deviceId, d => NewId()), ["Token"] = token });
		}

		/// <summary>Keeps every version, as a versioned bucket does: under the path (the latest) and under
		/// the path with the version id that the PUT answers.</summary>
		private Reply HandlePhoto(string method, string path, string versionId, byte[] body)
		{
			if (method == "PUT")
			{
				Reply reply = Reply.Json(200, null);
				reply.Headers["x-amz-version-id"] = NewId();
				Photos[path + "?versionId=" + reply.Headers["x-amz-version-id"]] = Photos[path] = body;
				reply.Headers["ETag"] = "\"" + Convert.ToHexString(System.Security.Cryptography.MD5.HashData(body)).ToLowerInvariant() + "\"";
				return reply;
			}
			byte[] photo;
			if (method == "GET" && Photos.TryGetValue(versionId == null ? path : path + "?versionId=" + versionId, out photo))
				return new Reply { Status = 200, Body = photo, ContentType = "image/jpeg" };
			// S3 answers a missing key with 404 and an XML error body, and deletes an object on
			// DELETE; here every request that is not a PUT or a GET of a stored key gets this JSON
			// 404.
			return Reply.Json(404, new JsonObject { ["error"] = "Not found" });
		}

		/// <summary>The AWS SDK streams uploads in signed chunks: "size;chunk-signature=...\r\n" then the
		/// bytes and "\r\n", until a chunk of size 0. The stand-in keeps the bytes and ignores the signatures.</summary>
		private static byte[] DecodeAwsChunked(byte[] body)
		{
			using (MemoryStream decoded = new MemoryStream())
			{
				int position = 0;
				while (true)
				{
					int lineEnd = position;
					while (body[lineEnd] != '\r')
						lineEnd++;
					int size = Convert.ToInt32(Encoding.ASCII.GetString(body, position, lineEnd - position).Split(';')[0], 16);
					position = lineEnd + 2;
					if (size == 0)
						return decoded.ToArray();
					decoded.Write(body, position, size);
					position += size + 2;
				}
			}
		}

		internal sealed class Reply
		{
			public int Status;
			public byte[] Body = new byte[0];
			public string ContentType = "application/json";
			public readonly System.Collections.Generic.Dictionary<string, string> Headers = new System.Collections.Generic.Dictionary<string, string>();

			public static Reply Json(int status, JsonNode node)
			{
				return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(node == null ? "null" : node.ToJsonString()) };
			}
		}
	}
}
