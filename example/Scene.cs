// Builds in code what the game's Unity scene and its prefabs hold, with plain values: the host's
// part, since engine scenes are not written as files.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Build fills these fields with the objects that Program's commands and printout and the tests
/// reach; TileAt and ShipAt search the live world for a board position.
/// </summary>
public class Scene
{
	public GameManager game;
	public Actions actions;
	public WinnerManager winner;
	public PlayerTurn turnBanner;
	public GameObject shipControls, rotateButton, fireButton, endTurnButton;
	public GameObject instructions, instructionsButton, toggleButton, restartButton, quitButton;
	public UIPanel instructionsPanel;
	public Camera uiCamera, orbitCamera;
	public Renderer sea;
	public Transform planet;

	/// <summary>A side holds at most StartingActions plus one action per disabled ship.</summary>
	const int Pips = 5;

	/// <summary>Forgets any earlier world and builds the scene; the first frame runs the Start calls.</summary>
	public static Scene Build()
	{
		// Clearing first means Find sees only this scene's objects, not those of an earlier Build
		// such as a previous test's.
		EngineHost.Reset();
		var s = new Scene();
		GameObject prefabs = Make("Prefabs", null);
		// Templates live under this inactive root, so Find never returns them: their
		// activeInHierarchy is false.
		prefabs.active = false;

		GameObject tilePrefab = Make("Tile", prefabs.transform);
		Tile tile = tilePrefab.AddComponent<Tile>();
		tile.higlightPlane = Mesh("Highlight Plane", tilePrefab.transform, "Highlight");
		tile.normal = new Material("Tile");
		tile.highlight = new Material("Tile Highlight");
		tile.alphaLevel = new[] { 0.6f, 0.45f, 0.3f, 0.15f };
		tile.shortestPath = new List<Vector3>();

		GameObject shipPrefab = Make("Ship", prefabs.transform);
		Ship ship = shipPrefab.AddComponent<Ship>();
		ship.model = Make("Model", shipPrefab.transform).transform;
		ship.wings1 = Make("Wings1", ship.model);
		ship.wings2 = Make("Wings2", ship.model);
		ship.wings3 = Make("Wings3", ship.model);
		ship.solidPieces = new[] { Mesh("Hull", ship.model, "Hull") };
		ship.colouredPieces = new[] { Mesh("Plasma", ship.model, "Plasma") };
		ship.MoveSpeed = 0.3f;
		ship.CruiseSpeed = 0.2f;
		ship.RotateSpeed = 0.3f;

		GameObject beamPrefab = Make("Beam", prefabs.transform);
		beamPrefab.AddComponent<LineRenderer>().sharedMaterial = new Material("Beam");
		Beam beam = beamPrefab.AddComponent<Beam>();
		// The beam texture scrolls along x only; the scenery test expects its offset x to grow.
		beam.xSpeed = 2f;
		beam.ySpeed = 0f;

		s.uiCamera = Make("UI Camera", null).AddComponent<Camera>();
		s.uiCamera.orthographic = true;
		// With the stub screen 600 pixels high, 600 / (2 * 300) gives one pixel per unit, so
		// interface positions are pixels from the screen centre.
		s.uiCamera.orthographicSize = 300f;

		Transform ui = Make("Interface", null).transform;
		UILabel turnLabel = Make("Turn Label", ui).AddComponent<UILabel>();
		UILabel actionsLabel = Make("Actions Label", ui).AddComponent<UILabel>();
		actionsLabel.text = "Actions";
		UISprite sideBackground = Make("Side Background", ui).AddComponent<UISprite>();
		s.actions = Make("Actions", ui).AddComponent<Actions>();
		// Five pips and five slots; Filled and Slots count the enabled ones of each.
		s.actions.apFilled = new UISprite[Pips];
		s.actions.apBackground = new UISprite[Pips];
		for (int i = 0; i < Pips; i++)
		{
			s.actions.apFilled[i] = Make("Pip " + i, s.actions.transform).AddComponent<UISprite>();
			s.actions.apBackground[i] = Make("Pip Slot " + i, s.actions.transform).AddComponent<UISprite>();
		}
		s.shipControls = Make("Ship Controls", ui);
		s.rotateButton = Make("Rotate Button", s.shipControls.transform);
		s.fireButton = Make("Fire Button", s.shipControls.transform);
		s.endTurnButton = Make("End Turn Button", ui);

		GameObject winnerObject = Make("Winner", ui);
		winnerObject.AddComponent<AudioSource>();
		WinnerManager w = s.winner = winnerObject.AddComponent<WinnerManager>();
		w.backdrop = Make("Winner Backdrop", w.transform).AddComponent<UISprite>();
		w.backdropTime = 0.3f;
		w.winnerDelayTime = 0.5f;
		w.loserGroup = Make("Loser Group", w.transform).transform;
		w.loserLabel = Make("Loser Label", w.loserGroup).AddComponent<UILabel>();
		w.winnerGroup = Make("Winner Group", w.transform).transform;
		w.winnerLabel = Make("Winner Label", w.winnerGroup).AddComponent<UILabel>();
		w.tieLabel = Make("Tie Label", w.transform).AddComponent<UILabel>();
		w.tieLabel.text = "Tie";
		w.playAgain = Make("Play Again", w.transform).AddComponent<UILabel>();
		w.playAgain.text = "Click to play again";
		w.victorySfx = new AudioClip("Victory", 2f);
		w.failureSfx = new AudioClip("Failure", 2f);
		// The object that Program's menu command checks before calling HideAll.
		w.clickToMenu = Make("Click To Menu", w.transform);

		PlayerTurn t = s.turnBanner = Make("Turn Banner", ui).AddComponent<PlayerTurn>();
		t.backdrop = Make("Turn Backdrop", t.transform).AddComponent<UISprite>();
		t.backdropTime = 0.2f;
		t.slideTime = 0.3f;
		t.pauseDelay = 0.5f;
		t.textGroup = Make("Turn Text", t.transform).transform;
		t.turnLabel = Make("Turn Text Label", t.textGroup).AddComponent<UILabel>();
		t.disableInput = Make("Input Blocker", t.transform);

		s.instructions = Make("Instructions", ui);
		s.instructionsPanel = s.instructions.AddComponent<UIPanel>();
		// Starts disabled; the instructions command enables it.
		s.instructionsPanel.enabled = false;
		s.instructionsButton = Make("Instructions Button", ui);
		s.instructionsButton.AddComponent<Instructions>().panel = s.instructionsPanel;
		s.toggleButton = Make("Toggle Instructions Button", ui);
		// Work is handed the Instructions object; the toggle test shows each click switching it
		// off or on.
		s.toggleButton.AddComponent<Work>().Instructions = s.instructions;
		s.restartButton = Make("Restart Button", ui);
		s.restartButton.AddComponent<RestartGame>().Instructions = s.instructions;
		s.quitButton = Make("Quit Button", ui);
		s.quitButton.AddComponent<Quit>();
		Make("Feedback", ui).AddComponent<Feedback>();
		// At one pixel per unit these land at screen pixels (100, 500) and (300, 200) of 800 by
		// 600; the close-up test expects the orbit camera's rect to span them: (100/800, 200/600,
		// 200/800, 300/600) = (0.125, 0.333, 0.25, 0.5). The gizmos test draws one wire sphere for
		// each.
		Transform topLeft = Marker("Viewport Top Left", ui, new Vector3(-300, 200, 0));
		Transform bottomRight = Marker("Viewport Bottom Right", ui, new Vector3(-100, -100, 0));

		// The orbit camera hangs under this pivot; the close-up test finds the pivot on the
		// selected ship and the camera aiming 0.5 above it, matching the offset set below.
		Follow pivot = Make("Orbit Pivot", null).AddComponent<Follow>();
		GameObject orbit = Make("Orbit Camera", pivot.transform);
		s.orbitCamera = orbit.AddComponent<Camera>();
		// Off until a ship is selected; ending the turn switches it off again, per the close-up
		// test.
		s.orbitCamera.enabled = false;
		OrbitCam orbitCam = orbit.AddComponent<OrbitCam>();
		orbitCam.distance = 3f;
		orbitCam.height = 2f;
		orbitCam.offset = 0.5f;
		UIViewport viewport = orbit.AddComponent<UIViewport>();
		viewport.sourceCamera = s.uiCamera;
		viewport.topLeft = topLeft;
		viewport.bottomRight = bottomRight;

		// Inactive while its fields are filled, so that Awake sees them, as after a scene load.
		GameObject managerObject = Make("Game Manager", null);
		managerObject.active = false;
		managerObject.AddComponent<AudioSource>();
		GameManager g = s.game = managerObject.AddComponent<GameManager>();
		// The two burst templates differ only in duration, 0.5 and 1.5 seconds; the stub's
		// ParticleSystem counts as alive until that much time has passed since it was made.
		g.theShortParticleSystemPrefab = Particles("Short Burst", prefabs.transform, 0.5f);
		g.theLongParticleSystemPrefab = Particles("Long Burst", prefabs.transform, 1.5f);
		g.p1ParticleMat = new Material("Blue Particles");
		g.p2ParticleMat = new Material("Red Particles");
		g.tilePrefab = tilePrefab;
		g.shipPrefab = shipPrefab;
		g.beamPrefab = beamPrefab;
		g.BeamSfx = new[] { Clip("BeamFire1"), Clip("BeamFire2") };
		g.BeamAmp1Sfx = Clip("BeamAmp1");
		g.BeamAmp2Sfx = Clip("BeamAmp2");
		g.BeamImpEnemyFlatPushSfx = Clip("BeamImpEnemyFlatPush");
		g.BeamImpEnemyFlatDamageSfx = Clip("BeamImpEnemyFlatDamage");
		g.BeamImpEnemySideSfx = new[] { Clip("BeamImpEnemySide1"), Clip("BeamImpEnemySide2") };
		g.BeamImpAllyFlatSfx = Clip("BeamImpAllyFlat");
		g.FailureSfx = Clip("Failure");
		g.MenuSelectSfx = Clip("MenuSelect");
		g.ShipCollideSfx = Clip("ShipCollide");
		g.ShipDisableSfx = Clip("ShipDisable");
		g.ShipDmgEdgeSfx = Clip("ShipDmgEdge");
		// The move head clip is 0.2 seconds, shorter than the 0.5 that Clip gives every other one.
		g.ShipMoveHeadSfx = new AudioClip("ShipMoveHead", 0.2f);
		g.ShipMoveLoopSfx = Clip("ShipMoveLoop");
		g.ShipMoveTailSfx = Clip("ShipMoveTail");
		g.VictorySfx = Clip("Victory");
		g.RotateSfx = Clip("Rotate");
		// Curve spaces its keys evenly: Curve(0, 1) is a straight ramp, Curve(0, 0.25, 1) starts
		// slow (0.125 at time 0.25) and Curve(0, 0.75, 1) starts fast (0.375 at 0.25);
		// thereAndBackCurve peaks at 1 halfway and returns to 0.
		g.moveCurve = Curve(0, 1);
		g.moveConstCurve = Curve(0, 1);
		g.moveStartCurve = Curve(0, 0.25f, 1);
		g.moveEndCurve = Curve(0, 0.75f, 1);
		g.moveOneSpaceCurve = Curve(0, 0.5f, 1);
		g.thereAndBackCurve = Curve(0, 1, 0);
		g.thereAndBackTime = 0.4f;
		g.thereAndBackTimeFraction = 0.5f;
		g.moveOverlapStartSfxAmount = 0.05f;
		g.moveOverlapEndSfxAmount = 0.1f;
		g.fireStepDelay = 0.15f;
		g.staggerFireTime = 0.1f;
		// Without diagonals, reach is the orthogonal neighbours: from (1,4) the selection test
		// lights (0,4), (1,3) and (1,5), with (2,4) held by another ship.
		g.allowDiagonals = false;
		// The tests' turns hold one pip, so any single action passes the turn.
		g.rotateCost = 1;
		g.fireCost = 1;
		g.moveCost = 1;
		g.p1Color = new Color(0.3f, 0.6f, 1f);
		g.p2Color = new Color(1f, 0.35f, 0.3f);
		g.p1BackColor = new Color(0.1f, 0.2f, 0.4f);
		g.p2BackColor = new Color(0.4f, 0.1f, 0.1f);
		g.p1BeamMat = new Material("Blue Beam");
		g.p2BeamMat = new Material("Red Beam");
		g.p1ShipMat = new Material("Blue Ship");
		g.p2ShipMat = new Material("Red Ship");
		g.p1PlasmaMat = new Material("Blue Plasma");
		g.p2PlasmaMat = new Material("Red Plasma");
		g.beamWidth = 0.2f;
		g.beamWidthIncrease = 0.1f;
		g.actionsLabel = actionsLabel;
		g.playerTurnLabel = turnLabel;
		g.orbitCam = pivot;
		g.orbitCamera = s.orbitCamera;
		g.sideBackgroundSprite = sideBackground;
		g.shipControlsGroup = s.shipControls;
		g.actionsManager = s.actions;
		g.winnerManager = s.winner;
		g.turnManager = s.turnBanner;
		g.endTurnButton = s.endTurnButton;
		// Activating now runs the manager's Awake with every field above already set; an
		// assignment placed after this line would come too late for Awake.
		managerObject.active = true;

		GameObject sea = Make("Sea", null);
		s.sea = sea.AddComponent<MeshRenderer>();
		s.sea.sharedMaterial = new Material("Sea");
		AnimUVs scroll = sea.AddComponent<AnimUVs>();
		// The offset grows by speed times dir each second: after 50 frames of 0.02 seconds, by
		// (0.1, 0.05), as the scenery test checks.
		scroll.speed = 0.1f;
		scroll.dir = new Vector2(1, 0.5f);
		Rotate spin = Make("Planet", null).AddComponent<Rotate>();
		spin.axis = Vector3.up;
		// Degrees per second around up, so 20 after those same 50 frames.
		spin.speed = 20f;
		s.planet = spin.transform;

		EngineHost.Step();
		return s;
	}

