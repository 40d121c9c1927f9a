/*
 * Keeps one static table of UI strings for one language at a time. Init empties the table and
 * refills it: German for the exact name German, English for any other value. If nothing has loaded
 * the table yet, Get fills it with English on first use. For an absent key, Get returns a marker
 * text naming that key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LNG {
	static System.Collections.Hashtable LanguageText = new Hashtable();
	static Dictionary<string,int> cg;
	
	public static void Init(string lng)
	{
		// Clearing first matters because Hashtable.Add throws on a key already present, so a
		// second Init would fail without it.
		LanguageText.Clear();
		CreateLanguageHashtables(lng);
	}
	
	public static bool IsInited()
	{
		// True once any language is loaded, since every branch adds entries.
		return (LanguageText.Count > 0);
	}
	
	public static string Get(string sKey)
	{
		if (LanguageText.Count == 0) Init(string.Empty);
		
		try {
			// A missing key gives null from the Hashtable indexer and a null key throws; both end
			// in the same marker text.
			string sValue = (string)LanguageText[sKey];
			if (sValue == null) sValue = "!!Key = " + sKey + " not found!!";
			return sValue;
		} catch(Exception) {
			return "!!Key = " + sKey + " not found!!";
		}	
	}
	
	static void CreateLanguageHashtables(string sLanguage)
	{
		switch(sLanguage)
		{
		// The match is case-sensitive; any other name, an empty one included, falls to the default
		// branch.
		case "German":	
			LanguageText.Add("HIGHSCORE", "Highscore:");
			LanguageText.Add("MENU_CAPTION", "Menü");
			LanguageText.Add("GAME_LEVEL", "Level");
			LanguageText.Add("GAME_WIN", "Gewonnen!");
			LanguageText.Add("GAME_FAIL", "Versuchs nochmal!");
			LanguageText.Add("GET_COINS","Hol' Münzen");
			LanguageText.Add("LOADING","Lade...");
			LanguageText.Add("CARSELECT","Wähle Auto");
			LanguageText.Add("BRAKES","Bremsen");
			LanguageText.Add("TIRES","Reifen");
			LanguageText.Add("MOTOR","Motor");
			LanguageText.Add("GO","Los!");
			LanguageText.Add("BACK","Zurück");
			
			LanguageText.Add("HIGHSPEED","Höchstgeschw.:");
			LanguageText.Add("DISTANCE","Distanz:");
			LanguageText.Add("REPEAT","Nochmal");
			LanguageText.Add("WRITEREVIEW","Bewertung");
			LanguageText.Add("COMINGSOON","Kommt bald!");
			LanguageText.Add("SELECTCAR","Wählen");
			LanguageText.Add("PLSREVIEW","Wir würden uns über\neine Bewertung freuen!");
			
			LanguageText.Add("GAMEOVER","Verhaftet!");
			LanguageText.Add("LOSTTRACK","Du bist vom Weg abgekommen!");
				
			LanguageText.Add("MENU_HIGHSCORE_DIST","Highscore\nDistanz:\n\n");
			LanguageText.Add("MENU_HIGHSCORE_SPEED","Highscore\nGeschw.:\n\n");
			break;

		default:		
			LanguageText.Add("HIGHSCORE", "Highscore:");
			LanguageText.Add("MENU_CAPTION", "Menu");
			LanguageText.Add("GAME_LEVEL", "Level");
			LanguageText.Add("GAME_WIN", "Win!");
			LanguageText.Add("GAME_FAIL", "Try Again!");
			LanguageText.Add("GET_COINS","Get Coins");
			LanguageText.Add("LOADING","Loading...");
			LanguageText.Add("CARSELECT","Select Car");
			LanguageText.Add("BRAKES","Brakes");
			LanguageText.Add("TIRES","Tires");
			LanguageText.Add("MOTOR","Motor");
			LanguageText.Add("GO","Go!");
			LanguageText.Add("BACK","Back");
			LanguageText.Add("HIGHSPEED","High Speed:");
			LanguageText.Add("DISTANCE","Distance:");
			LanguageText.Add("REPEAT","Repeat");
			LanguageText.Add("WRITEREVIEW","Write Review");
			LanguageText.Add("COMINGSOON","Coming soon!");
			LanguageText.Add("SELECTCAR","Select");
			LanguageText.Add("PLSREVIEW","We would appreciate\na nice review a lot!");
			
			LanguageText.Add("GAMEOVER","Busted!");
			LanguageText.Add("LOSTTRACK","You Lost The Track!");
			LanguageText.Add("MENU_HIGHSCORE_DIST","Highscore\nDistance:\n\n");
			LanguageText.Add("MENU_HIGHSCORE_SPEED","Highscore\nSpeed:\n\n");
			break;
		}
		// Added after the switch so every language gets the credits entry.
		LanguageText.Add("MENU_CREDITS","COPYRIGHT 2013 SELTAZA, ALEX SAMPLE");
	}
}
