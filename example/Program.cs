// The start: builds the scene, runs the frame loop and turns typed commands into the clicks and
// key presses a player makes; after each command it prints the board and the interface, the
// renderer's plain stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Main is the console loop; Run and Settle are public, and the tests call Settle to finish the
/// frames that a command starts.
/// </summary>
public static class Program
{
	const string Commands = "commands: click X Y, rotate, fire, end, menu, restart, instructions, toggle, feedback, quit, escape, gizmos";

	static void Main()
	{
		Scene scene = Scene.Build();
		Settle(scene);
		Print(scene);
		string line;
		// Stops at the end of input, or once the game has called Application.Quit, which in the
		// stub only sets QuitCalled.
		while (!EngineHost.QuitCalled && (line = Console.ReadLine()) != null)
		{
			// Blank lines are skipped here because Run reads words[0], which an empty line would
			// not have.
			if (line.Trim() == "") continue;
			Console.WriteLine("> " + line.Trim());
			// An unknown command neither settles nor prints, so no frames run for it.
			if (!Run(scene, line))
			{
				Console.WriteLine(Commands);
				continue;
			}
			Settle(scene);
			Print(scene);
		}
		if (EngineHost.QuitCalled) Console.WriteLine("The game quit.");
	}

	/// <summary>Does what a player's click or key press does, for the frames to come; false for an unknown command.</summary>
	public static bool Run(Scene scene, string command)
	{
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words[0])
		{
			// Matches only a click with exactly two whole-number arguments; "click 2" or "click a
			// b" falls through to default and returns false.
			case "click" when words.Length == 3 && int.TryParse(words[1], out int x) && int.TryParse(words[2], out int y):
				Tile tile = scene.TileAt(x, y);
				if (tile) tile.gameObject.SendMessage("OnClick");
				else Console.WriteLine("There is no tile at " + x + "," + y + ".");
				return true;
			// These four go through Press, so a hidden button does nothing; restart, instructions,
			// toggle and quit send OnClick whatever their state.
			case "rotate": return Press(scene.rotateButton, scene.game.RotateAction);
			case "fire": return Press(scene.fireButton, scene.game.FireAction);
			case "end": return Press(scene.endTurnButton, scene.game.EndTurn);
			case "menu": return Press(scene.winner.clickToMenu, scene.winner.HideAll);
			case "restart": scene.restartButton.SendMessage("OnClick"); return true;
			case "instructions": scene.instructionsButton.SendMessage("OnClick"); return true;
			case "toggle": scene.toggleButton.SendMessage("OnClick"); return true;
			case "quit": scene.quitButton.SendMessage("OnClick"); return true;
			// Queues a click that the GUILayout.Button labelled Feedback takes on its next call.
			case "feedback": EngineHost.Click("Feedback"); return true;
			case "escape": EngineHost.PressKey(KeyCode.Escape); return true;
			case "gizmos":
				foreach (GameObject go in EngineHost.Objects.ToArray()) go.SendMessage("OnDrawGizmos");
				return true;
			default: return false;
		}
	}

	/// <summary>Runs a frame, then frames until no coroutine is pending, telling of beams and turns as they come.</summary>
	public static void Settle(Scene scene)
	{
		// Beams already reported, so each beam prints once per Settle however many frames it stays
		// active.
		var drawn = new HashSet<Beam>();
		string turn = scene.game.playerTurnLabel.text;
		void Watch()
		{
			foreach (GameObject go in EngineHost.Objects)
			{
				Beam beam = go.GetComponent<Beam>();
				if (beam && go.activeInHierarchy && drawn.Add(beam))
				{
					LineRenderer line = go.GetComponent<LineRenderer>();
					Console.WriteLine("beam from " + line.positions[0] + " to " + line.positions[1] + ", width " + line.startWidth);
				}
			}
			if (turn != scene.game.playerTurnLabel.text) Console.WriteLine("now " + (turn = scene.game.playerTurnLabel.text));
		}
		// One frame always runs even if nothing is pending; RunUntilIdle is then handed Watch to
		// report what later frames show.
		EngineHost.Step();
		Watch();
		EngineHost.RunUntilIdle(Watch);
	}

	/// <summary>A button that is not shown can't be clicked.</summary>
	static bool Press(GameObject button, Action onClick)
	{
		// activeInHierarchy is also false under a hidden parent, as for the rotate and fire
		// buttons inside the ship controls.
		if (button.activeInHierarchy) onClick();
		else Console.WriteLine(button.name + " is not shown.");
		// True even for a hidden button: the command is known, so the loop still settles and
		// prints.
		return true;
	}

	static void Print(Scene scene)
	{
		// Rows run from y = 5 down, so row 0 sits at the bottom just above the column header.
		for (int y = 5; y >= 0; y--)
		{
			var row = new System.Text.StringBuilder(y + " ");
			for (int x = 0; x < 6; x++)
			{
				Ship ship = scene.ShipAt(x, y);
				// A ship shows its owner's initial, | for vertical or - otherwise, its life and *
				// if selected, so a selected vertical Blue ship with life 3 reads "B|3*"; an empty
				// tile is + when tinted, else a dot.
				string cell = ship ? (ship.owner.name[0] + (ship.orientation == Ship.Orientation.Vert ? "|" : "-") + ship.life + (ship == scene.game.selected ? "*" : ""))
					: Scene.Tinted(scene.TileAt(x, y)) ? "+" : ".";
				// Each cell fills 5 characters with its text ending at the third, so "." becomes "
				// .  " and lines up under the header digits.
				row.Append(cell.PadLeft(3).PadRight(5));
			}
			Console.WriteLine(row);
		}
		Console.WriteLine("    0    1    2    3    4    5");
		Console.WriteLine(scene.game.playerTurnLabel.text + ", actions: " + scene.Filled() + " of " + scene.Slots() + " pips");
		var shown = new List<string>();
		WinnerManager w = scene.winner;
		Add(shown, "ship controls", scene.shipControls.activeInHierarchy);
		Add(shown, "end turn", scene.endTurnButton.activeInHierarchy);
		Add(shown, "turn banner", scene.turnBanner.backdrop.enabled);
		// Both must hold, since the instructions button enables the panel while toggle switches
		// the object.
		Add(shown, "instructions", scene.instructions.activeInHierarchy && scene.instructionsPanel.enabled);
		Add(shown, "winner " + w.winnerLabel.text, w.winnerGroup.gameObject.activeInHierarchy);
		Add(shown, "loser " + w.loserLabel.text, w.loserGroup.gameObject.activeInHierarchy);
		Add(shown, "tie", w.tieLabel.enabled);
		Add(shown, "play again", w.playAgain.enabled);
		Add(shown, "close-up camera " + scene.orbitCamera.transform.position + " in " + Viewport(scene.orbitCamera.rect), scene.orbitCamera.enabled);
		Console.WriteLine("shown: " + string.Join(", ", shown));
		Console.WriteLine("scenery: sea offset " + scene.sea.sharedMaterial.mainTextureOffset + ", planet facing " + scene.planet.rotation * new Vector3(0, 0, 1));
		Console.WriteLine("sounds: " + string.Join(", ", EngineHost.Sounds));
		// Cleared after each printout, so the next one lists only the sounds played since.
		EngineHost.Sounds.Clear();
	}

	static void Add(List<string> shown, string what, bool isShown)
	{
		if (isShown) shown.Add(what);
	}

	static string Viewport(Rect r) => $"({r.x:0.###}, {r.y:0.###}, {r.width:0.###}, {r.height:0.###})";
}