	/// <summary>The live tile at x, y.</summary>
	public Tile TileAt(int x, int y) => Find<Tile>(x, y, t => t.x, t => t.y);

	/// <summary>Whether the tile's highlight plane shows a colour.</summary>
	public static bool Tinted(Tile t)
	{
		// Reading material first gives this renderer its own copy. The stub's GetColor gives white
		// for a _Color never set, so such a plane counts as tinted; only Color.clear, with all
		// four channels zero, reads as untinted.
		Color c = t.higlightPlane.material.GetColor("_Color");
		return c.r != 0 || c.g != 0 || c.b != 0 || c.a != 0;
	}

	/// <summary>The action pips lit, and the pip slots shown.</summary>
	public int Filled() => actions.apFilled.Count(p => p.enabled);
	public int Slots() => actions.apBackground.Count(p => p.enabled);

	/// <summary>The live ship at x, y, or null.</summary>
	public Ship ShipAt(int x, int y) => Find<Ship>(x, y, s => s.x, s => s.y);

	/// <summary>
	/// Returns the first match in EngineHost.Objects order, or null; objects without a T and
	/// inactive ones are passed over, so templates and hidden objects are never found.
	/// </summary>
	static T Find<T>(int x, int y, System.Func<T, int> getX, System.Func<T, int> getY) where T : Component
	{
		foreach (GameObject go in EngineHost.Objects)
		{
			T c = go.GetComponent<T>();
			if (c && go.activeInHierarchy && getX(c) == x && getY(c) == y) return c;
		}
		return null;
	}

