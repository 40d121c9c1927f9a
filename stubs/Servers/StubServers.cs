// Stand-in for the game's remote servers (promo config server and highscore server), on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public static class StubServers
{
	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
		Start(port);
		Console.WriteLine("[Servers] listening on http://127.0.0.1:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	// Serves on a background thread until the returned listener is stopped.
	public static HttpListener Start(int port)
	{
		string baseUrl = "http://127.0.0.1:" + port;
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(baseUrl + "/");
		listener.Start();
		List<double> scores = new List<double>();
		Thread thread = new Thread(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				try { Handle(context, baseUrl, scores); }
				catch (Exception) { }
				context.Response.Close();
			}
		});
		thread.IsBackground = true;
		thread.Start();
		return listener;
	}

	static void Handle(HttpListenerContext context, string baseUrl, List<double> scores)
	{
		HttpListenerRequest request = context.Request;
		HttpListenerResponse response = context.Response;
		string path = request.Url.AbsolutePath;
		if (request.HttpMethod == "GET" && path == "/games/init")
		{
			string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "promo.json")).Replace("{base}", baseUrl);
			Send(response, "application/json", Encoding.UTF8.GetBytes(json));
		}
		else if (request.HttpMethod == "GET" && path == "/promo.png")
			Send(response, "image/png", File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "promo.png")));
		else if (path == "/highscore" && (request.HttpMethod == "GET" || request.HttpMethod == "POST"))
		{
			string value = request.QueryString["score"];
			if (request.HttpMethod == "POST")
				using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding))
					value = HttpUtility.ParseQueryString(reader.ReadToEnd())["score"];
			double score;
			if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out score))
			{
				response.StatusCode = 400;
				return;
			}
			lock (scores)
			{
				if (request.HttpMethod == "POST")
					scores.Add(score);
				int rank = 1 + scores.FindAll(s => s > score).Count;
				Send(response, "text/plain", Encoding.UTF8.GetBytes(rank + " " + scores.Count));
			}
		}
		else
			response.StatusCode = 404;
	}

	static void Send(HttpListenerResponse response, string contentType, byte[] body)
	{
		response.ContentType = contentType;
		response.ContentLength64 = body.Length;
		response.OutputStream.Write(body, 0, body.Length);
	}
}
