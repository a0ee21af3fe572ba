using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the start's scene with the start's own commands.</summary>
static class Play
{
	/// <summary>The scene after its first frames; with startingActions, a new game where Blue opens with that many.</summary>
	public static Scene New(int startingActions = 0)
	{
		Scene s = Scene.Build();
		if (startingActions > 0)
		{
			s.game.StartingActions = startingActions;
			s.game.Player1Handicap = 0;
			s.game.NewGame();
		}
		Program.Settle(s);
		EngineHost.Sounds.Clear();
		return s;
	}

	/// <summary>A typed command, then frames until nothing is pending.</summary>
	public static void Do(this Scene s, params string[] commands)
	{
		foreach (string command in commands)
		{
			Assert.True(Program.Run(s, command));
			Program.Settle(s);
		}
	}

	/// <summary>A typed command, then only the given number of frames.</summary>
	public static void Begin(this Scene s, string command, int frames)
	{
		Assert.True(Program.Run(s, command));
		for (int i = 0; i < frames; i++) EngineHost.Step();
	}

	/// <summary>Moves a ship to a tile and turns it, as a setup.</summary>
	public static Ship Place(this Scene s, Ship ship, int x, int y, Ship.Orientation orientation)
	{
		ship.tile.ship = null;
		ship.transform.position = new Vector3(x, 0, y);
		ship.tile = s.TileAt(x, y);
		ship.tile.ship = ship;
		ship.orientation = orientation;
		return ship;
	}

	public static Color Tint(this Scene s, int x, int y) => s.TileAt(x, y).higlightPlane.material.GetColor("_Color");
	public static (int, int)[] LitTiles() =>
		Live<Tile>().Where(Scene.Tinted).Select(t => (t.x, t.y)).OrderBy(p => p).ToArray();
	public static string Turn(this Scene s) => s.game.playerTurnLabel.text;
	public static T[] Live<T>() where T : Component =>
		EngineHost.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c).ToArray();
}
