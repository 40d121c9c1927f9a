// The 3D-button build's scenes (--3dgui): 0 the menu, 1 the police chase, 2 the classic garage. 3D buttons are
// objects with a collider and a renderer in front of a camera; GUI3dMaster names the ones under the mouse.
using System.Linq;
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static class Scenes3d
	{
		public static void Register()
		{
			Engine.AddScene("Menu", Menu);
			Engine.AddScene("Chase", Chase);
			Engine.AddScene("Garage", Garage);
		}

		/// <summary>A 3D button: a box with a renderer, and its label.</summary>
		static GameObject Button(string name, Transform parent, float x, float y, string label = null, string key = null)
		{
			GameObject b = Obj(name, parent, new Vector3(x, y, 0));
			b.AddComponent<Renderer>();
			Box(b, new Vector3(1.6f, 0.8f, 0.2f));
			if (label != null || key != null) Text(b.transform, "Label", label, key);
			return b;
		}

		static EasyFontTextMesh Text(Transform parent, string name, string text, string key = null)
		{
			EasyFontTextMesh t = Obj(name, parent).AddComponent<EasyFontTextMesh>();
			t.Text = text;
			if (key != null) t.gameObject.AddComponent<EasyLNGText>().m_lngKey = key;
			return t;
		}

		static GUI3dMaster Master(Camera cam)
		{
			GUI3dMaster master = cam.gameObject.AddComponent<GUI3dMaster>();
			master.m_camera = cam;
			return master;
		}

		/// <summary>Scene 0: the persistent managers and the swiping menu (pages 20 units apart).</summary>
		static void Menu()
		{
			Scenes.StartUp();
			Camera cam = Camera.main;
			Master(cam);
			GameObject ui = Obj("UICamera", null, new Vector3(0, 1, -10));
			ui.AddComponent<Camera>().orthographic = true;
			UIViewport viewport = ui.AddComponent<UIViewport>();
			viewport.topLeft = Obj("topLeft", null, new Vector3(3, 4, 0)).transform;
			viewport.bottomRight = Obj("bottomRight", null, new Vector3(5, 2, 0)).transform;
			Fill(Add<Highscore>());
			Fill(Add<DemoScript>());

			MenuGUI menu = Add<MenuGUI>();
			Transform m = menu.transform;
			Text(m, "Caption", null, "MENU_CAPTION").transform.localPosition = new Vector3(0, 4, 0);
			menu.m_btnPlay = Button("btn_play", m, 0, 2, null, "GO");
			menu.m_btnSoundSwitch = Button("btn_sound", m, -4, 2, "sound");
			menu.m_btnTwitter = Button("btn_twitter", m, -4, 0, "Twitter");
			menu.m_btnFacebook = Button("btn_facebook", m, 0, 0, "Facebook");
			menu.m_btnSeltaza = Button("btn_seltaza", m, 4, 0, "Web");
			menu.m_btnLeaderboard = Button("btn_leaderboard", m, 4, 2, "Leaderboard");
			menu.m_distText = Text(m, "HighscoreDistance", "");
			menu.m_speedText = Text(m, "HighscoreSpeed", "");
			menu.m_creditsText = Text(Obj("Credits", m, new Vector3(20, 0, 0)).transform, "CreditsText", "");
			GameObject loading = Obj("LoadingGUI", null, new Vector3(0, 1, -8));
			Obj("LoadingCircle", loading.transform);
			Text(loading.transform, "Label", null, "LOADING");
			loading.AddComponent<LoadingGUI>();
			loading.SetActive(false);
			menu.m_loadingGui = loading;
			Fill(menu);
		}

		/// <summary>Scene 1: the race scene in endless mode, chased by the police drone. Its settings are handed on as
		/// the garage would: endless, the first-run panels seen, the fuel of the chosen car.</summary>
		static void Chase()
		{
			PlayerPrefs.SetInt("Game Mode", 1);
			PlayerPrefs.SetInt("first time endless", 1);
			PlayerPrefs.SetInt("Durability", Scenes.Cars()[PlayerPrefs.GetInt("Current Car")].tiers[0].durability);
			Scenes.Race();
			WheelCar car = Object.FindObjectOfType<WheelCar>();
			// the street objects stay solid but are not deadly: a crash costs speed and health
			RndLevelCreator creator = Object.FindObjectOfType<RndLevelCreator>();
			foreach (GameObject p in creator.m_objectPrefabs.Append(creator.character1))
			{
				StreetObject s = p.GetComponent<StreetObject>();
				if (s) s.deathObject = s.isCharacter = false;
			}

			Camera gui = Obj("GUICamera", null, new Vector3(0, -1000, -10)).AddComponent<Camera>();
			Master(gui);
			Transform screen = Obj("Screen", null, new Vector3(0, -1000, 0)).transform;
			ControlsGUI controls = Object.FindObjectOfType<ControlsGUI>();
			controls.m_leftBtn = Button("btn_left", screen, -5, -3, "<");
			controls.m_rightBtn = Button("btn_right", screen, 5, -3, ">");
			controls.m_brakeBtn = Button("btn_brake", screen, -3, -3, "brake");
			controls.m_handbrakeBtn = Button("btn_handbrake", screen, 3, -3, "handbrake");

			Add<Highscore>();
			Add<HighscorePHP>().m_url = Game.Server + "/highscore";
			GameObject end = Obj("EndGUI", screen);
			EndGUI endGui = end.AddComponent<EndGUI>();
			endGui.m_retryBtn = Button("btn_retry", end.transform, -2, 0, null, "REPEAT");
			endGui.m_reviewBtn = Button("btn_review", end.transform, 2, 0, null, "WRITEREVIEW");
			endGui.m_copPrefab = Engine.Prefab(() => Obj("Cop"));
			foreach (string f in new[] { "m_badgeDist", "m_badgeSpeed", "m_plsReviewGui" }) ((GameObject)Put(endGui, f, end.transform)).SetActive(false);
			Fill(endGui);
			end.SetActive(false);

			GameObject lost = Obj("TrackLostGUI", screen);
			Text(lost.transform, "Caption", null, "LOSTTRACK");
			lost.AddComponent<TrackLostGUI>().m_retryBtn = Button("btn_retry_lost", lost.transform, 0, 0, null, "REPEAT");
			lost.SetActive(false);

			PoliceDrone drone = Add<PoliceDrone>();
			drone.gameObject.AddComponent<AudioSource>();
			drone.m_target = car.transform;
			drone.m_endGui = end;
			drone.m_tracklostGui = lost;
			Fill(Add<BackMirror>(screen));
		}

		/// <summary>Scene 2: the classic garage, five cars from data, three upgrade levels each.</summary>
		static void Garage()
		{
			CarSelect select = Add<CarSelect>();
			select.carsContainer = Obj("Cars").transform;
			select.allCars = Scenes.Cars().Take(5).Select((d, i) =>
			{
				GameObject g = Obj(d.name, select.carsContainer, new Vector3(-100 * i, 0, 0));
				CarProperties p = g.AddComponent<CarProperties>();
				p.isUnlocked = d.unlocked;
				p.costToUnlock = d.costToUnlock;
				p.myCarProps = d.tiers.Take(3).Select(t => new BaseCarProps { durability = t.durability, engine = t.engine, brakes = t.brakes, tires = t.tires }).ToArray();
				p.costOfUpdate = d.tiers.Take(2).Select(t => t.costEngine).ToArray();
				g.AddComponent<AutoRotate>();
				return g;
			}).ToArray();
			Fill(select);
		}
	}
}
