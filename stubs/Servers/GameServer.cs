// Stand-in for the game's two web servers, levels-server.example/dr2/ (level name check, level and
// image upload, level images) and scores.example/dr2/ (online times), as the callers in src use them.
// A minimal HTTP/1.1 server on 127.0.0.1 that keeps what it is sent in a folder:
// levels in FOLDER/levels/NAME, images in FOLDER/lev_im/NAME.jpg, times as lines
// "level;name;time" in FOLDER/times.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs.Servers
{
	public class GameServer
	{
		const int MaxBody = 64 * 1024 * 1024;

		/// <summary>The port it listens on (the one picked when started with port 0).</summary>
		public int Port { get; private set; }

		readonly string folder;
		readonly object fileLock = new object();
		TcpListener listener;
		Thread acceptThread;
		volatile bool stopped;

		GameServer(string folder)
		{
			this.folder = Path.GetFullPath(folder);
		}

		/// <summary>Starts listening on 127.0.0.1:port (0 picks a free port) and keeps its data in folder.</summary>
		public static GameServer Start(int port, string folder)
		{
			GameServer s = new GameServer(folder);
			Directory.CreateDirectory(Path.Combine(s.folder, "levels"));
			Directory.CreateDirectory(Path.Combine(s.folder, "lev_im"));
			s.listener = new TcpListener(IPAddress.Loopback, port);
			s.listener.Start();
			s.Port = ((IPEndPoint)s.listener.LocalEndpoint).Port;
			s.acceptThread = new Thread(s.AcceptLoop) { IsBackground = true, Name = "GameServer:" + s.Port };
			s.acceptThread.Start();
			return s;
		}

		public void Stop()
		{
			stopped = true;
			try
			{
				listener.Stop();
			}
			catch (Exception)
			{
			}
			if (acceptThread != null && acceptThread != Thread.CurrentThread)
				acceptThread.Join(2000);
		}

		void AcceptLoop()
		{
			while (!stopped)
			{
				TcpClient c;
				try
				{
					c = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					break;
				}
				Task.Run(() => Serve(c));
			}
		}

		// ---- HTTP ----

		sealed class Request
		{
			public string method;
			public string path;
			public Dictionary<string, string> query = new Dictionary<string, string>();
			public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			public byte[] body = new byte[0];
		}

		sealed class Response
		{
			public int code = 200;
			public string contentType = "text/plain; charset=utf-8";
			public byte[] body = new byte[0];

			public static Response Text(int code, string text)
			{
				return new Response { code = code, body = Encoding.UTF8.GetBytes(text) };
			}
		}

		void Serve(TcpClient c)
		{
			try
			{
				using (c)
				using (NetworkStream ns = c.GetStream())
				{
					ns.ReadTimeout = 15000;
					Request req = ReadRequest(ns);
					if (req == null)
						return;
					Response resp;
					try
					{
						resp = Handle(req);
					}
					catch (Exception e)
					{
						resp = Response.Text(500, "server error: " + e.Message);
					}
					WriteResponse(ns, resp);
				}
			}
			catch (Exception)
			{
				// a broken connection ends only that request
			}
		}

		static Request ReadRequest(NetworkStream ns)
		{
			MemoryStream buf = new MemoryStream();
			byte[] chunk = new byte[8192];
			int headEnd = -1;
			while (headEnd < 0)
			{
				int n = ns.Read(chunk, 0, chunk.Length);
				if (n <= 0)
					return null;
				buf.Write(chunk, 0, n);
				headEnd = IndexOf(buf.GetBuffer(), (int)buf.Length, CrLfCrLf, 0);
				if (headEnd < 0 && buf.Length > 64 * 1024)
					return null;
			}
			byte[] all = buf.ToArray();
			string head = Encoding.ASCII.GetString(all, 0, headEnd);
			string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
			string[] first = lines[0].Split(' ');
			if (first.Length < 2)
				return null;
			Request req = new Request { method = first[0].ToUpperInvariant() };
			for (int i = 1; i < lines.Length; i++)
			{
				int colon = lines[i].IndexOf(':');
				if (colon > 0)
					req.headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
			}
			string target = first[1];
			int q = target.IndexOf('?');
			req.path = q < 0 ? target : target.Substring(0, q);
			if (q >= 0)
				ParseQuery(target.Substring(q + 1), req.query);
			req.path = Uri.UnescapeDataString(req.path);

			string expect;
			if (req.headers.TryGetValue("Expect", out expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
			{
				byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
				ns.Write(cont, 0, cont.Length);
			}

			// the body: what came after the head, then the rest
			MemoryStream body = new MemoryStream();
			body.Write(all, headEnd + 4, all.Length - headEnd - 4);
			string te, cl;
			if (req.headers.TryGetValue("Transfer-Encoding", out te) && te.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
				req.body = ReadChunked(ns, body);
			else if (req.headers.TryGetValue("Content-Length", out cl))
			{
				long len;
				if (!long.TryParse(cl, out len) || len < 0 || len > MaxBody)
					return null;
				while (body.Length < len)
				{
					int n = ns.Read(chunk, 0, (int)Math.Min(chunk.Length, len - body.Length));
					if (n <= 0)
						return null;
					body.Write(chunk, 0, n);
				}
				req.body = body.ToArray();
				if (req.body.Length > len)
					Array.Resize(ref req.body, (int)len);
			}
			return req;
		}

		static byte[] ReadChunked(NetworkStream ns, MemoryStream start)
		{
			// gather the raw chunked data until the last chunk, then decode it
			MemoryStream raw = start;
			byte[] chunk = new byte[8192];
			while (true)
			{
				byte[] data = raw.ToArray();
				MemoryStream outp = new MemoryStream();
				int pos = 0;
				bool complete = false;
				while (true)
				{
					int lineEnd = IndexOf(data, data.Length, CrLf, pos);
					if (lineEnd < 0)
						break;
					string sizeText = Encoding.ASCII.GetString(data, pos, lineEnd - pos).Split(';')[0].Trim();
					int size;
					if (!int.TryParse(sizeText, System.Globalization.NumberStyles.HexNumber, null, out size) || size < 0)
						throw new IOException("bad chunk");
					if (size == 0)
					{
						complete = true;
						break;
					}
					if (lineEnd + 2 + size + 2 > data.Length)
						break;
					outp.Write(data, lineEnd + 2, size);
					pos = lineEnd + 2 + size + 2;
				}
				if (complete)
					return outp.ToArray();
				if (raw.Length > MaxBody)
					throw new IOException("body too large");
				int n = ns.Read(chunk, 0, chunk.Length);
				if (n <= 0)
					throw new IOException("connection closed");
				raw.Write(chunk, 0, n);
			}
		}

		static void WriteResponse(NetworkStream ns, Response r)
		{
			string head = "HTTP/1.1 " + r.code + " " + Reason(r.code) + "\r\n"
				+ "Content-Type: " + r.contentType + "\r\n"
				+ "Content-Length: " + r.body.Length + "\r\n"
				+ "Connection: close\r\n\r\n";
			byte[] h = Encoding.ASCII.GetBytes(head);
			ns.Write(h, 0, h.Length);
			ns.Write(r.body, 0, r.body.Length);
			ns.Flush();
		}

		static string Reason(int code)
		{
			switch (code)
			{
				case 200: return "OK";
				case 400: return "Bad Request";
				case 404: return "Not Found";
				case 405: return "Method Not Allowed";
				default: return "Internal Server Error";
			}
		}

		static void ParseQuery(string query, Dictionary<string, string> into)
		{
			foreach (string pair in query.Split('&'))
			{
				if (pair.Length == 0)
					continue;
				int eq = pair.IndexOf('=');
				string k = eq < 0 ? pair : pair.Substring(0, eq);
				string v = eq < 0 ? "" : pair.Substring(eq + 1);
				into[Decode(k)] = Decode(v);
			}
		}

		// as PHP decodes $_GET: '+' is a space, then %XX
		static string Decode(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}

		// ---- the game's endpoints ----

		Response Handle(Request req)
		{
			string p = req.path;
			if (p == "/dr2/new_lev.php")
			{
				string l;
				if (!req.query.TryGetValue("l", out l) || !SafeName(l))
					return Response.Text(400, "bad level name");
				return Response.Text(200, File.Exists(Path.Combine(folder, "levels", l)) ? "true" : "false");
			}
			if (p == "/dr2/upload_lev.php" || p == "/dr2/upload_img.php")
			{
				if (req.method != "POST")
					return Response.Text(405, "POST a form");
				string ct;
				req.headers.TryGetValue("Content-Type", out ct);
				string boundary = Boundary(ct);
				if (boundary == null)
					return Response.Text(400, "not multipart/form-data");
				foreach (Part part in ParseMultipart(req.body, boundary))
				{
					if (part.name != "theFile" || part.fileName == null)
						continue;
					string name = Path.GetFileName(part.fileName);
					if (!SafeName(name))
						return Response.Text(400, "bad file name");
					string dir = Path.Combine(folder, p == "/dr2/upload_lev.php" ? "levels" : "lev_im");
					lock (fileLock)
						File.WriteAllBytes(Path.Combine(dir, name), part.data);
					return Response.Text(200, "ok");
				}
				return Response.Text(400, "no file");
			}
			if (p.StartsWith("/dr2/lev_im/"))
			{
				string name = p.Substring("/dr2/lev_im/".Length);
				string file = Path.Combine(folder, "lev_im", name);
				if (!SafeName(name) || !File.Exists(file))
					return Response.Text(404, "Not Found");
				byte[] data;
				lock (fileLock)
					data = File.ReadAllBytes(file);
				return new Response { contentType = "image/jpeg", body = data };
			}
			if (p == "/dr2/add_time.php")
			{
				string l, n, t;
				if (!req.query.TryGetValue("l", out l) || !req.query.TryGetValue("n", out n) || !req.query.TryGetValue("t", out t))
					return Response.Text(400, "missing l, n or t");
				string line = Flat(l) + ";" + Flat(n) + ";" + Flat(t) + "\n";
				lock (fileLock)
					File.AppendAllText(Path.Combine(folder, "times.txt"), line, new UTF8Encoding(false));
				return Response.Text(200, "ok");
			}
			return Response.Text(404, "Not Found");
		}

		static string Flat(string s)
		{
			return s.Replace("\r", " ").Replace("\n", " ");
		}

		static bool SafeName(string name)
		{
			return !string.IsNullOrEmpty(name) && name != "." && name != ".."
				&& name.IndexOfAny(new[] { '/', '\\', '\0' }) < 0;
		}

		// ---- multipart/form-data ----

		sealed class Part
		{
			public string name;
			public string fileName;
			public byte[] data;
		}

		static readonly byte[] CrLf = { 13, 10 };
		static readonly byte[] CrLfCrLf = { 13, 10, 13, 10 };

		static string Boundary(string contentType)
		{
			if (contentType == null || !contentType.TrimStart().StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
				return null;
			Match m = Regex.Match(contentType, "boundary\\s*=\\s*(?:\"([^\"]+)\"|([^;\\s]+))", RegexOptions.IgnoreCase);
			if (!m.Success)
				return null;
			return m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
		}

		static List<Part> ParseMultipart(byte[] body, string boundary)
		{
			List<Part> parts = new List<Part>();
			byte[] delim = Encoding.ASCII.GetBytes("--" + boundary);
			byte[] nextDelim = Encoding.ASCII.GetBytes("\r\n--" + boundary);
			int pos = IndexOf(body, body.Length, delim, 0);
			while (pos >= 0)
			{
				pos += delim.Length;
				// "--" after the boundary closes the form
				if (pos + 1 < body.Length && body[pos] == '-' && body[pos + 1] == '-')
					break;
				int lineEnd = IndexOf(body, body.Length, CrLf, pos);
				if (lineEnd < 0)
					break;
				int headStart = lineEnd + 2;
				int dataStart;
				string head;
				if (headStart + 1 < body.Length && body[headStart] == 13 && body[headStart + 1] == 10)
				{
					head = "";
					dataStart = headStart + 2;
				}
				else
				{
					int headEnd = IndexOf(body, body.Length, CrLfCrLf, headStart);
					if (headEnd < 0)
						break;
					head = Encoding.UTF8.GetString(body, headStart, headEnd - headStart);
					dataStart = headEnd + 4;
				}
				int end = IndexOf(body, body.Length, nextDelim, dataStart);
				if (end < 0)
					break;
				Part part = new Part { data = new byte[end - dataStart] };
				Array.Copy(body, dataStart, part.data, 0, part.data.Length);
				foreach (string line in head.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
				{
					if (!line.StartsWith("Content-Disposition:", StringComparison.OrdinalIgnoreCase))
						continue;
					part.name = Param(line, "name");
					part.fileName = Param(line, "filename");
				}
				parts.Add(part);
				pos = end + 2;
			}
			return parts;
		}

		static string Param(string header, string key)
		{
			Match m = Regex.Match(header, "(?:^|[;\\s])" + key + "\\s*=\\s*(?:\"((?:[^\"\\\\]|\\\\.)*)\"|([^;\\s]*))", RegexOptions.IgnoreCase);
			if (!m.Success)
				return null;
			if (m.Groups[1].Success)
				return Regex.Replace(m.Groups[1].Value, "\\\\(.)", "$1");
			return m.Groups[2].Value;
		}

		static int IndexOf(byte[] data, int length, byte[] pattern, int start)
		{
			for (int i = Math.Max(start, 0); i <= length - pattern.Length; i++)
			{
				int j = 0;
				while (j < pattern.Length && data[i + j] == pattern[j])
					j++;
				if (j == pattern.Length)
					return i;
			}
			return -1;
		}
	}
}
