/*
 * Holds hexagonal board cells in a 2-D array indexed by Q and R and walks them. InitializeField
 * fills the array. InitializeLines then reads each axis's line start cells from a text config and
 * measures every line by walking it, so it must come after InitializeField. WalkAxial steps from a
 * start cell along one axis through DoStep, whose R offset depends on the parity of Q.
 */
using UnityEngine;
using System;                                                                                                               
using System.Collections;                                                                                                                                                                   
using System.Collections.Generic;


public class HexField : IHexField
{
	private IHexCell[,] m_cells = null;

	public HexField() : base() {
	}

	/// <summary>
	/// Returns null outside the array, and also before InitializeField has run.
	/// </summary>
	public IHexCell this[int q, int r]
	{
		get { 
			if(m_cells == null || q < 0 || q >= m_cells.GetLength(0) || r < 0 || r >= m_cells.GetLength(1)){
				return null;
			}
			return m_cells[q,r];
		}
	}

	public IHexCell GetCell(int q, int r){
		if(m_cells == null || q < 0 || q >= m_cells.GetLength(0) || r < 0 || r >= m_cells.GetLength(1)){
			return null;
		}
		return m_cells[q,r];
	}
	
	/// <summary>
	/// Stores the cell at its own Q and R, which must lie inside the array built by
	/// InitializeField.
	/// </summary>
	public void SetCell(IHexCell cell){
		m_cells[cell.Q,cell.R] = cell;
	}

	public void InitializeField(IEnumerable<IHexCell> cells, int maxQ, int maxR){
		// Sized from the largest indexes, so slots without a cell stay null and are skipped by the
		// walks.
		m_cells = new IHexCell[maxQ+1,maxR+1];

		// iterate over all cells
		foreach (IHexCell cell in cells) {
			int q = cell.Q;
			int r = cell.R;
			m_cells[q,r] = cell;
		}
	}

	struct QRCoordinate {
		public int R;
		public int Q; 
	}

	/// <summary>
	/// One list per axis, indexed by HexAxial; the order in the config is the lineId.
	/// </summary>
	private List<List<QRCoordinate>> m_lineStart;

	/// <summary>
	/// Yields no cell for an unknown lineId.
	/// </summary>
	public IEnumerable<IHexCell> WalkAxial(HexAxial axial, int lineId){
		var list = m_lineStart[(int)axial];
		if(lineId >= 0 && lineId < list.Count){
			var coord = list[lineId];
			return WalkAxial(axial,coord.Q,coord.R);
		}
		return new IHexCell[0];
	}

	/// <summary>
	/// Yields the start cell even when it is null, then steps forward until it leaves the array,
	/// reaches an empty slot or has taken 10 steps, so a walk yields at most 11 cells.
	/// </summary>
	public IEnumerable<IHexCell> WalkAxial(HexAxial axial, int startQ, int startR) {
		int count = 0;

		// current I is given by startI
		Vector2I pos = new Vector2I(startQ,startR);

		IHexCell cell = m_cells[startQ,startR];
		yield return cell;

		// be sure to not give more than 10 continious cells per direction
		while( cell != null && count < 10 ) {
			count++;

			// do step
			pos = DoStep(axial, pos,true);
			int q = pos.X;
			int r = pos.Y;
			if( q >= 0 && 
				q < m_cells.GetLength(0) &&
				r >= 0 && 
				r < m_cells.GetLength(1)) {
					cell = m_cells[q,r];
			} else {
				cell = null;
			}
			
			// only give non-null cell
			if(cell != null) yield return cell;
		}
	}

	private enum Step {
		Constant = 0,
		FullStep,
		EvenHalfStep,			// +1 if offAxis is even
		OddHalfStep,			// +1 if offAxis is odd
		NegativeFullStep, 		// -1
		NegativeEvenHalfStep,	// -1 if offAxis is even
		NegativeOddHalfStep		// -1 if offAxis is odd
	}

	/// <summary>
	/// Tries one step back and one step forward along each axis, yielding up to six existing
	/// neighbours in the order I, J, K.
	/// </summary>
	public IEnumerable<IHexCell> WalkNeighbour(int startQ,int startR) {
		Vector2I startPos = new Vector2I(startQ,startR);
		Vector2I pos = DoStep(HexAxial.I,startPos,false);
		var cell = GetCell(pos.X,pos.Y);
		if(cell != null) yield return cell;
		pos = DoStep(HexAxial.I,startPos,true);
		cell = GetCell(pos.X,pos.Y);
		if(cell != null) yield return cell;
		pos = DoStep(HexAxial.J,startPos,false);
		cell = GetCell(pos.X,pos.Y);
		if(cell != null) yield return cell;
		pos = DoStep(HexAxial.J,startPos,true);
		cell = GetCell(pos.X,pos.Y);
		if(cell != null) yield return cell;
		pos = DoStep(HexAxial.K,startPos,false);
		cell = GetCell(pos.X,pos.Y);
		if(cell != null) yield return cell;
		pos = DoStep(HexAxial.K,startPos,true);
		cell = GetCell(pos.X,pos.Y);
		if(cell != null) yield return cell;
	}

