/*
 * Starts the start-up scenes and checks what each path does: with and without the expansion file,
 * without storage, with the back key, when the scene is entered again, and the plain video scene.
 * The expansion file is an empty file written into a temporary folder, and ExpansionFile points
 * the downloader's path at that folder. Checks read the host's recorded state: the loaded scene,
 * the quit flag, the log, the movies played, the alerts and the analytics sessions.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Job 1: the start-up scenes as the example lays them out.</summary>
public class StartUpTests : GameTest {
	
	/// <summary>
	/// Each test instance makes its own temporary folder, so tests never see each other's expansion
	/// files. Dispose removes the folder with its contents.
	/// </summary>
	readonly string folder = Directory.CreateTempSubdirectory("dino-obb").FullName;
	
	public override void Dispose () {
		base.Dispose();
		Directory.Delete(folder, true);
	}
	
	void ExpansionFile () {
		// Only the file's existence at this name matters. Its contents are empty.
		File.WriteAllText(Path.Combine(folder, "main.1.com.example.dino.obb"), "");
		GooglePlayDownloader.ExpansionPath = folder;
	}
	
	[Fact]
	public void FirstLaunchWithExpansionFile_PlaysVideoFadesAndLoadsHome () {
		ExpansionFile();
		Load("InitialStartUp");
		Assert.Single(Analytics.Flurry.Instance.sessions);
		Wait(1.1f);
		// The video starts within 1.1 s, with the fade over it. Home follows by about 3.1 s.
		Assert.Equal("intro_android.mp4", Handheld.lastMovie);
		Assert.Contains("fade alpha", Screen());
		Wait(2f);
		Assert.Equal("Home", Host.LoadedScene);
		// With the file present, no fetch is asked for.
		Assert.Equal(0, GooglePlayDownloader.FetchCount);
		Assert.False(Host.QuitRequested);
	}
	
	[Fact]
	public void WithoutExpansionFile_AsksTheFetchAndQuitsAfterASecondWithoutTheVideo () {
		GooglePlayDownloader.ExpansionPath = folder;
		Load("InitialStartUp");
		Host.Step();
		Assert.Equal(1, GooglePlayDownloader.FetchCount);
		// The quit comes between 0.9 and 1.1 s after the fetch, and no video plays before it.
		Wait(0.9f);
		Assert.False(Host.QuitRequested);
		Wait(0.2f);
		Assert.True(Host.QuitRequested);
		Assert.Contains("Error: MainOBBPAth is NULL! Exiting...", Host.Log);
		Assert.Equal(0, Handheld.movieCount);
	}
	
	[Fact]
	public void WithoutStorage_ShowsTheAlertAndStays () {
		// No expansion path is set here. The scene shows the storage alert once, plays nothing and
		// stays.
		Load("InitialStartUp");
		Wait(3f);
		Assert.Equal(new[] { "Error: External storage is not available! [Ok]" }, EtceteraAndroid.alerts);
		Assert.Equal(0, Handheld.movieCount);
		Assert.Equal("InitialStartUp", Host.LoadedScene);
	}
	
	[Fact]
	public void BackKey_Quits () {
		Load("InitialStartUp");
		Key("escape");
		Assert.True(Host.QuitRequested);
	}
	
	[Fact]
	public void SecondVisit_DoesNothing () {
		ExpansionFile();
		Load("InitialStartUp");
		Wait(1.1f);
		// Loading the scene a second time plays no second movie and opens no second session, and
		// it no longer moves on to Home.
		Load("InitialStartUp");
		Wait(3f);
		Assert.Equal(1, Handheld.movieCount);
		Assert.Single(Analytics.Flurry.Instance.sessions);
		Assert.Equal("InitialStartUp", Host.LoadedScene);
	}
	
	[Fact]
	public void PlayVideo_PlaysVideoFadesThenBackgroundMusic () {
		Load("PlayVideo");
		Host.Step();
		Assert.Equal("intro.mp4", Handheld.lastMovie);
		Assert.Contains("fade alpha", Screen());
		AudioSource music = Find("Sounds").audio;
		// The music is silent while the video plays and starts after about a second, with the
		// listener volume at 0.4.
		Assert.False(music.isPlaying);
		Wait(1.1f);
		Assert.True(music.isPlaying);
		Assert.Equal(0.4f, AudioListener.volume);
	}
}
