using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// What the typed commands touch and read on the board: the object a tap on a cell, a toolbar
/// slot or a rotator reaches, and the board printed as a grid.
/// </summary>
public static class BoardView
{
	static Board Board()
	{
		Board board = UnityEngine.Object.FindObjectOfType<Board>();
		if (board == null)
		{
			throw new InvalidOperationException("No level is on");
		}
		return board;
	}

	/// <summary>
	/// The piece standing on the cell is hit first, as the topmost collider; else its field.
	/// </summary>
	public static GameObject Cell(int x, int y)
	{
		Board board = Board();
		BoardPiece piece = board.GetBoardPiece(0, x, y) ?? board.GetBoardPiece(1, x, y);
		if (piece == null)
		{
			throw new ArgumentException("Cell " + x + "," + y + " is a hole");
		}
		return piece.gameObject;
	}

	public static GameObject Slot(string type)
	{
		return Board().toolbar.slots[(int)Parse<DetonatorType>(type, "Detonator")].gameObject;
	}

	/// <summary>
	/// The rotator of that direction: of the detonator on cell X Y when given, else of the
	/// selected detonator, else of the only detonator showing one.
	/// </summary>
	public static GameObject Rotator(string[] args)
	{
		Directions wanted = Parse<Directions>(args[args.Length - 1], "");
		DetonatorRotatorScript[] shown = UnityEngine.Object.FindObjectsOfType<DetonatorRotatorScript>().Where(r => r.direction == wanted).ToArray();
		if (args.Length == 3)
		{
			shown = shown.Where(r => r.parent.gameObject == Cell(int.Parse(args[0]), int.Parse(args[1]))).ToArray();
		}
		else if (shown.Any(r => Selected(r.parent)))
		{
			shown = shown.Where(r => Selected(r.parent)).ToArray();
		}
		if (shown.Length != 1)
		{
			throw new ArgumentException(shown.Length == 0 ? "No " + wanted + " rotator is shown" : "Several arrows show rotators: rotate X Y " + wanted);
		}
		return shown[0].gameObject;
	}

	/// <summary>
	/// "X,Y" is a cell, "slot:TYPE" a toolbar slot, "toolbar" the toolbar.
	/// </summary>
	public static GameObject DragPoint(string point)
	{
		if (point.StartsWith("slot:", StringComparison.OrdinalIgnoreCase))
		{
			return Slot(point.Substring(5));
		}
		if (point.Equals("toolbar", StringComparison.OrdinalIgnoreCase))
		{
			return Board().toolbar.slots[0].gameObject;
		}
		string[] xy = point.Split(',');
		return Cell(int.Parse(xy[0]), int.Parse(xy[1]));
	}

	public static Vector3 ScreenPoint(GameObject target)
	{
		Camera camera = Camera.main;
		return camera ? camera.WorldToScreenPoint(target.transform.position) : Vector3.zero;
	}

	/// <summary>
	/// Each cell as in the level files (floor, piece) and "*" when lit; then the toolbar's counts.
	/// </summary>
	public static void Print(TextWriter output)
	{
		Board board = UnityEngine.Object.FindObjectOfType<Board>();
		EmptyFieldScript[] fields = board ? board.GetComponentsInChildren<EmptyFieldScript>() : new EmptyFieldScript[0];
		if (fields.Length == 0)
		{
			return;
		}
		int width = fields.Max(f => f.posX) + 1, height = fields.Max(f => f.posY) + 1;
		output.WriteLine("Board (x right, y down; * lit, ! selected):");
		output.WriteLine("   " + string.Concat(Enumerable.Range(0, width).Select(x => x.ToString().PadRight(5))).TrimEnd());
		for (int y = 0; y < height; y++)
		{
			string row = y.ToString().PadRight(3);
			for (int x = 0; x < width; x++)
			{
				EmptyFieldScript field = (EmptyFieldScript)board.GetBoardPiece(1, x, y);
				BoardPiece piece = board.GetBoardPiece(0, x, y);
				if (field == null)
				{
					row += "__   ";
					continue;
				}
				row += (field.IsStartingField() ? "S" : ".") + Char(piece)
					+ ((piece ? piece.IsLighten() : field.IsLighten()) ? "*" : " ")
					+ (Selected(piece as DetonatorScript) ? "! " : "  ");
			}
			output.WriteLine(row.TrimEnd());
		}
		string toolbar = "";
		for (DetonatorType type = 0; type < DetonatorType.DetonatorTypesCount; type++)
		{
			bool selected = Selected(board.toolbar.slots[(int)type]);
			if (board.toolbar.GetCount(type) > 0 || selected)
			{
				toolbar += (toolbar.Length > 0 ? ", " : " ") + type + " " + board.toolbar.GetCount(type) + (selected ? "!" : "");
			}
		}
		output.WriteLine("Toolbar:" + (toolbar.Length > 0 ? toolbar : " empty"));
		string marked = Marked(board);
		if (marked.Length > 0)
		{
			output.WriteLine("Marked by the tutorial:" + marked);
		}
	}

	/// <summary>
	/// What the tutorial's circles light (Unity draws them over the view): the cell, slot or rotator
	/// nearest to each circle.
	/// </summary>
	static string Marked(Board board)
	{
		ScreenCircleScript circle = UnityEngine.Object.FindObjectOfType<ScreenCircleScript>();
		if (!circle || circle.desiredEffectFactor == 0f || circle.desiredLightFactor == 0f)
		{
			return "";
		}
		Dictionary<GameObject, string> targets = board.GetComponentsInChildren<EmptyFieldScript>().ToDictionary(f => f.gameObject, f => "cell " + f.posX + " " + f.posY);
		board.toolbar.slots.ForEach(slot => targets[slot.gameObject] = "slot " + slot.detonatorType);
		foreach (DetonatorRotatorScript rotator in UnityEngine.Object.FindObjectsOfType<DetonatorRotatorScript>())
		{
			targets[rotator.gameObject] = "rotator " + rotator.direction + " of " + rotator.parent.posX + "," + rotator.parent.posY;
		}
		string marked = "";
		for (int n = 0; n < circle.circlesCount; n++)
		{
			Vector2 position = new Vector2(circle.circlePositions[n].x, circle.circlePositions[n].y);
			marked += " " + targets.OrderBy(t => Vector2.Distance(ScreenPoint(t.Key), position)).First().Value + ";";
		}
		return marked.TrimEnd(';');
	}

	static char Char(BoardPiece piece)
	{
		if (piece == null)
		{
			return (char)BoardPieceCharSignature.Empty;
		}
		string name = piece.GetBoardPieceType().ToString();
		if (piece is GateScript gate)
		{
			name = "Gate" + gate.GetGateDirection();
		}
		else if (piece is DetonatorScript detonator)
		{
			name = detonator.IsArrow() ? detonator.detonatorType.ToString().Replace("Detonator", "") + detonator.direction : detonator.detonatorType.ToString();
		}
		return (char)Enum.Parse<BoardPieceCharSignature>(name);
	}

	static bool Selected(DetonatorScript detonator)
	{
		return detonator && detonator.GetComponent<Animator>().GetBool("blinking");
	}

	static T Parse<T>(string name, string suffix) where T : struct
	{
		T value;
		if (Enum.TryParse(name, true, out value) || Enum.TryParse(name + suffix, true, out value))
		{
			return value;
		}
		throw new ArgumentException(name + " is none of " + string.Join(", ", Enum.GetNames(typeof(T))));
	}
}
