// Stand-in for the app's server: an in-process HTTP server on this machine, fed from a data folder
// (apps.json: the apps with the fields of the webservice's AppInfoRoot, their tenants and pushes; files/:
// pages, footers, each app's appinfo.xml and tenant icons). It answers the SOAP service Data, the REST API
// and the files. Every app is unpaid (IsActive and CanPreview false) until a test's own SetSubscription.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs.Server
{
	public class AppServer : IDisposable
	{
		public const string DefaultPrefix = "http://127.0.0.1:8790/";
		static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
		static readonly XNamespace Tempuri = "http://tempuri.org/";

		readonly string dataFolder;
		readonly JArray apps;
		readonly HashSet<int> paid = new HashSet<int> ();
		HttpListener listener;

		public AppServer (string dataFolder, string prefix = DefaultPrefix)
		{
			this.dataFolder = dataFolder;
			Prefix = prefix;
			apps = JArray.Parse (File.ReadAllText (Path.Combine (dataFolder, "apps.json")));
		}

		public string Prefix { get; private set; }

		/// <summary>Paths asked for, in order, for tests to read.</summary>
		public readonly List<string> Requests = new List<string> ();

		/// <summary>The User-Agent of the last request.</summary>
		public string LastUserAgent;

		/// <summary>Requests received and not yet answered.</summary>
		public int Answering;

		/// <summary>How many of the next requests fail with 500.</summary>
		public int FailNext;

		/// <summary>A test's own call: marks the app paid (or unpaid again).</summary>
		public void SetSubscription (int appId, bool isPaid)
		{
			lock (paid) {
				if (isPaid)
					paid.Add (appId);
				else
					paid.Remove (appId);
			}
		}

		public void Start ()
		{
			listener = new HttpListener ();
			listener.Prefixes.Add (Prefix);
			listener.Start ();
			new Thread (Serve) { IsBackground = true, Name = "AppServer" }.Start (listener);
		}

		public void Stop ()
		{
			if (listener != null)
				listener.Close ();
			listener = null;
		}

		public void Dispose ()
		{
			Stop ();
		}

		void Serve (object state)
		{
			var l = (HttpListener) state;
			while (l.IsListening) {
				HttpListenerContext context;
				try {
					context = l.GetContext ();
				} catch (Exception) {
					return;
				}
				Interlocked.Increment (ref Answering);
				ThreadPool.QueueUserWorkItem (_ => {
					try {
						Answer (context);
					} catch (Exception e) {
						// stopped while answering
						Console.Error.WriteLine ("AppServer: " + e.Message);
					} finally {
						Interlocked.Decrement (ref Answering);
					}
				});
			}
		}

		void Answer (HttpListenerContext context)
		{
			var request = context.Request;
			var response = context.Response;
			var path = request.Url.AbsolutePath;
			lock (Requests)
				Requests.Add (path);
			LastUserAgent = request.UserAgent;
			try {
				if (Interlocked.Decrement (ref FailNext) >= 0)
					response.StatusCode = 500;
				else if (path.EndsWith (".asmx", StringComparison.OrdinalIgnoreCase))
					Write (response, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes (AnswerSoap (XDocument.Load (request.InputStream))));
				else if (path.StartsWith ("/api/"))
					AnswerApi (path.Substring (5).Split ('/'), response);
				else
					AnswerFile (request, response, Path.Combine (dataFolder, Uri.UnescapeDataString (path.TrimStart ('/'))));
			} catch (Exception e) {
				Console.Error.WriteLine ("AppServer: " + e);
				response.StatusCode = 500;
			} finally {
				if (FailNext < 0)
					FailNext = 0;
				response.Close ();
			}
		}

		static void Write (HttpListenerResponse response, string type, byte[] body)
		{
			response.ContentType = type;
			response.ContentLength64 = body.Length;
			response.OutputStream.Write (body, 0, body.Length);
		}

		JObject FindApp (Func<JObject, bool> match)
		{
			return apps.OfType<JObject> ().FirstOrDefault (match);
		}

		string AnswerSoap (XDocument envelope)
		{
			var call = envelope.Root.Element (Soap + "Body").Elements ().First ();
			Func<string, string> arg = name => (string) call.Elements ().FirstOrDefault (e => e.Name.LocalName == name);
			var method = call.Name.LocalName;
			var app = method == "GetAppInfo2"
				? FindApp (a => (string) a ["MemberId"] == arg ("memberId") && (string) a ["AppId"] == arg ("appId"))
				: FindApp (a => string.Equals ((string) a ["MemberEmail"], arg ("email"), StringComparison.OrdinalIgnoreCase) && (string) a ["AppId"] == arg ("appId"));
			var result = new XElement (Tempuri + (method + "Result"));
			if (app != null) {
				bool isPaid;
				lock (paid)
					isPaid = paid.Contains ((int) app ["AppId"]);
				var fields = method == "InfoObj" ? new [] { "AppId", "Name", "WebUrl" } : app.Properties ().Where (p => p.Value is JValue).Select (p => p.Name);
				foreach (var name in fields)
					result.Add (new XElement (Tempuri + name, name == "IsActive" || name == "CanPreview" ? isPaid : ((JValue) app [name]).Value));
			}
			return new XDocument (new XElement (Soap + "Envelope", new XAttribute (XNamespace.Xmlns + "soap", Soap),
				new XElement (Soap + "Body", new XElement (Tempuri + (method + "Response"), result)))).ToString ();
		}

		void AnswerApi (string[] parts, HttpListenerResponse response)
		{
			// apps/<AppId>/<list>: the app's pushes or tenants as JSON
			var app = parts.Length == 3 && parts [0] == "apps" ? FindApp (a => (string) a ["AppId"] == parts [1]) : null;
			JToken list = app == null ? null : app [parts [2]];
			if (list == null) {
				response.StatusCode = 404;
				return;
			}
			Write (response, "application/json", Encoding.UTF8.GetBytes (list.ToString ()));
		}

		static void AnswerFile (HttpListenerRequest request, HttpListenerResponse response, string file)
		{
			if (!File.Exists (file)) {
				response.StatusCode = 404;
				return;
			}
			var body = File.ReadAllBytes (file);
			var etag = "\"" + Convert.ToHexString (SHA1.HashData (body)).Substring (0, 16) + "\"";
			var modified = File.GetLastWriteTimeUtc (file);
			modified = modified.AddTicks (-(modified.Ticks % TimeSpan.TicksPerSecond));
			response.Headers ["ETag"] = etag;
			response.Headers ["Last-Modified"] = modified.ToString ("R");
			DateTime since;
			var ifNoneMatch = request.Headers ["If-None-Match"];
			if (ifNoneMatch != null ? ifNoneMatch == etag
				: DateTime.TryParse (request.Headers ["If-Modified-Since"], null, System.Globalization.DateTimeStyles.AdjustToUniversal, out since) && since >= modified) {
				response.StatusCode = 304;
				return;
			}
			var type = Path.GetExtension (file).ToLowerInvariant ();
			Write (response, type == ".html" ? "text/html" : type == ".xml" ? "text/xml" : type == ".png" ? "image/png" : "application/octet-stream", body);
		}
	}
}
