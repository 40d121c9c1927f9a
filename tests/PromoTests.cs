using System;
using System.Net;
using System.Net.Sockets;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The stand-in servers on a free port, named in GAME_SERVER before the world starts (serve false: the
/// address answers nothing).</summary>
static class TestServer
{
	static HttpListener listener;

	public static bool Start(bool serve, bool gui3d)
	{
		Stop();
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		if (serve) listener = StubServers.Start(port);
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
		return gui3d;
	}

	public static void Stop()
	{
		if (listener != null) listener.Stop();
		listener = null;
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
	}
}

/// <summary>Job 15: the promo config and image from the promo server.</summary>
public class PromoTests : GameTest
{
	public PromoTests() : base(TestServer.Start(true, false)) { }

	public override void Dispose()
	{
		TestServer.Stop();
		base.Dispose();
	}

	/// <summary>An endless race as the garage hands it on, with the given fuel (it burns 1.5 a second after the 5 s countdown).</summary>
	void Race(int fuel)
	{
		PlayerPrefs.SetInt("Game Mode", 1);
		PlayerPrefs.SetInt("first time endless", 1);
		PlayerPrefs.SetInt("Durability", fuel);
		Do("load 4");
		Engine.Run(3);
	}

	/// <summary>Braking after the countdown, the car burns its fuel standing: game over at about 35 s.</summary>
	void RaceStoppedUntilTheFuelEnds()
	{
		Race(45);
		Wait(6);
		Do("click UIManager NormalBrakeOn");
		Wait(32);
		Assert.Contains("Game Over", Screen());
	}

	[Fact]
	public void ConfigAppliedAtStartAndThePromoOnTheEndScreenOpensItsLink()
	{
		RaceStoppedUntilTheFuelEnds();
		Assert.Contains("[MoPub] show interstitial", Out.ToString());
		Assert.EndsWith("/promo.png", Find<YoyoHeadImage>().GetComponent<RawImage>().texture.name);
		Do("click YoyoHeadImage OpenURL");
		Assert.Contains("[OpenURL] http://promo.example/stub-campaign-1", Out.ToString());
	}

	[Fact]
	public void TheThirdRaceRefetchesAndSavesLevelDynamicsAndRevives()
	{
		Race(60);
		Race(60);
		Assert.Equal(100, GameConstants.constants.levelDynamics[0].moneyOnWin);
		Assert.False(PlayerPrefs.HasKey("moneyOnWin0"));

		Race(60);
		GameConstants c = GameConstants.constants;
		Assert.Equal(3333, c.levelDynamics[2].moneyOnWin);
		Assert.Equal(93f, c.levelDynamics[2].timeForLevel);
		Assert.Equal(3, c.EndlessReviveCount);
		Assert.Equal(1111, PlayerPrefs.GetInt("moneyOnWin0"));
		Assert.Equal(6, PlayerPrefs.GetInt("revivePerLevel2"));
		Assert.Equal(150, PlayerPrefs.GetInt("EndlessReviveCoin"));
	}

	[Fact]
	public void WithoutAServerNothingIsAppliedAndNoPromoShows()
	{
		TestServer.Start(false, false);
		Game.Start(false, 1, null);
		Engine.Run(3);
		Race(60);
		Race(60);
		RaceStoppedUntilTheFuelEnds();
		Assert.DoesNotContain("[MoPub] show interstitial", Out.ToString());
		Assert.Null(Find<YoyoHeadImage>());
		Assert.Equal(100, GameConstants.constants.levelDynamics[0].moneyOnWin);
		Assert.False(PlayerPrefs.HasKey("moneyOnWin0"));
	}
}
