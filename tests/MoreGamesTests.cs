using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MoreGamesTests
{
	/// <summary>
	/// Goes four folders up from the test binary to the stub folder holding apps.json and the icons
	/// it lists.
	/// </summary>
	private static readonly string Catalog = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/moregames");
	private readonly Example example = new Example();
	private readonly StringWriter output = new StringWriter();

	public MoreGamesTests()
	{
		// Each test instance redirects Console into its own StringWriter, so output from one test
		// does not leak into another's checks.
		Console.SetOut(output);
	}

	// The stand-in catalog server, serving a folder until disposed.
	private sealed class Server : IDisposable
	{
		private readonly Process process;

		/// <summary>
		/// Polls the port up to 100 times, 100 ms apart, so a test does not send requests before
		/// the server listens. If the port never answers, the constructor returns anyway.
		/// </summary>
		public Server(string folder)
		{
			process = Process.Start("python3", new[] { "-m", "http.server", "8642", "--bind", "127.0.0.1", "--directory", folder });
			for (int i = 0; i < 100; i++)
				try { new TcpClient("127.0.0.1", 8642).Dispose(); return; }
				catch (SocketException) { Thread.Sleep(100); }
		}

		public void Dispose()
		{
			// Waiting for exit frees the port before the next test starts its own server.
			process.Kill();
			process.WaitForExit();
		}
	}

	/// <summary>
	/// Returns the named child of the item at the given index under apps; First throws if no child
	/// has that name.
	/// </summary>
	private Transform Item(int index, string child)
	{
		var item = example.Find("apps").GetChild(index);
		return Enumerable.Range(0, item.childCount).Select(item.GetChild).First(found => found.name == child);
	}

	[Fact]
	public void OpeningThePopupListsTheCatalogOnceAndRetriesAfterAFailure()
	{
		example.Run("moregames");
		// No server is running yet, so the fetch fails and the failure is logged.
		Assert.Contains("ERROR: Connection refused", output.ToString());
		example.Run("close");
		using (new Server(Catalog))
		{
			example.Run("moregames");
			var popup = example.popup;
			Assert.Equal(new[] { "Tower Defense", "Puzzle Blocks", "Street Racing" }, new[] { 0, 1, 2 }.Select(i => Item(i, "name").GetComponent<Text>().text));
			// Each icon texture is named after the URL it was fetched from.
			Assert.Equal("http://127.0.0.1:8642/icon2.png", Item(1, "content").GetChild(0).GetComponent<RawImage>().texture.name);
			Assert.False(Item(1, "loading").gameObject.activeSelf);
			Assert.True(Item(1, "content").gameObject.activeSelf);
			// Content starts at x 400 and slides to 0 within a second.
			Assert.Equal(400, Item(1, "content").localPosition.x);
			Assert.False(example.Find("apps").GetChild(3).gameObject.activeSelf);
			example.Run("wait 1");
			Assert.Equal(0, Item(1, "content").localPosition.x);
			example.Run("close");
			example.Run("moregames");
			// Reopening after close gives the same popup, and apps still holds the three items
			// plus the inactive fourth child, so the catalog is not listed a second time.
			Assert.Same(popup, example.popup);
			Assert.Equal(4, example.Find("apps").childCount);
		}
	}

	[Fact]
	public void AnIconThatFailsToLoadLeavesItsItemLoading()
	{
		var folder = Directory.CreateTempSubdirectory().FullName;
		// Only apps.json is copied, so the list loads while every icon request fails.
		File.Copy(Path.Combine(Catalog, "apps.json"), Path.Combine(folder, "apps.json"));
		using (new Server(folder))
			example.Run("moregames");
		// These checks run after the server is stopped, on the state Run left behind.
		Assert.Equal("Loading error!", Item(1, "name").GetComponent<Text>().text);
		Assert.True(Item(1, "loading").gameObject.activeSelf);
		Assert.False(Item(1, "content").gameObject.activeSelf);
	}

	[Fact]
	public void OpeningAnAppGivesItsStoreAddress()
	{
		example.Run("moregames");
		example.Run("open 0");
		// Before any catalog has loaded, opening an app prints no OpenURL.
		Assert.DoesNotContain("OpenURL", output.ToString());
		example.Run("close");
		using (new Server(Catalog))
			example.Run("moregames");
		example.Run("open 1");
		Assert.Contains("OpenURL market://details?id=com.example.puzzle", output.ToString());
	}
}