	private Vector2I DoStep(HexAxial axial, Vector2I pos, bool forward){

		/*            A
		 *          -  -  
		 *     K     Q-1  Q+1    J
		 *  -    -  -    -   -    -
		 *    R-1   Q,R   Q R+1
		 *  -    - -   -    -  -
		 *     Q-1 Q+1  Q-1 Q+1 
		 *  -    -  -    -   -   -
		 *        R-1   R+1
		 *          -   -
		 */ 

		Step setA = Step.Constant;
		Step setB = Step.Constant;

		switch(axial){
		case HexAxial.I:
			if(forward){
				setA = Step.Constant;
				setB = Step.FullStep;
			}else {
				setA = Step.Constant;
				setB = Step.NegativeFullStep;
			}
			break;
		case HexAxial.J:
			if(forward){
				setA = Step.FullStep;
				setB = Step.NegativeEvenHalfStep;
			}else {
				setA = Step.NegativeFullStep;
				setB = Step.OddHalfStep;
			}
			break;
		case HexAxial.K:
			if(forward){
				setA = Step.FullStep;
				setB = Step.OddHalfStep;
			}else {
				setA = Step.NegativeFullStep;
				setB = Step.NegativeEvenHalfStep;		
			}
			break;
		}
		// Both offsets are taken from Q. For example, forward along J from (2,3) gives Q +1 and,
		// since Q is even, R -1, so the result is (3,2); from (3,3) the result is (4,3).
		var step = pos;
		step.X = GetStep(setA,pos.X);
		step.Y = GetStep(setB,pos.X);
		return pos + step;
	}

	int GetStep(Step stepType, int offAxis){
		switch(stepType)
		{
		case Step.Constant:
			return 0;
		case Step.FullStep:
			return 1;
		case Step.NegativeFullStep:
			return -1;
		case Step.EvenHalfStep:
			// In C#, % gives -1 for a negative odd value, so the odd cases fire only for
			// non-negative Q.
			return offAxis % 2 == 0 ? 1 : 0;
		case Step.OddHalfStep:
			return offAxis % 2 == 1 ? 1 : 0;
		case Step.NegativeEvenHalfStep:
			return offAxis % 2 == 0 ? -1 : 0;
		case Step.NegativeOddHalfStep:
			return offAxis % 2 == 1 ? -1 : 0;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Each non-empty line reads "Axis;Q;R", where Axis is an enum name; for example, "J;0;2"
	/// appends start (0,2) to the J list. Blank lines are dropped by the split.
	/// </summary>
	public void InitializeLines(string config){

		var lines = config.Split(new char[]{'\r','\n'}, StringSplitOptions.RemoveEmptyEntries);
		m_lineStart = new List<List<QRCoordinate>>(3);
		m_lineStart.Add(new List<QRCoordinate>());
		m_lineStart.Add(new List<QRCoordinate>());
		m_lineStart.Add(new List<QRCoordinate>());

		foreach(string line in lines){
			var curLine = line.Trim().Split(new char[]{';'});
			var axial = (HexAxial)Enum.Parse(typeof(HexAxial),curLine[0]);
			var coord = new QRCoordinate();
			coord.Q = int.Parse(curLine[1]);
			coord.R = int.Parse(curLine[2]);
			m_lineStart[(int)axial].Add(coord);
		}

		// Measures every line at once, so the cells must already be in place.
		initLineLenghts();
	}

	int[,] m_lineLenght;

	/// <summary>
	/// Goes Q-major, then R, yielding only non-null slots.
	/// </summary>
	public IEnumerable<IHexCell> WalkAll() {
		var cellA = m_cells;
		int maxA = cellA.GetLength(0);
		int maxB = cellA.GetLength(1);

		for(int a = 0; a < maxA; a++){
			for(int b = 0; b < maxB; b++) {
				var cell = cellA[a,b];
				if(cell != null)
					yield return cell;
			}
		}
	}

	/// <summary>
	/// Counts the cells each of the first five lines per axis yields; an unknown line counts 0.
	/// </summary>
	void initLineLenghts(){
		
		m_lineLenght = new int[3,5];
		for(int i = 0; i < 3; i++){
			for(int j = 0; j < 5; j++){
				HexAxial axial = (HexAxial)i;
				foreach(var cell in WalkAxial(axial,j)){
					m_lineLenght[i,j]++;
				}
			}
		}
	}

	/// <summary>
	/// No range check: iAxial must be 0..2 and lineId 0..4.
	/// </summary>
	public int GetLineLenght(int iAxial,int lineId){
		return m_lineLenght[iAxial,lineId];
	}

	/// <summary>
	/// HexCell pairs swap their tiles in place. TiePositiondTile pairs are swapped by reference and
	/// then both are written back through SetCell at the Q and R they hold afterwards. Any other
	/// pair throws.
	/// </summary>
	public void SwitchCell(IHexCell sourceCell, IHexCell destCell){
		if(sourceCell is HexCell && destCell is HexCell){
			HexCell.SwitchTile((HexCell)sourceCell,(HexCell)destCell);
		}
		else if(sourceCell is TiePositiondTile && destCell is TiePositiondTile)
		{
			var source = (TiePositiondTile)sourceCell;
			var dest = (TiePositiondTile)destCell;
			TiePositiondTile.SwitchTile(ref source,ref dest);
			SetCell(source);
			SetCell(dest);
		}else {
			throw new Exception("HexField.SwitchTile can only swap HexTile");
		}
	}
}
