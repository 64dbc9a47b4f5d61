// Stand-in for the game's backend server (own code, written from the client's calls): an
// HttpListener on 127.0.0.1 that keeps users, sessions, content, currency, scores, progress, logs
// and game stats in memory and reads its news from news.json. Requests are JSON bodies or query
// strings; every reply is {"resultCode":0,"message":"...", ...data}, HTTP 200 with a non-zero
// resultCode for a refusal, HTTP 419 for an unknown or expired session token.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

public class BirdCageServer : IDisposable
{
	class User
	{
		public string Id, Name, Email, Password, FacebookId, DeviceId, RapidKey;
	}

	class Score
	{
		public User User;
		public string Leaderboard;
		public int Value;
	}

	readonly HttpListener m_Listener = new HttpListener();
	readonly object m_Lock = new object();
	readonly List<User> m_Users = new List<User>();
	readonly Dictionary<string, (User User, DateTime Expires)> m_Sessions = new Dictionary<string, (User, DateTime)>();
	readonly Dictionary<string, JsonArray> m_Lists = new Dictionary<string, JsonArray>();
	readonly Dictionary<string, JsonObject> m_Objects = new Dictionary<string, JsonObject>();
	readonly List<Score> m_Scores = new List<Score>();
	readonly JsonArray m_News;

	/// How long a session token stays valid after login.
	public TimeSpan TokenLifetime = TimeSpan.FromHours(1);

	public string Url { get; private set; }

