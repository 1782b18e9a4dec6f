/*
 * Build creates every object the game runs with and wires the one AudioSource and
 * MusicDataCollector on the Music object into the screens, the GameManager and the four
 * visualizers, so all of them play or read the same clip. The four screen objects go to the
 * MenuManager in a fixed order, and all but the main one start inactive. The helpers build the
 * repeated pieces: mode texts, square buttons and particle bursts. Objects handed over as prefabs
 * go through Player.Prefab, so they never update and no ray hits them.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;

/// <summary>
/// The game's scene, built in code where Unity would load it from the editor: the camera, the shared
/// AudioSource with its MusicDataCollector, the four menu screens, the prefabs with placeholder art
/// and the background visualizers.
/// </summary>
public static class Scene
{
	public static MenuManager Build()
	{
		GameObject cameraObject = new GameObject("Main Camera");
		// With the camera 10 units in front of z = 0, a ScreenToWorldPoint depth of 10 (as at the
		// main screen's placement) lands on the plane where the menus lie.
		cameraObject.transform.position = new Vector3(0, 0, -10);
		Camera camera = cameraObject.AddComponent<Camera>();

		Font font = new Font();
		font.name = "Arial";

		GameObject music = new GameObject("Music");
		AudioSource source = music.AddComponent<AudioSource>();
		MusicDataCollector collector = music.AddComponent<MusicDataCollector>();

		MenuManager manager = new GameObject("MenuManager").AddComponent<MenuManager>();

		// Screen 0 sits on the screen's right edge, where MainScreen.Started anchors it.
		GameObject mainObject = new GameObject("MainScreen");
		mainObject.transform.position = new Vector3(camera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 10)).x, 0, 0);
		MainScreen main = mainObject.AddComponent<MainScreen>();
		// A y of 1 and -1 puts Music Mode above Practice Mode. As children of the main screen,
		// they move and deactivate with it.
		ModeText("MusicMode", "Music Mode", 1, mainObject, font);
		ModeText("PracticeMode", "Practice Mode", -1, mainObject, font);
		// With no parent these buttons are prefabs and are never placed in the scene here.
		main.SettingsButton = Player.Prefab(Button("SettingsButton", 0.6f, null));
		main.PlayGamesButton = Player.Prefab(Button("PlayGamesButton", 0.6f, null));
		main.PlayGamesLoggedIn = new Texture { name = "PlayGamesLoggedIn" };
		main.PlayGamesLoggedOut = new Texture { name = "PlayGamesLoggedOut" };
		main.manager = manager;

		GameObject selectionObject = new GameObject("SongSelection");
		SongSelectionScreen selection = selectionObject.AddComponent<SongSelectionScreen>();
		selection.manager = manager;
		selection.remoteSource = source;
		selection.FontToUse = font;

		GameObject songObject = new GameObject("SongScreen");
		SongScreen song = songObject.AddComponent<SongScreen>();
		// The song screen's buttons are children of its object, so they hide and show with that
		// screen.
		song.BackButton = Button("BackButton", 1, songObject);
		song.PlayButton = Button("PlayButton", 1, songObject);
		song.AutoPlayButton = Button("AutoButton", 1, songObject);
		song.manager = manager;
		song.remoteSource = source;
		song.FontToUse = font;

		GameObject gameObject = new GameObject("Game");
		GameManager game = gameObject.AddComponent<GameManager>();
		game.musicLizer = collector;
		game.remoteSource = source;
		game.menuManager = manager;
		GameObject block = new GameObject("Block");
		// A block is 0.8 wide and 0.3 high before any art.
		block.transform.localScale = new Vector3(0.8f, 0.3f, 1);
		block.AddComponent<MeshRenderer>();
		block.AddComponent<ParticleSystem>();
		game.blockPrefab = Player.Prefab(block);
		game.BlockExplosionPrefab = Explosion("BlockExplosion");
		game.LateExplosionPrefab = Explosion("LateExplosion");
		game.BackPrefab = Player.Prefab(Button("Back", 1, null));
		game.FontToUse = font;
		game.ProgressBarTexture = new Texture { name = "ProgressBar" };

		// The list order is the screen order: main 0, selection 1, song 2, game 3, matching the
		// numbers in the screens' summaries.
		manager.menuComponents = new List<GameObject> { mainObject, selectionObject, songObject, gameObject };
		// Deactivation comes after the wiring. Inactive screens get no Start or Update until they
		// are activated.
		selectionObject.SetActive(false);
		songObject.SetActive(false);
		gameObject.SetActive(false);

		GameObject background = new GameObject("Background");
		// The background at z = 10 is 20 units from the camera, behind the particles at 8 and the
		// lines at 5.
		background.transform.position = new Vector3(0, 0, 10);
		background.AddComponent<MeshRenderer>();
		BackGroundColor color = background.AddComponent<BackGroundColor>();
		color.fillScreen = true;
		color.referenceCollector = collector;

		MusicCircle circle = new GameObject("MusicCircle").AddComponent<MusicCircle>();
		circle.transform.position = new Vector3(0, 0, 5);
		circle.fillScreen = true;
		circle.referenceCollector = collector;
		circle.lineMaterial = new Material();

		SpectrumLine line = new GameObject("SpectrumLine").AddComponent<SpectrumLine>();
		line.transform.position = new Vector3(0, 0, 5);
		line.fillScreen = true;
		line.useScreenY = true;
		line.screenY = 0.5f;
		line.referenceCollector = collector;
		line.lineMaterial = new Material();

		GameObject particles = new GameObject("MusicParticles");
		particles.transform.position = new Vector3(0, 0, 8);
		particles.AddComponent<ParticleSystem>();
		particles.AddComponent<MusicParticles>().referenceCollector = collector;

		new GameObject("Fps").AddComponent<FpsShower>();
		return manager;
	}

	// A mode choice on the main menu: clear text that the menu fades in, with a collider, tag Selectable.
	static void ModeText(string name, string text, float y, GameObject menu, Font font)
	{
		GameObject item = new GameObject(name);
		item.transform.position = new Vector3(0, y, 0);
		item.transform.parent = menu.transform;
		// Touch handling only reacts to colliders with this tag.
		item.tag = "Selectable";
		item.AddComponent<MeshRenderer>().material = font.material;
		TextMesh mesh = item.AddComponent<TextMesh>();
		mesh.text = text;
		// The text starts white with alpha 0, so it is invisible until faded in.
		mesh.color = new Color(1, 1, 1, 0);
		mesh.font = font;
		mesh.fontSize = 48;
		mesh.characterSize = 0.1f;
		mesh.anchor = TextAnchor.MiddleCenter;
		// The 4 by 0.8 collider gives a tap target around the text.
		item.AddComponent<BoxCollider>().size = new Vector3(4, 0.8f, 1);
	}

	// A square button with blank art: its own material, a collider, tag Selectable.
	static GameObject Button(string name, float size, GameObject parent)
	{
		GameObject button = new GameObject(name);
		button.transform.localScale = new Vector3(size, size, 1);
		button.tag = "Selectable";
		button.AddComponent<MeshRenderer>();
		button.AddComponent<BoxCollider>();
		// Passing a null parent leaves the button at the root, which is how the prefab buttons are
		// built.
		if (parent != null)
		{
			button.transform.parent = parent.transform;
		}
		return button;
	}

	// A short burst that stops by itself and then removes its object.
	static GameObject Explosion(string name)
	{
		GameObject explosion = new GameObject(name);
		ParticleSystem burst = explosion.AddComponent<ParticleSystem>();
		burst.loop = false;
		burst.duration = 0.2f;
		// Emitting at 100 a second for 0.2 s gives about 20 particles, each living 0.5 s.
		burst.emissionRate = 100;
		burst.startLifetime = 0.5f;
		explosion.AddComponent<ParticleSelfDestruct>();
		return Player.Prefab(explosion);
	}
}
