/*
 * Holds shared helpers and the PlayerPrefs key names. ShortenComma truncates toward zero to two
 * decimals, so 3.14159 gives 3.14 and -1.239 gives -1.23.
 */
using UnityEngine;

public class Global  {
	public static float ShortenComma(float f){
		return ((int)(f*100))/100f;
	}
	
	/// <summary>
	/// These strings equal the literal keys that the menu, end screen and reset code pass to
	/// PlayerPrefs.
	/// </summary>
	public const string prefCoins="coins";
	public const string prefNoAds="noads";
	public const string prefLevelsPlayed="levelsPlayed";
	public const string prefHighscoreDist="highscoreDist";
	public const string prefHighscoreSpeed="highscoreSpeed";
	public const string prefSound="sound";
	public const string prefSubmitOldHighscore="prefSubmitOldHighscore";
	public const string prefMotorLevel="motorLvl";
	public const string prefBrakesLevel="brakesLvl";
	public const string prefTiresLevel="tiresLvl";
	public const string prefBoughtCar="boughtCar";
	public const string prefSelectedCar="selectedCar";
}
