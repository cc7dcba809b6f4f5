using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AppTests
{
	static App NewApp()
	{
		Engine.Reset();
		// A new GUID folder per test keeps anything saved under persistentDataPath from carrying
		// over between tests.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "trial-tests", System.Guid.NewGuid().ToString());
		return new GameObject("App").AddComponent<App>();
	}

	[Fact]
	public void PlayMusicFadesTheNewTrackInAndRemovesTheOld()
	{
		App app = NewApp();
		app.PlayMusic(new AudioClip { name = "old" });
		for (int i = 0; i < 20; i++) Engine.Step(0.02f);
		app.PlayMusic(new AudioClip { name = "new" });
		for (int i = 0; i < 50; i++) Engine.Step(0.02f);
		AudioSource music = app.GetComponent<AudioSource>();
		Assert.Equal("new", music.clip.name);
		Assert.True(music.isPlaying);
		Assert.Single(app.GetComponentsInChildren<AudioSource>());
		// After 50 steps of 0.02 s the old track's source is gone and the new one has faded up to
		// about 0.2.
		Assert.InRange(music.volume, 0.17f, 0.23f);

		App.Music = false;
		for (int i = 0; i < 5; i++) Engine.Step(0.02f);
		Assert.True(music.volume < 0.2f);
	}

	[Fact]
	public void ReportScoreSavesPointsBySceneIndexAndSubmitsBothBoards()
	{
		NewApp();
		Application.scenes.AddRange(Enumerable.Repeat<System.Action>(() => { }, 62));
		OpenFeintFacade.submitted.Clear();
		OpenFeintFacade online = new OpenFeintFacade();
		// An older copy in plain PlayerPrefs is read while PlayerPrefs2 has none.
		PlayerPrefs.SetString("points2", "[0, 100.5]");
		App.ProductInfo pack = App.pack0;
		pack.currentLevel = 2;
		// Level 2 of pack0 is scene index 3: 59.6 s saves 180 - 59.6 = 120.4 points there, the
		// time is submitted rounded to 60, and the total 100.5 + 120.4 = 220.9 is submitted as
		// 221.
		pack.ReportScore(online, 59.6f);

		ArrayList points = (ArrayList)MiniJSON.JsonDecode(PlayerPrefs2.GetString("points2"));
		Assert.Equal(63, points.Count);
		Assert.Equal(100.5, (double)points[1]);
		Assert.Equal(180 - 59.6f, (double)points[3], 3);
		Assert.Equal("752667", OpenFeintFacade.submitted[0].Key);
		Assert.Equal(60, OpenFeintFacade.submitted[0].Value);
		Assert.Equal("693616", OpenFeintFacade.submitted[1].Key);
		Assert.Equal(221, OpenFeintFacade.submitted[1].Value);

		// PlayerPrefs2 wins once it has a copy.
		PlayerPrefs.SetString("points2", "[0, 0, 0, 0]");
		pack.currentLevel = 0;
		pack.ReportScore(online, 80);
		// Index 1 now holds 180 - 80 = 100, so the total is 100 + 120.4 = 220.4, submitted as 220;
		// the plain copy would have given 100.
		Assert.Equal(220, OpenFeintFacade.submitted[3].Value);
	}
}
