// Stand-in for the game's two web servers, levels-server.example/dr2/ (level name check, level and
// image upload, level images) and scores.example/dr2/ (online times), as the callers in src use them.
// ASP.NET Core's minimal hosting on 127.0.0.1, keeping what it is sent in a folder:
// levels in FOLDER/levels/NAME, images in FOLDER/lev_im/NAME.jpg, times as lines
// "level;name;time" in FOLDER/times.txt.
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Connections;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Stubs.Servers
{
	public static class GameServer
	{
		static readonly object fileLock = new object();

		/// <summary>Starts listening on 127.0.0.1:port and keeps its data in folder; a SocketException when the port is taken.</summary>
		public static void Start(int port, string folder)
		{
			string levels = Directory.CreateDirectory(Path.Combine(folder, "levels")).FullName;
			string images = Directory.CreateDirectory(Path.Combine(folder, "lev_im")).FullName;
			string times = Path.Combine(Path.GetFullPath(folder), "times.txt");
			// no configuration files, no logging: the example's output stays its own
			WebApplicationBuilder builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
			builder.WebHost.UseKestrelCore().ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
			builder.Services.AddRoutingCore();
			builder.Services.AddSingleton<IHostLifetime, NoSignals>();
			WebApplication app = builder.Build();
			app.Map("/dr2/new_lev.php", (string l) => l == null ? Results.Text("bad level name", statusCode: 400)
				: Results.Text(File.Exists(Path.Combine(levels, l)) ? "true" : "false"));
			app.Map("/dr2/upload_lev.php", (HttpRequest r) => Upload(r, levels));
			app.Map("/dr2/upload_img.php", (HttpRequest r) => Upload(r, images));
			app.Map("/dr2/lev_im/{name}", (string name) =>
			{
				lock (fileLock)
					return File.Exists(Path.Combine(images, name)) ? Results.Bytes(File.ReadAllBytes(Path.Combine(images, name)), "image/jpeg")
						: Results.Text("Not Found", statusCode: 404);
			});
			app.Map("/dr2/add_time.php", (string l, string n, string t) =>
			{
				if (l == null || n == null || t == null)
					return Results.Text("missing l, n or t", statusCode: 400);
				lock (fileLock)
					File.AppendAllText(times, l + ";" + n + ";" + t + "\n");
				return Results.Text("ok");
			});
			try
			{
				app.Start();
			}
			catch (IOException e) when (e.InnerException is AddressInUseException)
			{
				throw new SocketException((int)SocketError.AddressAlreadyInUse);
			}
		}

		// the file sent as the form's "theFile", kept under its own name in dir
		static async Task<IResult> Upload(HttpRequest r, string dir)
		{
			IFormFile file = (await r.ReadFormAsync()).Files["theFile"];
			if (file == null)
				return Results.Text("no file", statusCode: 400);
			MemoryStream data = new MemoryStream();
			await file.CopyToAsync(data);
			lock (fileLock)
				File.WriteAllBytes(Path.Combine(dir, Path.GetFileName(file.FileName)), data.ToArray());
			return Results.Text("ok");
		}

		// leaves Ctrl+C and the end of the process to the example, which never stops the server
		sealed class NoSignals : IHostLifetime
		{
			public Task WaitForStartAsync(CancellationToken cancel) { return Task.CompletedTask; }
			public Task StopAsync(CancellationToken cancel) { return Task.CompletedTask; }
		}
	}
}
