// Stand-in for the game's own server (behind ServerController.ServerURL): HTTP on the loopback address, one binary message per POST.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServer
{
	public class Account
	{
		public long Id;
		public string FacebookId;
		public int Best;
		public int Seed;
		// Best score per tournament period, keyed by the period's start (UTC).
		public Dictionary<DateTime, int> TournamentBest = new Dictionary<DateTime, int>();
	}

	const byte Error = 255;

	public readonly List<byte[]> Requests = new List<byte[]>();
	public readonly Dictionary<long, Account> Accounts = new Dictionary<long, Account>();
	// Tournament.Type sent at login: 1 Weekly, 2 Daily, 3 Hourly, 4 Min15, 5 Min5.
	public byte TournamentType = 2;
	public string Url { get; private set; }

	readonly Dictionary<string, int> acorns = new Dictionary<string, int>();
	HttpListener listener;
	long nextId = 1000;

	public static GameServer Start(int port = 0)
	{
		var server = new GameServer();
		server.listener = Listen(server.serve, out string url, port);
		server.Url = url;
		return server;
	}

	// An HTTP listener on the loopback address, on a free port unless one is given, that hands each request in turn to
	// serve on a background thread.
	public static HttpListener Listen(Action<HttpListenerContext> serve, out string url, int port = 0)
	{
		if (port == 0)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		url = "http://" + IPAddress.Loopback + ":" + port + "/";
		var listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		new Thread(() =>
		{
			while (listener.IsListening)
			{
				try
				{
					serve(listener.GetContext());
				}
				catch (Exception)
				{
				}
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	public void Stop()
	{
		listener.Close();
	}

	// Hard currency credited with the next login of this Facebook id.
	public void QueueAcorns(string facebookId, int amount)
	{
		lock (this)
		{
			acorns[facebookId] = acorns.GetValueOrDefault(facebookId) + amount;
		}
	}

	void serve(HttpListenerContext context)
	{
		var body = new MemoryStream();
		context.Request.InputStream.CopyTo(body);
		byte[] request = body.ToArray(), reply;
		lock (this)
		{
			Requests.Add(request);
			reply = answer(request);
		}
		context.Response.ContentType = "application/octet-stream";
		context.Response.ContentLength64 = reply.Length;
		context.Response.OutputStream.Write(reply, 0, reply.Length);
		context.Response.Close();
	}

	// Header: two bytes the server ignores, 32, the version code 4, then the message type.
	byte[] answer(byte[] body)
	{
		if (body.Length < 5 || body[2] != 32 || body[3] != 4)
		{
			return new byte[] { Error };
		}
		var r = new BinaryReader(new MemoryStream(body, 5, body.Length - 5));
		var reply = new MemoryStream();
		var w = new BinaryWriter(reply);
		try
		{
			switch (body[4])
			{
				case 1: login(r, w); break;
				case 2: case 3: w.Write((byte)0); break;
				case 4: getAccounts(r, w); break;
				case 11: sendScore(r, w); break;
				case 12: friendScores(r, w); break;
				case 13: w.Write((byte)1); break;
				case 14: topScores(r, w); break;
				default: return new byte[] { Error };
			}
		}
		catch (Exception)
		{
			return new byte[] { Error };
		}
		return reply.ToArray();
	}

	void login(BinaryReader r, BinaryWriter w)
	{
		r.ReadByte();
		string facebookId = readId(r);
		readId(r); // Game Center
		take(r, 11); // device, hard and soft currency, level
		if (facebookId == null)
		{
			w.Write((byte)5);
			return;
		}
		Account account = Accounts.Values.FirstOrDefault(a => a.FacebookId == facebookId);
		w.Write((byte)(account == null ? 2 : 0));
		if (account == null)
		{
			account = new Account { Id = nextId++, FacebookId = facebookId };
			Accounts.Add(account.Id, account);
		}
		w.Write(account.Id);
		DateTime now = DateTime.UtcNow;
		DateTime start = periodStart(now);
		w.Write(TournamentType);
		w.Write(start.AddYears(-1969).Ticks / TimeSpan.TicksPerMillisecond); // times on the wire: ms of the time 1969 years earlier
		w.Write((start.AddMinutes(periodMinutes[TournamentType]).AddMilliseconds(-1) - now).Ticks / TimeSpan.TicksPerMillisecond);
		int amount;
		if (acorns.Remove(facebookId, out amount))
		{
			w.Write((byte)10);
			w.Write(amount);
		}
		w.Write((byte)0);
	}

	// Which of the sent Facebook ids have accounts: (index into the sent list, account id).
	void getAccounts(BinaryReader r, BinaryWriter w)
	{
		take(r, 2); // zero, id type
		int count = r.ReadInt16();
		var found = new List<KeyValuePair<short, long>>();
		for (int i = 0; i < count; i++)
		{
			string facebookId = readId(r);
			Account account = Accounts.Values.FirstOrDefault(a => a.FacebookId == facebookId);
			if (account != null)
			{
				found.Add(new KeyValuePair<short, long>((short)i, account.Id));
			}
		}
		w.Write((byte)0);
		w.Write((short)found.Count);
		foreach (var pair in found)
		{
			w.Write(pair.Key);
			w.Write(pair.Value);
		}
	}

	void sendScore(BinaryReader r, BinaryWriter w)
	{
		r.ReadByte();
		long id = r.ReadInt64();
		int score = r.ReadInt32();
		int seed = r.ReadInt32();
		short scoreCheck = r.ReadInt16();
		byte seedCheck = r.ReadByte();
		byte accountCheck = r.ReadByte();
		take(r, 5); // kart, wheels, hat, accessory, power-ups
		Account account;
		if (!Accounts.TryGetValue(id, out account) || scoreCheck != ScoreCheck(score)
			|| seedCheck != (byte)(seed * 2 % 255) || accountCheck != (byte)(id % 253))
		{
			w.Write((byte)1);
			return;
		}
		if (score > account.Best)
		{
			account.Best = score;
			account.Seed = seed;
		}
		DateTime period = periodStart(DateTime.UtcNow);
		if (score > account.TournamentBest.GetValueOrDefault(period))
		{
			account.TournamentBest[period] = score;
		}
		w.Write((byte)0);
	}

	void friendScores(BinaryReader r, BinaryWriter w)
	{
		take(r, 2); // no rewrite, no location
		long id = r.ReadInt64();
		r.ReadByte(); // no bundles
		var rows = ranked(id, readAccounts(r), a => a.Best).Take(255).ToList();
		w.Write((byte)0);
		w.Write(1);
		w.Write((byte)rows.Count);
		foreach (var row in rows)
		{
			w.Write(row.Key);
			w.Write(row.Value.Best);
			w.Write(row.Value.Seed);
		}
	}

	// The ended tournament's ranking of the sender among the sent friends; the sender's row sits at position rank.
	void topScores(BinaryReader r, BinaryWriter w)
	{
		take(r, 2); // zero, the client's current tournament type
		DateTime period = periodStart(new DateTime(r.ReadInt64() * TimeSpan.TicksPerMillisecond, DateTimeKind.Utc).AddYears(1969));
		long id = r.ReadInt64();
		var friends = new List<long>();
		for (int platforms = r.ReadByte(); platforms > 0; platforms--)
		{
			r.ReadByte(); // platform
			friends.AddRange(readAccounts(r));
		}
		Func<Account, int> score = a => a.TournamentBest.GetValueOrDefault(period);
		var rows = ranked(id, friends, score);
		int rank = rows.FindIndex(row => row.Key == -1) + 1;
		w.Write((byte)0);
		w.Write(rank > 0 ? score(Accounts[id]) : 0);
		w.Write(rank);
		w.Write(rows.Count);
		w.Write((byte)Math.Min(rows.Count, 255));
		foreach (var row in rows.Take(255))
		{
			w.Write(row.Key);
			w.Write(score(row.Value));
		}
		w.Write((byte)0);
	}

	// Those with a score among the sender (index -1) and the sent accounts (their index), best first, the sender first among equals.
	List<KeyValuePair<short, Account>> ranked(long id, List<long> friends, Func<Account, int> score)
	{
		var rows = new List<KeyValuePair<short, Account>>();
		for (int i = -1; i < friends.Count; i++)
		{
			Account account;
			if (Accounts.TryGetValue(i < 0 ? id : friends[i], out account) && score(account) > 0)
			{
				rows.Add(new KeyValuePair<short, Account>((short)i, account));
			}
		}
		return rows.OrderByDescending(row => score(row.Value)).ToList();
	}

	static List<long> readAccounts(BinaryReader r)
	{
		return Enumerable.Range(0, r.ReadInt16()).Select(i => r.ReadInt64()).ToList();
	}

	static string readId(BinaryReader r)
	{
		int length = r.ReadByte();
		return length > 0 ? Encoding.Latin1.GetString(take(r, length)) : null;
	}

	static byte[] take(BinaryReader r, int count)
	{
		byte[] bytes = r.ReadBytes(count);
		if (bytes.Length < count)
		{
			throw new EndOfStreamException();
		}
		return bytes;
	}

	// The client's AntiCheat.ScoreCheck: (score * factor) % modulus, by score range.
	static readonly int[] checkLimits = { 20000, 51000, 102000, 201000, 506000, 722000, 1022000, 2052000 };
	static readonly int[] checkFactors = { 2, 1, 2, 1, 2, 3, 2, 1, 4 };
	static readonly int[] checkModuli = { 321, 2020, 12467, 2396, 9523, 12946, 2834, 7457, 15012 };

	static short ScoreCheck(int score)
	{
		int i = 0;
		while (i < checkLimits.Length && score >= checkLimits[i])
		{
			i++;
		}
		return (short)(score * checkFactors[i] % checkModuli[i]);
	}

	// Weekly from Monday 17:00 UTC, Daily from 17:00 UTC, the others on clock boundaries (day 0 of DateTime is a Monday).
	static readonly int[] periodMinutes = { 0, 7 * 24 * 60, 24 * 60, 60, 15, 5 };

	DateTime periodStart(DateTime time)
	{
		long length = TimeSpan.TicksPerMinute * periodMinutes[TournamentType];
		long shift = TournamentType <= 2 ? 17 * TimeSpan.TicksPerHour : 0;
		long ticks = time.Ticks - shift;
		return new DateTime(ticks - ticks % length + shift, DateTimeKind.Utc);
	}
}
