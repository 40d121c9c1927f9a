// The main build's scenes, as the engine would load them: each method creates the scene's objects, adds the
// game's components and wires what the scripts expect; the rest is filled by Build.Fill.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	/// <summary>
	/// One row of cars.json, read through Build.Data with fields included and names matched
	/// case-insensitively. Each tier holds the car's stats at one upgrade level.
	/// </summary>
	public class CarData
	{
		public string name;
		public int costToUnlock;
		public bool unlocked;
		public BaseCarPropsNew[] tiers;
	}

	/// <summary>
	/// Registration order gives the indices the doc comments use: Start-up is 0, Main Menu 1, Car
	/// Select Menu 2, Level Select 3, and New Game 4.
	/// </summary>
	public static class Scenes
	{
		public static void Register()
		{
			// Scene 0 builds the persistent managers and then at once loads Main Menu.
			Engine.AddScene("Start-up", () => { StartUp(); Application.LoadLevel(1); });
			Engine.AddScene("Main Menu", MainMenu);
			Engine.AddScene("Car Select Menu", Garage);
			Engine.AddScene("Level Select", () => Fill(Add<SelectLevel>()));
			Engine.AddScene("New Game", Race);
		}

		static Camera MainCamera(Vector3 at)
		{
			// The MainCamera tag is what lets Camera.main find this camera, which is the fallback
			// in Game.ScreenPoint.
			Camera cam = Obj("Main Camera", null, at, "MainCamera").AddComponent<Camera>();
			return cam;
		}

		/// <summary>A child "Window" holding the given fields, hidden until its script shows it.</summary>
		static void Window(Component c, params string[] fields)
		{
			// The named fields are created inside the Window before Fill runs. Fill only touches
			// null references, so these land under the Window and everything else goes under the
			// component. The Window is deactivated last, so everything created in it starts
			// hidden.
			GameObject w = Obj("Window", c.transform);
			Obj("Title", w.transform).AddComponent<Text>().text = c.GetType().Name;
			PutAll(c, w.transform, fields);
			Fill(c);
			w.SetActive(false);
		}

		/// <summary>Scene 0: the persistent managers; the build's own scene method goes on to the next scene.</summary>
		public static void StartUp()
		{
			MainCamera(new Vector3(0, 1, -10));
			GameConstants constants = Add<GameConstants>();
			// levels.json is read here as LevelDynamics[] and again in Race as LevelProperties[].
			constants.levelDynamics = Data<LevelDynamics[]>("levels.json");
			Dictionary<string, int> endless = Data<Dictionary<string, int>>("endless.json");
			// The indexer throws if either key is missing from endless.json.
			constants.EndlessReviveCount = endless["EndlessReviveCount"];
			constants.EndlessReviveCoin = endless["EndlessReviveCoin"];

			EnergySystem energy = Add<EnergySystem>();
			Transform bars = Obj("EnergyBars", energy.transform).transform;
			// One bar is made per unit of maxEnergy, using the value it has at this point. For
			// example, a value of 5 gives bar1 to bar5 under EnergyBars. Because energyBars is now
			// set, Fill leaves it alone.
			energy.energyBars = Enumerable.Range(1, energy.maxEnergy).Select(i => Obj("bar" + i, bars)).ToArray();
			Fill(energy);

			Options();
			Add<AdsCustom>();
			Window(Add<StoreManager>());
			LoadingCentral loading = Add<LoadingCentral>();
			loading.loadingTips = Data<string[]>("tips.json");
			Window(loading, "loaderText");
			Window(Add<NotEnoughMoney>());
			Window(Add<NotEnoughHealth>(), "nextHealthInTimeText");
			Window(Add<RefillEnergyC>(), "videoButton");
			Add<AudioManager>().gameObject.AddComponent<AudioSource>();
			// The URL is built from Game.Server, so the GAME_SERVER variable redirects this
			// request.
			Add<YoyoImageCache>().url = Game.Server + "/games/init?game_id=drivreck_android";
			Add<Init>();
			// An object with only a name and no component.
			Obj("prime[31]");
			Add<DeviceCheckScript>();
			Add<TheOneAndOnly>();
			Fill(Add<FontBugHack>());
			Add<PlayerPrefReset>();
		}

		static void Options()
		{
			OptionsControl o = Add<OptionsControl>();
			// Put returns the created object. The cast relies on the field being declared as a
			// GameObject.
			Transform controls = ((GameObject)Put(o, "controls", o.transform)).transform;
			PutAll(o, controls, "tiltPanel", "leftPanel", "rightPanel");
			// This needs o.tiltPanel, which the PutAll just above has already set.
			PutAll(o, o.tiltPanel.transform, "accSelector", "sensitivitySlider");
			Put(o, "onScreenSelector", o.leftPanel.transform);
			Put(o, "onScreenRightSelector", o.rightPanel.transform);
			Transform audio = ((GameObject)Put(o, "audioPanel", o.transform)).transform;
			PutAll(o, audio, "volumeController", "volumeBtn");
			o.volumeBtn.AddComponent<Image>();
			Put(o, "sharePanel", o.transform);
			Put(o, "tutorialsPanel", o.transform);
			Fill(o.tutorialsPanel.AddComponent<TutorialsManager>());
			// Fill runs after the Puts, so only the references still null get default objects.
			Fill(o);
			// Both sliders range 0 to 1, instead of the 100 that Build.Make gives new sliders.
			o.volumeController.maxValue = o.sensitivitySlider.maxValue = 1;
			// The handlers take no argument, so the slider value is dropped and the methods are
			// simply called on each change.
			o.volumeController.onValueChanged.AddListener(v => o.ChangeAudioVolume());
			o.sensitivitySlider.onValueChanged.AddListener(v => o.OnTiltSensitivityChange());
			// Every direct child is switched off with its subtree, so the options UI starts hidden
			// while OptionsControl itself stays active.
			foreach (Transform t in o.transform) t.gameObject.SetActiveRecursively(false);
		}

		static void MainMenu()
		{
			Fill(Add<MainMenuCentral>());
		}

		/// <summary>
		/// Reads the file again on every call, returning a fresh array; Scenes3d indexes it by the
		/// Current Car pref.
		/// </summary>
		public static CarData[] Cars() { return Data<CarData[]>("cars.json"); }

		static void Garage()
		{
			CarSelectNew select = Add<CarSelectNew>();
			select.carsContainer = Obj("Cars").transform;
			CarData[] cars = Cars();
			select.allCars = cars.Select((d, i) =>
			{
				// Cars are laid out 100 units apart along -x: index 0 at 0, index 2 at -200.
				GameObject g = Obj(d.name, select.carsContainer, new Vector3(-100 * i, 0, 0));
				CarPropertiesNew p = g.AddComponent<CarPropertiesNew>();
				p.myCarName = d.name;
				p.isUnlocked = d.unlocked;
				p.costToUnlock = d.costToUnlock;
				p.myCarProps = d.tiers;
				g.AddComponent<AutoRotate>();
				Fill(p);
				return g;
			}).ToArray();
			NewAutoAvailable panel = Add<NewAutoAvailable>(select.transform);
			select.newAutoAvailablePanel = panel.gameObject;
			Fill(panel);
			Fill(select);
			// the stat bars reach the highest stat in the table
			int top = cars.SelectMany(d => d.tiers).Max(t => Mathf.Max(Mathf.Max(t.durability, t.engine), Mathf.Max(t.brakes, t.tires)));
			// This runs after Fill, so sliders that Fill created also get the new maximum.
			foreach (Slider s in select.GetComponentsInChildren<Slider>()) s.maxValue = top;
		}

		// ---------- the race ----------

		/// <summary>Scene 4: the race, endless or mission by the Game Mode pref.</summary>
		public static void Race()
		{
			Camera cam = MainCamera(new Vector3(0, 3, 0));
			GameManager manager = Add<GameManager>();
			RndLevelCreator creator = Add<RndLevelCreator>();
			WheelCar car = Car();
			manager.myCar = car;
			BirdCam bird = cam.gameObject.AddComponent<BirdCam>();
			// The bird camera is given the car's transform as its target.
			bird.m_target = car.transform;

			creator.m_player = car.transform;
			creator.m_streetPrefab = Piece("Street", 0);
			// 0-2 turn right, 3-5 left; 6, the piece endless mode always takes, runs straight on.
			creator.m_turnPrefabs = new[] { 20f, 35f, 50f, -20f, -35f, -50f, 0f }.Select((a, i) => Piece("Turn" + i, a)).ToArray();
			creator.m_housePrefabs = new[] { Engine.Prefab(() => Obj("House")), Engine.Prefab(() => Obj("Shop")) };
			creator.m_objectPrefabs = Objects();
			creator.character1 = Walker("Pedestrian", true);
			creator.allLevels = Data<LevelProperties[]>("levels.json");
			creator.backCover = Obj("BackCover").transform;
			// the finish line's trigger, named "Collider" as the car expects of triggers that are no near miss
			GameObject finish = Obj("FinishLine", null, new Vector3(0, -500, 0));
			// The trigger box is 30 by 6 by 2 and tagged Finish; the parent is placed at y -500.
			Box(Obj("Collider", finish.transform, null, "Finish"), new Vector3(30, 6, 2), true);
			creator.finishLineForMissions = finish.transform;

			// Parenting to the camera keeps the health bar 2 up and 3 ahead of it as it moves.
			GameObject hp = Obj("HpbarGUI", cam.transform, new Vector3(0, 2, 3));
			hp.AddComponent<Renderer>();
			hp.AddComponent<HpbarGUI>();
			Obj("Ground").AddComponent<SyncWithObject>();
			Hud(bird);
		}

		/// <summary>
		/// Each piece is a prefab. Its "next" point sits 40 ahead, turned by the given degrees
		/// around y. Spawn points sit at x ±5 and two "housespawn" points at x ±16, all 20 ahead.
		/// </summary>
		static GameObject Piece(string name, float turn)
		{
			return Engine.Prefab(() =>
			{
				GameObject p = Obj(name);
				Obj("next", p.transform, new Vector3(0, 0, 40)).transform.localRotation = Quaternion.Euler(0, turn, 0);
				Obj("Spawn", p.transform, new Vector3(-5, 0, 20));
				Obj("Spawn2", p.transform, new Vector3(5, 0, 20));
				Obj("housespawn", p.transform, new Vector3(-16, 0, 20));
				Obj("housespawn", p.transform, new Vector3(16, 0, 20));
				return p;
			});
		}

		public static WheelCar Car()
		{
			GameObject g = Obj("WheelCar", null, new Vector3(0, 0.5f, 10), "Car");
			g.AddComponent<Rigidbody>().mass = 1000;
			Box(g, new Vector3(1.6f, 1.6f, 3f));
			foreach (string w in new[] { "tire_fl", "tire_fr", "tire_rl", "tire_rr" })
				Obj(w, g.transform, new Vector3(w.EndsWith("l") ? -0.7f : 0.7f, -0.4f, w[5] == 'f' ? 1.1f : -1.1f)).AddComponent<WheelCollider>();
			GameObject mesh = Obj("Mesh", g.transform);
			Obj("AutoRickshaw", mesh.transform).AddComponent<Renderer>();
			Fill(Obj("Driver", mesh.transform).AddComponent<DriverAnim>());
			Obj("TailLight", g.transform, new Vector3(-0.5f, 0, -1.5f), "Tail");
			Obj("TailLight", g.transform, new Vector3(0.5f, 0, -1.5f), "Tail");
			WheelCar car = g.AddComponent<WheelCar>();
			// ControlsGUI is added as its own root object, which Scenes3d.Chase later finds with
			// FindObjectOfType.
			car.m_controlsGui = Add<ControlsGUI>();
			car.nitroParticles = Obj("NitroParticles", g.transform).AddComponent<ParticleSystem>();
			car.m_skidmarkPrefab = Engine.Prefab(() => Obj("Skidmarks"));
			// Each Fill comes after the explicit fields are set, so those fields are not replaced.
			Fill(car);
			CarSounds sounds = g.AddComponent<CarSounds>();
			sounds.m_crashClips = new[] { new AudioClip { name = "crash" } };
			Fill(sounds);
			CarAnim anim = g.AddComponent<CarAnim>();
			anim.m_collisionEffect = Effect();
			anim.m_explosion = Engine.Prefab(() => Obj("Explosion"));
			Fill(anim);
			return car;
		}

		/// <summary>
		/// Each call makes a separate prefab; Objects makes its own for the obstacles.
		/// </summary>
		static GameObject Effect()
		{
			return Engine.Prefab(() =>
			{
				GameObject e = Obj("CollisionEffect");
				e.AddComponent<AudioSource>();
				e.AddComponent<RandomPitchPlay>();
				return e;
			});
		}

		/// <summary>The sixteen object prefabs the level creator indexes: obstacles and pedestrians 0-9 (missions
		/// take 4 and 8), more obstacles and pickups 10-13, fuel 14 (missions) and 15 (endless).</summary>
		static GameObject[] Objects()
		{
			GameObject coin = Engine.Prefab(() =>
			{
				GameObject c = Obj("CoinEffect");
				CoinEffect effect = c.AddComponent<CoinEffect>();
				effect.m_label = Obj("Label", c.transform).AddComponent<TextMesh>();
				return c;
			});
			// The loot that obstacles drop is a nitro pickup that spawns the coin effect.
			GameObject loot = Pickup("Loot", PickupTrigger.PickUpType.NITRO, coin);
			GameObject effectPrefab = Effect();
			// Builds an obstacle prefab from three values: its name, whether it is deadly, and
			// whether it breaks. Each obstacle gets a solid 2-unit box and a larger 8 by 2 by 4
			// trigger.
			System.Func<string, bool, bool, GameObject> obstacle = (name, death, breakable) => Engine.Prefab(() =>
			{
				GameObject o = Obj(name, null, null, "placeOnStreet");
				StreetObject s = o.AddComponent<StreetObject>();
				s.deathObject = death;
				s.m_lootToDrop = loot;
				s.m_collisionEffect = effectPrefab;
				Box(o, new Vector3(2, 2, 2));
				Box(o, new Vector3(8, 2, 4), true);
				o.AddComponent<AudioSource>();
				// what is not deadly is knocked away: it carries a body, so the car drives through it
				if (breakable || !death) o.AddComponent<Rigidbody>();
				if (breakable)
				{
					// its pieces fly off
					Obj("Part", o.transform, new Vector3(-0.5f, 0, 0));
					Obj("Part", o.transform, new Vector3(0.5f, 0, 0));
					o.AddComponent<BreakableObject>();
				}
				return o;
			});
			// The array order is the index the level creator uses. For example, 4 is Cart and 8 is
			// Barrier. Entries 14 and 15 are both Fuel, but they are separate prefabs.
			return new[]
			{
				obstacle("Barrel", true, false), obstacle("Crate", false, true), obstacle("Cone", false, false),
				Pickup("Nitro", PickupTrigger.PickUpType.NITRO, null), obstacle("Cart", true, false),
				Walker("StandingHuman", false), Pickup("Immunity", PickupTrigger.PickUpType.Immunity, null),
				Pickup("Health", PickupTrigger.PickUpType.HEALTH, null), obstacle("Barrier", true, false),
				Walker("Walker", true), obstacle("Bench", false, false), obstacle("Bin", false, true),
				obstacle("Rock", true, false), obstacle("Sign", false, false),
				Pickup("Fuel", PickupTrigger.PickUpType.FUEL, null), Pickup("Fuel", PickupTrigger.PickUpType.FUEL, null)
			};
		}

		static GameObject Pickup(string name, PickupTrigger.PickUpType type, GameObject particles)
		{
			return Engine.Prefab(() =>
			{
				GameObject p = Obj(name, null, null, "placeOnStreet");
				PickupTrigger t = p.AddComponent<PickupTrigger>();
				t.myType = type;
				t.m_object = Obj("Model", p.transform).transform;
				// Only pickups given particles spawn them; of the pickups here, only Loot is given
				// any.
				t.bCreateParticles = particles != null;
				t.pickupParticles = particles;
				// Pickups get only a trigger box, with no solid collider.
				Box(p, new Vector3(3, 2, 3), true);
				p.AddComponent<Bounce>();
				p.AddComponent<AudioSource>();
				return p;
			});
		}

		static GameObject Walker(string name, bool walking)
		{
			return Engine.Prefab(() =>
			{
				GameObject h = Obj(name, null, null, "placeOnStreet");
				Obj("Body", h.transform).AddComponent<Renderer>();
				StreetObject s = h.AddComponent<StreetObject>();
				s.isCharacter = walking;
				s.isStandingHuman = !walking;
				s.moveSpeed = 1.5f;
				s.rotSpeed = 2;
				// Walkers rotate; standing humans instead get a body. Both get a solid 1 by 2 by 1
				// box and a 6 by 2 by 3 trigger.
				if (walking) h.AddComponent<RandomRotationforHumans>();
				else h.AddComponent<Rigidbody>();
				Box(h, new Vector3(1, 2, 1));
				Box(h, new Vector3(6, 2, 3), true);
				return h;
			});
		}

		/// <summary>The race's canvas: UIManager with its panels, end screens off-screen until shown.</summary>
		static void Hud(BirdCam bird)
		{
			UIManager ui = Add<UIManager>();
			ui.cam = bird;
			Transform u = ui.transform;
			// The end screens sit at x 5000, past the 2000 threshold, so Show marks them
			// "(off-screen)".
			Panel(ui, "gameOverPanel", new Vector2(5000, 0), "gameOverDistance", "gameOverDrift", "gameOverNearMiss",
				"gameOverScoreBoard", "highScoreText", "gameOverHeader", "newHighScoreText", "creditsTextEndless");
			Panel(ui, "gameCompleteScreen", new Vector2(5000, 0), "challangeRewardsText", "bonusEarnedText",
				"totalCoinsEarnedText", "nextButton", "gameCompleteImage", "creditsTextMission", "gameWinFeedBackButton", "upgradeButton");
			Panel(ui, "revivePanel", new Vector2(5000, 0), "reviveCostLabel");
			// At -2000 the pause menu falls exactly on the threshold, which counts as off-screen.
			Panel(ui, "pauseMenu", new Vector2(-2000, 0));
			Panel(ui, "doYouReallyWantToQuitPanel", new Vector2(0, -3000));
			Panel(ui, "distanceBlock", Vector2.zero, "distanceTravelledLabel", "skidingDistanceLabel");
			Panel(ui, "nitroButtonsPanel", Vector2.zero, "nitroButton");
			GameObject intro = (GameObject)Put(ui, "introPanel", u);
			PutAll(ui, intro.transform, "timeToFinishBriefingLabel", "missionLabel", "challange1", "challange2");
			GameObject first = (GameObject)Put(ui, "firstTimePanel", u);
			GameObject select = (GameObject)Put(ui, "firstControlSelect", first.transform);
			PutAll(ui, select.transform, "onScreenSelector", "accSelector", "onScreenRightSelector", "tiltPanel", "leftPanel", "rightPanel");
			// This relies on ui.tiltPanel, which the PutAll above has already created.
			Put(ui, "tiltSlider", ui.tiltPanel.transform);
			Put(ui, "firstTutorial", first.transform);
			first.SetActive(false);
			ui.driftPopup = Popup(u, "DriftPopup");
			ui.nearMissPopup = Popup(u, "NearMissPopup");
			GameObject feedback = Obj("FeedbackScript", u);
			feedback.AddComponent<FeedbackScript>();
			feedback.SetActive(false);
			ui.feedbackPanel = feedback;
			GameObject yoyo = Obj("YoyoHeadImage", u);
			yoyo.AddComponent<RawImage>();
			yoyo.AddComponent<YoyoHeadImage>().yoyoObject = yoyo;
			ui.yoyo = yoyo;
			NewAutoAvailable fresh = Add<NewAutoAvailable>(u);
			Fill(fresh);
			fresh.gameObject.SetActive(false);
			ui.newAutoAvailablePanel = fresh.gameObject;
			PutAll(ui, u, "onScreenControllerPanel", "accelerometerControllerPanel", "onScreenRightController");
			// This can only run after the PutAll above has created the three controller panels.
			ui.objectsToHideAfterGameOver = new[] { ui.onScreenControllerPanel.gameObject, ui.accelerometerControllerPanel.gameObject, ui.onScreenRightController.gameObject };
			Fill(ui);
		}

		/// <summary>
		/// The panel is created and positioned first; the fields named in inside are then created
		/// under it.
		/// </summary>
		static void Panel(UIManager ui, string field, Vector2 at, params string[] inside)
		{
			RectTransform r = (RectTransform)Put(ui, field, ui.transform);
			r.anchoredPosition = at;
			PutAll(ui, r, inside);
		}

		static GameObject Popup(Transform under, string name)
		{
			// The popup starts at y 3000, which is off-screen. Its tween ends at y 300, which is
			// on-screen.
			GameObject p = Obj(name, under, new Vector3(0, 3000, 0));
			Obj("Label", p.transform).AddComponent<Text>().text = name == "DriftPopup" ? "DRIFT" : "NEAR MISS";
			TweenPosition tween = p.AddComponent<TweenPosition>();
			tween.from = new Vector3(0, 3000, 0);
			tween.to = new Vector3(0, 300, 0);
			return p;
		}
	}
}
