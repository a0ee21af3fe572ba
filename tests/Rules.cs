/*
 * Checks the game's rules by building a fresh scene through Play, setting ships up directly, then
 * typing the commands a player would and reading ship life and position, lit tiles and their
 * tints, action pips, the turn label and the sounds played. Each test builds its own scene, and
 * Play.New(n) gives Blue n opening actions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on. Blue opens with one action from 1,1, firing up and down column 1.</summary>
public class Rules
{
	const Ship.Orientation Vert = Ship.Orientation.Vert, Horiz = Ship.Orientation.Horiz;

	[Theory]
	[InlineData(null, Vert, false, 3, 5, 0.2f)] // an unamplified flat enemy is pushed
	[InlineData(Horiz, Vert, false, 2, 4, 0.3f)] // an ally side-on amplifies: the flat enemy takes 1
	[InlineData(Horiz, Vert, true, 3, 5, 0.2f)] // a disabled shooter is not amplified and pushes
	[InlineData(null, Horiz, false, 2, 4, 0.2f)] // a side-on enemy takes 1
	[InlineData(Horiz, Horiz, false, 1, 4, 0.3f)] // and 1 more for each amplifier
	[InlineData(null, Horiz, true, 3, 4, 0.2f)] // a disabled shooter damages no side-on enemy
	[InlineData(Vert, Horiz, false, 3, 4, 0.2f)] // an ally lying along the beam stops it
	public void BeamsAmplifyDamagePushOrStop(Ship.Orientation? ally, Ship.Orientation enemy, bool shooterDisabled, int life, int enemyY, float widest)
	{
		// The ally leaves 2,1 for 1,2, between the shooter at 1,1 and the target at 1,4.
		Scene s = Play.New(1);
		if (ally != null) s.Place(s.ShipAt(2, 1), 1, 2, ally.Value);
		Ship target = s.Place(s.ShipAt(1, 4), 1, 4, enemy);
		if (shooterDisabled) s.game.Damage(s.ShipAt(1, 1), 3);
		s.Do("click 1 1");
		// Forty frames catch the beam mid-flight, so its widest line reads 0.3 when amplified and
		// 0.2 when not.
		s.Begin("fire", 40);
		Assert.Equal(widest, Play.Live<LineRenderer>().Max(l => l.endWidth), 3);
		// Settling finishes the hit or push before life and position are read.
		Program.Settle(s);
		Assert.Equal((life, 1, enemyY), (target.life, target.x, target.y));
	}

	[Fact]
	public void APushedShipTakesOneWhenItHitsAShipOrTheEdge()
	{
		Scene s = Play.New(1);
		// Front is moved to 1,3, just ahead of behind, which stays at 1,4.
		Ship front = s.Place(s.ShipAt(2, 4), 1, 3, Vert), behind = s.ShipAt(1, 4);
		s.Do("click 1 1", "fire");
		Assert.Equal((2, 3), (front.life, front.y));
		Assert.Equal((3, 5), (behind.life, behind.y));
		Assert.Contains("ShipCollide", EngineHost.Sounds);

		s = Play.New(1);
		// At y 5 the enemy is already on the edge, so the push damages it in place.
		Ship edge = s.Place(s.ShipAt(1, 4), 1, 5, Vert);
		s.Do("click 1 1", "fire");
		Assert.Equal((2, 5), (edge.life, edge.y));
		Assert.Contains("ShipDmgEdge", EngineHost.Sounds);
	}

	[Fact]
	public void BothSidesOutAtOnceIsATie()
	{
		Scene s = Play.New(1);
		Ship lastBlue = s.Place(s.ShipAt(2, 1), 1, 5, Vert), lastRed = s.ShipAt(1, 4);
		foreach (Ship ship in Play.Live<Ship>())
			s.game.Damage(ship, ship == lastBlue || ship == lastRed ? 2 : 3);
		s.Do("click 1 1", "fire");
		Assert.True(s.winner.tieLabel.enabled);
		Assert.False(s.winner.winnerGroup.gameObject.activeInHierarchy);
		Assert.True(lastBlue.IsDisabled && lastRed.IsDisabled);
	}

	[Fact]
	public void ReachStopsAtShipsTheEdgeAndTheActionsLeftAndAMoveCostsItsSteps()
	{
		Scene s = Play.New(3);
		s.Do("click 1 1");
		// Three actions reach 1,3 but not 3,3, which is four steps away, and the ship at 2,1 hides
		// 3,1.
		Assert.Equal(new[] { (0, 0), (0, 1), (0, 2), (0, 3), (1, 0), (1, 2), (1, 3), (2, 0), (2, 2), (2, 3), (3, 0), (3, 2) }, Play.LitTiles());
		Assert.Equal(new[] { 0.2, 0.6, 0, 0.3 }, new[] { s.Tint(1, 0).r, s.Tint(1, 0).a, s.Tint(3, 0).r, s.Tint(3, 0).a }.Select(v => System.Math.Round(v, 3)));
		s.Do("click 1 3");
		// The move to 1,3 is two steps, leaving 1 of 3 actions.
		Assert.Equal((1, 3), (s.Filled(), s.Slots()));
		Assert.Equal("Blue's Turn", s.Turn());
		Assert.Equal(new[] { (0, 3), (1, 2), (2, 3) }, Play.LitTiles());
	}

	[Fact]
	public void DisabledShipsAddAnActionEach()
	{
		Scene s = Play.New();
		s.game.Damage(s.ShipAt(1, 4), 3);
		s.game.Damage(s.ShipAt(2, 4), 5);
		s.Do("end");
		Assert.Equal((3, 3), (s.Filled(), s.Slots()));
	}

	[Fact]
	public void ActionsRefusedForWantOfActionsSpendNothing()
	{
		Scene s = Play.New();
		s.Do("click 1 1", "rotate", "fire", "click 1 2");
		Assert.Equal(Vert, s.ShipAt(1, 1).orientation);
		Assert.Empty(Play.LitTiles());
		Assert.Equal(new[] { "MenuSelect" }, EngineHost.Sounds);
		Assert.Equal("Blue's Turn", s.Turn());
		Assert.Equal((0, 1), (s.Filled(), s.Slots()));
	}

	[Fact]
	public void ClicksDuringAnAnimationDoNothing()
	{
		Scene s = Play.New(2);
		s.Do("click 1 1");
		// Only three frames run, so the move is still animating when the next click and end
		// arrive.
		s.Begin("click 1 2", 3);
		Program.Run(s, "click 2 1");
		Program.Run(s, "end");
		Program.Settle(s);
		Assert.Same(s.ShipAt(1, 2), s.game.selected);
		Assert.Equal("Blue's Turn", s.Turn());
		Assert.Equal(1, s.Filled());
	}

	[Fact]
	public void PipsShowExactlyTheActionsLeft()
	{
		Scene s = Play.New();
		s.actions.SetAP(4, 3, s.game.p2Color);
		Assert.Equal((3, 4), (s.Filled(), s.Slots()));
		Assert.Equal(s.game.p2Color, s.actions.apFilled[2].color);
		// Spending 2 of 3 leaves the first pip lit, so pips empty from the back.
		s.actions.UseAp(2);
		Assert.Equal(1, s.Filled());
		Assert.True(s.actions.apFilled[0].enabled);
	}
}