	static GameObject Make(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	static Transform Marker(string name, Transform parent, Vector3 position)
	{
		GameObject go = Make(name, parent);
		// EmptyMarker is what the gizmos command draws as a wire sphere.
		go.AddComponent<EmptyMarker>();
		go.transform.localPosition = position;
		return go.transform;
	}

	static MeshRenderer Mesh(string name, Transform parent, string material)
	{
		MeshRenderer mesh = Make(name, parent).AddComponent<MeshRenderer>();
		mesh.sharedMaterial = new Material(material);
		return mesh;
	}

	static GameObject Particles(string name, Transform parent, float duration)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<ParticleSystem>().duration = duration;
		go.AddComponent<Renderer>().sharedMaterial = new Material("Particles");
		go.AddComponent<CleanUpParticles>();
		return go;
	}

	/// <summary>
	/// Every clip made here is 0.5 seconds long.
	/// </summary>
	static AudioClip Clip(string name) => new AudioClip(name, 0.5f);

	/// <summary>Values at evenly spaced times from 0 to 1.</summary>
	static AnimationCurve Curve(params float[] values)
	{
		var keys = new Keyframe[values.Length];
		// Key i sits at time i / (n - 1), so three values give keys at 0, 0.5 and 1. At least two
		// values are needed; with one, the key's time is 0/0, NaN.
		for (int i = 0; i < values.Length; i++) keys[i] = new Keyframe(i / (values.Length - 1f), values[i]);
		return new AnimationCurve(keys);
	}
}
