// Stand-in for the game's web API (gift codes, server time): an HttpListener on 127.0.0.1 only, answering POST /v1/giftcode from giftcodes.json and GET /v1/time with the machine's time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public static class WebApiServer
{
	static HttpListener listener;
	static int listening;

	/// <summary>
	/// Starts listening on the port (once per process) and returns the port it listens on: a free one when
	/// the port is 0 or taken.
	/// </summary>
	public static int Start(int port)
	{
		if (listener != null)
			return listening;
		if (port <= 0 || !Listen(port))
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			if (!Listen(port))
				throw new InvalidOperationException("Web API stand-in: cannot listen on 127.0.0.1:" + port);
		}
		listening = port;
		Task.Run(Serve);
		return port;
	}

	static bool Listen(int port)
	{
		HttpListener http = new HttpListener();
		http.Prefixes.Add("http://127.0.0.1:" + port + "/");
		try
		{
			http.Start();
		}
		catch (HttpListenerException)
		{
			http.Close();
			return false;
		}
		listener = http;
		return true;
	}

	static async Task Serve()
	{
		while (true)
		{
			HttpListenerContext context = await listener.GetContextAsync();
			try
			{
				Answer(context);
			}
			catch (Exception e) when (e is IOException || e is HttpListenerException)
			{
			}
		}
	}

	static void Answer(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath;
		string answer;
		if (context.Request.HttpMethod == "POST" && path == "/v1/giftcode")
		{
			using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				answer = GiftCode(reader.ReadToEnd());
		}
		else if (context.Request.HttpMethod == "GET" && path == "/v1/time")
		{
			answer = "{\"status\":1,\"current_time\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "}";
		}
		else
		{
			context.Response.StatusCode = 404;
			answer = "{\"status\":0}";
		}
		byte[] body = Encoding.UTF8.GetBytes(answer);
		context.Response.ContentType = "application/json; charset=UTF-8";
		context.Response.ContentLength64 = body.Length;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	/// <summary>
	/// The request is {"product_uuid":..., "giftcode":...}; a known code answers status 1 with its value,
	/// currency_code and cost, anything else status 0.
	/// </summary>
	static string GiftCode(string request)
	{
		string code = null;
		try
		{
			using (JsonDocument json = JsonDocument.Parse(request))
			{
				JsonElement element;
				if (json.RootElement.TryGetProperty("giftcode", out element) && element.ValueKind == JsonValueKind.String)
					code = element.GetString();
			}
		}
		catch (JsonException)
		{
		}
		Dictionary<string, JsonElement> codes = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(
			File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "giftcodes.json")));
		JsonElement gift;
		if (code == null || !codes.TryGetValue(code, out gift))
			return "{\"status\":0}";
		return "{\"status\":1,\"value\":" + gift.GetProperty("value").GetRawText()
			+ ",\"currency_code\":" + gift.GetProperty("currency_code").GetRawText()
			+ ",\"cost\":" + gift.GetProperty("cost").GetRawText() + "}";
	}
}