	public BirdCageServer(int port)
	{
		Url = "http://127.0.0.1:" + port + "/api/v3/";
		m_News = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "news.json"))).AsArray();
		m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		m_Listener.Start();
		Task.Run(Listen);
	}

	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	public void Dispose()
	{
		m_Listener.Close();
	}

	async Task Listen()
	{
		while (m_Listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await m_Listener.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			Handle(context);
		}
	}

	void Handle(HttpListenerContext context)
	{
		JsonObject request = new JsonObject();
		using (StreamReader reader = new StreamReader(context.Request.InputStream))
		{
			string body = reader.ReadToEnd();
			if (body.Length > 0)
			{
				request = JsonNode.Parse(body).AsObject();
			}
		}
		foreach (string key in context.Request.QueryString.AllKeys.Where(k => k != null))
		{
			request[key] = context.Request.QueryString[key];
		}
		string[] segments = context.Request.Url.AbsolutePath.Trim('/').Split('/');
		string route = string.Join("/", segments.Skip(Math.Max(0, segments.Length - 2)));
		int status = 200;
		JsonObject reply;
		lock (m_Lock)
		{
			try
			{
				reply = Route(route, request, ref status);
			}
			catch (Exception e)
			{
				reply = Refuse(500, e.Message);
			}
		}
		context.Response.StatusCode = status;
		if (status == 419)
		{
			context.Response.StatusDescription = "Session Expired";
		}
		byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString());
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	static string Text(JsonObject request, string key)
	{
		JsonNode value = request[key];
		return value == null ? null : value.ToString();
	}

	static int Number(JsonObject request, string key)
	{
		int value;
		return int.TryParse(Text(request, key), out value) ? value : 0;
	}

	static JsonObject Ok(string message)
	{
		return new JsonObject { ["resultCode"] = 0, ["message"] = message };
	}

	static JsonObject Refuse(int code, string message)
	{
		return new JsonObject { ["resultCode"] = code, ["message"] = message };
	}

	static JsonObject UserBlock(User user, string token)
	{
		return new JsonObject { ["UserID"] = user == null ? "" : user.Id, ["UserGameSessionToken"] = token ?? "" };
	}

	JsonObject Login(User user)
	{
		string token = Guid.NewGuid().ToString("N");
		m_Sessions[token] = (user, DateTime.UtcNow + TokenLifetime);
		JsonObject reply = Ok("logged in as " + user.Name);
		reply["user"] = UserBlock(user, token);
		return reply;
	}

	User Session(JsonObject request)
	{
		string token = Text(request, "token");
		(User User, DateTime Expires) session;
		if (token != null && m_Sessions.TryGetValue(token, out session) && session.Expires > DateTime.UtcNow)
		{
			return session.User;
		}
		return null;
	}

	JsonArray List(string key)
	{
		JsonArray list;
		if (!m_Lists.TryGetValue(key, out list))
		{
			m_Lists[key] = list = new JsonArray();
		}
		return list;
	}

	JsonObject Route(string route, JsonObject request, ref int status)
	{
		string game = Text(request, "gameID");
		User user;
		switch (route)
		{
			case "user/signup":
				string name = Text(request, "userName"), email = Text(request, "email");
				if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(Text(request, "password")))
				{
					return Refuse(100, "a user name and a password are required");
				}
				if (m_Users.Any(u => u.Name == name))
				{
					return Refuse(101, "the user name " + name + " is already taken");
				}
				m_Users.Add(new User { Id = Guid.NewGuid().ToString(), Name = name, Email = email, Password = Text(request, "password") });
				return Ok("signed up " + name + "; verification email sent to " + email);
			case "user/login":
				user = m_Users.FirstOrDefault(u => u.Name == Text(request, "userName"));
				if (user == null || user.Password != Text(request, "password"))
				{
					return Refuse(102, "wrong user name or password");
				}
				user.FacebookId = Text(request, "facebookID") ?? user.FacebookId;
				user.DeviceId = Text(request, "deviceID") ?? user.DeviceId;
				return Login(user);
			case "user/rapidlogin":
				string rapidID = Text(request, "rapidID");
				if (string.IsNullOrEmpty(rapidID))
				{
					return Refuse(103, "a rapid login id is required");
				}
				user = m_Users.FirstOrDefault(u => u.DeviceId == rapidID && u.RapidKey != null);
				if (user == null)
				{
					user = new User { Id = Guid.NewGuid().ToString(), Name = "rapid-" + rapidID, DeviceId = rapidID, RapidKey = Text(request, "rapidKey") };
					m_Users.Add(user);
				}
				if (user.RapidKey != Text(request, "rapidKey"))
				{
					return Refuse(104, "wrong rapid login key");
				}
				return Login(user);
			case "user/passwordreset":
			case "user/resendverification":
				email = Text(request, "email");
				if (!m_Users.Any(u => u.Email == email))
				{
					return Refuse(105, "no user has the email " + email);
				}
				JsonObject sent = Ok((route == "user/passwordreset" ? "password reset" : "verification") + " email sent to " + email);
				sent["user"] = UserBlock(Session(request), Session(request) == null ? null : Text(request, "token"));
				return sent;
			case "news/get":
				string language = Text(request, "language"), since = Text(request, "since") ?? "";
				JsonArray news = new JsonArray(m_News.Where(n => (string.IsNullOrEmpty(language) || (string)n["language"] == language)
					&& string.CompareOrdinal((string)n["releaseDate"], since) >= 0).Select(n => n.DeepClone()).ToArray());
				JsonObject newsReply = Ok(news.Count + " news items");
				newsReply["news"] = news;
				return newsReply;
		}

		user = Session(request);
		if (user == null)
		{
			status = 419;
			return Refuse(419, "the session token is unknown or has expired");
		}
		string mine = game + "/" + user.Id;
		switch (route)
		{
			case "user/logout":
				m_Sessions.Remove(Text(request, "token"));
				JsonObject loggedOut = Ok("logged out " + user.Name);
				loggedOut["user"] = UserBlock(user, null);
				return loggedOut;
			case "content/get":
				JsonObject contents = Ok(List("content/" + mine).Count + " content items");
				contents["contents"] = List("content/" + mine).DeepClone();
				return contents;
			case "content/push":
				string id = Guid.NewGuid().ToString();
				List("content/" + mine).Add(new JsonObject { ["contentID"] = id, ["content"] = Text(request, "content"), ["contentType"] = Number(request, "contentType") });
				return Ok("content stored as " + id);
			case "content/delete":
				JsonNode item = List("content/" + mine).FirstOrDefault(c => (string)c["contentID"] == Text(request, "contentID"));
				if (item == null)
				{
					return Refuse(106, "no content with the id " + Text(request, "contentID"));
				}
				List("content/" + mine).Remove(item);
				return Ok("content " + Text(request, "contentID") + " deleted");
			case "currency/push":
				m_Objects["currency/" + mine] = new JsonObject { ["currencyID"] = "coins", ["gameID"] = game, ["value"] = Number(request, "value") };
				goto case "currency/get";
			case "currency/get":
				JsonObject currency;
				m_Objects.TryGetValue("currency/" + mine, out currency);
				JsonObject currencies = Ok("currency: " + (currency == null ? "none" : currency["value"].ToString()));
				currencies["currencies"] = currency == null ? new JsonArray() : new JsonArray(currency.DeepClone());
				return currencies;
			case "score/push":
				m_Scores.Add(new Score { User = user, Leaderboard = Text(request, "leaderboard"), Value = Number(request, "score") });
				return Ok("score " + Number(request, "score") + " stored for " + user.Name);
			case "score/get":
				return Scores(request, user);
			case "progress/push":
				m_Objects["progress/" + mine] = new JsonObject { ["Progress"] = Text(request, "progress"), ["Timestamp"] = DateTime.UtcNow.ToString("o") };
				return Ok("progress saved");
			case "progress/get":
				JsonObject progress;
				if (!m_Objects.TryGetValue("progress/" + mine, out progress))
				{
					return Refuse(107, "no progress saved");
				}
				JsonObject progressReply = Ok("progress saved at " + progress["Timestamp"]);
				progressReply["progress"] = progress.DeepClone();
				return progressReply;
			case "log/push":
				List("log/" + game).Add(new JsonObject { ["message"] = Text(request, "message"), ["author"] = Text(request, "author"), ["time"] = DateTime.UtcNow.ToString("o") });
				return Ok("log stored");
			case "log/get":
				string author = Text(request, "author"), from = Text(request, "since") ?? "";
				JsonArray logs = new JsonArray(List("log/" + game).Where(l => (string.IsNullOrEmpty(author) || (string)l["author"] == author)
					&& string.CompareOrdinal((string)l["time"], from) >= 0).Select(l => l.DeepClone()).ToArray());
				JsonObject logReply = Ok(logs.Count + " logs");
				logReply["logs"] = logs;
				return logReply;
			case "gamestat/push":
				JsonArray stats = List("gamestat/" + game);
				JsonNode stat = stats.FirstOrDefault(s => (string)s["statName"] == Text(request, "statName"));
				if (stat == null)
				{
					stats.Add(stat = new JsonObject { ["statName"] = Text(request, "statName"), ["statCounter"] = 0 });
				}
				stat["statCounter"] = (int)stat["statCounter"] + Number(request, "value");
				return Ok(stat["statName"] + " is now " + stat["statCounter"]);
			case "gamestat/get":
				JsonObject statsReply = Ok(List("gamestat/" + game).Count + " game stats");
				statsReply["gameStats"] = List("gamestat/" + game).DeepClone();
				return statsReply;
		}
		status = 404;
		return Refuse(404, "unknown call " + route);
	}

	/// The best score of each listed user (by user, Facebook or device id), and of the caller when
	/// asked, best first, from offset, at most count of them (0: all).
	JsonObject Scores(JsonObject request, User caller)
	{
		JsonArray users = request["users"] as JsonArray ?? new JsonArray();
		Func<User, bool> listed = u => users.Any(info =>
		{
			string id = (string)info["id"];
			switch ((string)info["type"])
			{
				case "facebook": return u.FacebookId == id;
				case "device": return u.DeviceId == id;
				default: return u.Id == id;
			}
		}) || (u == caller && (string)request["includeCurrentUser"]?.ToString() == "true");
		string leaderboard = Text(request, "leaderboard");
		IEnumerable<Score> best = m_Scores.Where(s => s.Leaderboard == leaderboard && listed(s.User))
			.GroupBy(s => s.User).Select(g => g.OrderByDescending(s => s.Value).First())
			.OrderByDescending(s => s.Value).Skip(Number(request, "offset"));
		if (Number(request, "count") > 0)
		{
			best = best.Take(Number(request, "count"));
		}
		Score[] found = best.ToArray();
		JsonObject reply = Ok(found.Length + " scores" + string.Concat(found.Select(s => "; " + s.User.Name + " " + s.Value)));
		reply["scores"] = new JsonArray(found.Select(s => (JsonNode)new JsonObject { ["userName"] = s.User.Name, ["score"] = s.Value }).ToArray());
		return reply;
	}
}
