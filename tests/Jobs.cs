/*
 * xUnit tests that play the game through the commands Program accepts, then check the scene's
 * objects and labels and the sounds and gizmos the stub engine records. Each test starts from
 * Play.New and sends commands with Do. Tests that use Begin check a state partway through, then
 * call Program.Settle to finish it. EngineHost and LumosFeedback keep static state between tests,
 * so the feedback test reads its count first and checks only the increase.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job of shared/jobs.md, as a player starts it.</summary>
public class Jobs
{
	/// <summary>
	/// The local forward axis; rotating it shows which way a ship or camera faces.
	/// </summary>
	static readonly Vector3 Forward = new Vector3(0, 0, 1);

	[Fact]
	public void NewGameSetsOutTheShipsAndBluesOpeningTurn()
	{
		Scene s = Play.New();
		// A 6 by 6 board of tiles and four ships a side: Blue on row 1 and Red on row 4, columns 1
		// to 4.
		Assert.Equal(36, Play.Live<Tile>().Length);
		Assert.Equal(8, Play.Live<Ship>().Length);
		for (int x = 1; x <= 4; x++)
		{
			Ship blue = s.ShipAt(x, 1), red = s.ShipAt(x, 4);
			Assert.Equal("Blue", blue.owner.name);
			Assert.Equal("Red", red.owner.name);
			// The two sides' models face opposite ways along z.
			Assert.Equal(-1, (blue.model.rotation * Forward).z, 3);
			Assert.Equal(1, (red.model.rotation * Forward).z, 3);
			Assert.Same(s.game.p1ShipMat, blue.solidPieces[0].sharedMaterial);
			Assert.Same(s.game.p2PlasmaMat, red.colouredPieces[0].sharedMaterial);
		}
		Assert.Equal("Blue's Turn", s.Turn());
		Assert.Equal(s.game.p1Color, s.game.playerTurnLabel.color);
		Assert.Equal(s.game.p1BackColor, s.game.sideBackgroundSprite.color);
		// Blue opens with no pip lit in its one slot.
		Assert.Equal((0, 1), (s.Filled(), s.Slots()));
	}

	[Fact]
	public void SelectingAnOwnShipShowsItsControlsAndReach()
	{
		Scene s = Play.New();
		// Ending Blue's turn first makes Red's ships selectable.
		s.Do("end", "click 1 4");
		Ship first = s.ShipAt(1, 4);
		Assert.Same(first, s.game.selected);
		Assert.True(s.shipControls.activeInHierarchy);
		Assert.Equal(LayerMask.NameToLayer("Ship"), first.wings1.layer);
		// Only orthogonal neighbours light; (2,4) stays dark because another ship holds it.
		Assert.Equal(new[] { (0, 4), (1, 3), (1, 5) }, Play.LitTiles());
		Assert.Equal(new[] { "MenuSelect" }, EngineHost.Sounds);
		s.Do("click 2 4");
		Assert.Same(s.ShipAt(2, 4), s.game.selected);
		Assert.Equal(0, first.wings1.layer);
		Assert.Equal(new[] { (2, 3), (2, 5) }, Play.LitTiles());
	}

	[Fact]
	public void MovingSpendsTheActionsThenPassesTheTurn()
	{
		Scene s = Play.New();
		s.Do("end", "click 1 4");
		// Partway through the move the only pip is already spent and the label still names Red;
		// the turn passes once Settle finishes.
		s.Begin("click 1 3", 5);
		Assert.Equal(0, s.Filled());
		Assert.Equal("Red's Turn", s.Turn());
		Program.Settle(s);
		Assert.Null(s.ShipAt(1, 4));
		Assert.Same(s.ShipAt(1, 3), s.TileAt(1, 3).ship);
		Assert.Equal("Red", s.ShipAt(1, 3).owner.name);
		Assert.Equal(new[] { "ShipMoveHead", "ShipMoveLoop", "ShipMoveTail" }, EngineHost.Sounds.Skip(1));
		Assert.Equal("Blue's Turn", s.Turn());
	}

	[Fact]
	public void RotatingTurnsTheShipAcross()
	{
		Scene s = Play.New();
		s.Do("end", "click 1 4", "rotate");
		Ship ship = s.ShipAt(1, 4);
		Assert.Equal(Ship.Orientation.Horiz, ship.orientation);
		// Horizontal means the ship's forward lies along x.
		Assert.Equal(1, (ship.transform.rotation * Forward).x, 3);
		Assert.Contains("Rotate", EngineHost.Sounds);
		Assert.Equal("Blue's Turn", s.Turn());
	}

	[Fact]
	public void FiringPushesAnUnamplifiedFlatEnemyAndEndsTheVolleyOnce()
	{
		TextWriter errorOutput = Console.Error;
		var errors = new StringWriter();
		// Errors written during the volley land here and must stay empty; the finally block
		// restores the stream for later tests.
		Console.SetError(errors);
		try
		{
			Scene s = Play.New();
			s.Do("end", "click 1 4");
			s.Begin("fire", 50);
			Assert.Equal(new[] { 1f, 1f }, Play.Live<LineRenderer>().Select(l => l.positions[1].x));
			Assert.NotEmpty(Play.Live<CleanUpParticles>());
			// The blue ship from (1,1) is pushed to (1,0) and, after settling, still has life 3.
			Assert.Equal("Blue", s.ShipAt(1, 0).owner.name);
			Assert.Equal("Red's Turn", s.Turn());
			Program.Settle(s);
			Assert.Empty(Play.Live<Beam>());
			Assert.Empty(Play.Live<CleanUpParticles>());
			Assert.Equal(3, s.ShipAt(1, 0).life);
			Assert.Equal("Blue's Turn", s.Turn());
			// Blue's next turn opens with one pip lit in one slot.
			Assert.Equal((1, 1), (s.Filled(), s.Slots()));
			Assert.Equal("", errors.ToString());
		}
		finally
		{
			Console.SetError(errorOutput);
		}
	}

	[Fact]
	public void EndingTheTurnHandsOverWithTheBanner()
	{
		Scene s = Play.New();
		// Partway through the handover the banner shows "Red's"; it hides once Settle finishes.
		s.Begin("end", 30);
		Assert.True(s.turnBanner.backdrop.enabled);
		Assert.True(s.turnBanner.textGroup.gameObject.activeInHierarchy);
		Assert.Equal("Red's", s.turnBanner.turnLabel.text);
		Program.Settle(s);
		Assert.False(s.turnBanner.backdrop.enabled);
		Assert.Equal("Red's Turn", s.Turn());
		Assert.Equal(s.game.p2Color, s.game.playerTurnLabel.color);
		Assert.Equal(s.game.p2BackColor, s.game.sideBackgroundSprite.color);
		Assert.Equal((1, 1), (s.Filled(), s.Slots()));
		Assert.Equal(s.game.p2Color, s.actions.apFilled[0].color);
	}

	[Fact]
	public void DisablingTheLastEnemyShowsTheWinnerUntilAClickStartsANewGame()
	{
		Scene s = Play.New();
		s.Do("end", "click 1 4", "rotate");
		// These calls damage Red's ships, leaving (1,4), turned side-on by the rotation, for
		// Blue's volley. The rotation spent Red's pip, so (1,1) is clicked on Blue's turn.
		for (int x = 2; x <= 4; x++) s.game.Damage(s.ShipAt(x, 4), 3);
		s.game.Damage(s.ShipAt(1, 4), 2);
		s.Do("click 1 1");
		s.Begin("fire", 150);
		s.Do("menu");
		WinnerManager w = s.winner;
		Assert.Equal("Blue", w.winnerLabel.text);
		Assert.Equal("Red", w.loserLabel.text);
		Assert.True(w.winnerGroup.gameObject.activeInHierarchy && w.loserGroup.gameObject.activeInHierarchy && w.playAgain.enabled);
		Assert.Equal(new[] { "Failure", "Victory" }, EngineHost.Sounds.Where(n => n == "Failure" || n == "Victory"));
		Assert.False(s.endTurnButton.activeInHierarchy);
		// A second menu click clears the result and starts a new game with full ships.
		s.Do("menu");
		Assert.False(w.winnerGroup.gameObject.activeInHierarchy || w.loserGroup.gameObject.activeInHierarchy || w.playAgain.enabled);
		Assert.Equal(3, s.ShipAt(1, 4).life);
		Assert.True(s.endTurnButton.activeInHierarchy);
		Assert.Equal("Blue's Turn", s.Turn());
	}

	[Fact]
	public void RestartTogglesTheInstructionsAndStartsANewGame()
	{
		Scene s = Play.New();
		// Red moves (1,4) to (1,3), then selects (2,4) on its next turn, so restart has to clear a
		// selection and put the moved ship back.
		s.Do("end", "click 1 4", "click 1 3", "end", "click 2 4");
		s.Do("restart");
		Assert.Null(s.game.selected);
		Assert.False(s.shipControls.activeInHierarchy);
		Assert.False(s.instructions.activeInHierarchy);
		Assert.Null(s.ShipAt(1, 3));
		Assert.Equal("Red", s.ShipAt(1, 4).owner.name);
		Assert.Equal(8, Play.Live<Ship>().Length);
		Assert.Equal("Blue's Turn", s.Turn());
	}

	[Fact]
	public void InstructionsAreShownThenToggled()
	{
		Scene s = Play.New();
		s.Do("instructions");
		Assert.True(s.instructionsPanel.enabled);
		s.Do("toggle");
		Assert.False(s.instructions.activeInHierarchy);
		s.Do("toggle");
		Assert.True(s.instructions.activeInHierarchy);
	}

	[Theory]
	[InlineData("quit")]
	[InlineData("escape")]
	public void QuitButtonAndEscapeQuit(string command)
	{
		Scene s = Play.New();
		// QuitCalled is static; Play.New leaves it false.
		Assert.False(EngineHost.QuitCalled);
		s.Do(command);
		Assert.True(EngineHost.QuitCalled);
	}

	[Fact]
	public void FeedbackButtonOpensTheDialog()
	{
		Scene s = Play.New();
		int before = LumosFeedback.DialogsShown;
		s.Do("feedback");
		Assert.Equal(before + 1, LumosFeedback.DialogsShown);
	}

	[Fact]
	public void CloseUpCameraOrbitsTheSelectedShipInItsViewport()
	{
		Scene s = Play.New();
		s.Do("end", "click 1 4");
		Transform camera = s.orbitCamera.transform;
		Assert.True(s.orbitCamera.enabled);
		Assert.Equal(s.ShipAt(1, 4).transform.position, camera.parent.position);
		// The camera aims 0.5 above the pivot; only the x and y of the unit direction are
		// compared.
		Vector3 toTarget = camera.parent.position + Vector3.up * 0.5f - camera.position;
		Vector3 looking = camera.rotation * Forward;
		float length = MathF.Sqrt(toTarget.x * toTarget.x + toTarget.y * toTarget.y + toTarget.z * toTarget.z);
		Assert.Equal(toTarget.x / length, looking.x, 3);
		Assert.Equal(toTarget.y / length, looking.y, 3);
		Rect r = s.orbitCamera.rect;
		// Rounded to three places, since 200/600 has no exact float value.
		Assert.Equal(new[] { 0.125, 0.333, 0.25, 0.5 }, new[] { r.x, r.y, r.width, r.height }.Select(v => Math.Round(v, 3)));
		Assert.Equal(0.5f, s.orbitCamera.orthographicSize, 3);
		s.Do("end");
		Assert.False(s.orbitCamera.enabled);
	}

	[Fact]
	public void SceneryAndBeamsScrollAndSpin()
	{
		Scene s = Play.New();
		Vector2 sea = s.sea.sharedMaterial.mainTextureOffset;
		Vector3 facing = s.planet.rotation * Forward;
		// Fifty steps of the stub's fixed 0.02 seconds make one second.
		for (int i = 0; i < 50; i++) EngineHost.Step();
		Assert.Equal(sea.x + 0.1f, s.sea.sharedMaterial.mainTextureOffset.x, 3);
		Assert.Equal(sea.y + 0.05f, s.sea.sharedMaterial.mainTextureOffset.y, 3);
		Vector3 now = s.planet.rotation * Forward;
		Assert.Equal(20, (MathF.Atan2(now.x, now.z) - MathF.Atan2(facing.x, facing.z)) * 180 / MathF.PI, 1);
		s.Do("end", "click 1 4");
		s.Begin("fire", 30);
		Renderer beam = Play.Live<Beam>()[0].renderer;
		// The beam's renderer scrolls its own copy of the red beam material, so the shared
		// material's offset stays 0.
		Assert.NotSame(s.game.p2BeamMat, beam.sharedMaterial);
		Assert.True(beam.sharedMaterial.mainTextureOffset.x > 0);
		Assert.Equal(0, s.game.p2BeamMat.mainTextureOffset.x);
	}

	[Fact]
	public void GizmosMarkTheEmptyMarkersAndTheLastReachSearch()
	{
		Scene s = Play.New();
		s.Do("end", "click 1 4", "gizmos");
		// Two wire spheres for the viewport markers, three green spheres, as many as the tiles lit
		// from (1,4), and one magenta sphere at (1,0,4), so board y maps to world z.
		Assert.Equal(2, EngineHost.Drawn.Count(d => d.StartsWith("wire sphere")));
		Assert.Equal(3, EngineHost.Drawn.Count(d => d.StartsWith("sphere") && d.EndsWith(Color.green.ToString())));
		Assert.Equal(new[] { "sphere at (1, 0, 4) radius 0.1 " + Color.magenta }, EngineHost.Drawn.Where(d => d.EndsWith(Color.magenta.ToString())));
	}
}
