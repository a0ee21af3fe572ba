/*
 * Holds one side's name, colours, materials, ships and action points; each turn's allowance is the
 * base per-turn count plus one for every disabled ship it owns.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player {
	public string name;
	public Color color;
	public List<Ship> ships;
	public int ActionsPerTurn;
	public int actions;
	public Material mat;
	public Material selectedMat;
	public Material beamMat;
	public Material plasmaMat;
	public Material particleMat;
	public Color backColor;
	
	public Player(string n, Color c, Material mat)
	{
		this.mat = mat;
		name = n;
		color = c;
		ships = new List<Ship>();
	}

	public void ClearShips()
	{
		foreach (Ship s in ships)
			Object.Destroy(s.gameObject);
		ships.Clear();
	}


	public int TotalAP()
	{
		int total = ActionsPerTurn;
		foreach(Ship s in ships)
		{
			if(s.IsDisabled)
				total++;
		}

		return total;
	}
	
	/// <summary>
	/// Uses the same rule as TotalAP: with ActionsPerTurn 2 and one disabled ship, actions becomes
	/// 3.
	/// </summary>
	public void ReplenishActions()
	{
		actions = ActionsPerTurn;
		foreach (Ship s in ships)
		{
			if (s.IsDisabled)
				actions++;
		}
	}

	public int NumActiveShips()
	{
		int total = 0;
		foreach(Ship s in ships)
		{
			if(!s.IsDisabled)
				total++;
		}
		return total;
	}

}
