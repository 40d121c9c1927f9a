/*
 * Loads a language's texts and checks lookups: German has its own, French falls back to English,
 * and unknown keys return a marker.
 */
using Xunit;

public class TextsTests
{
	[Fact]
	public void GermanEnglishAndMissingKey()
	{
		LNG.Init("German");
		Assert.Equal("Verhaftet!", LNG.Get("GAMEOVER"));
		LNG.Init("French");
		Assert.Equal("Busted!", LNG.Get("GAMEOVER"));
		Assert.Equal("COPYRIGHT 2013 SELTAZA, ALEX SAMPLE", LNG.Get("MENU_CREDITS"));
		Assert.Equal("!!Key = NOPE not found!!", LNG.Get("NOPE"));
	}
}
