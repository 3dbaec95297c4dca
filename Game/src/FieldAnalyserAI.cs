/*
 * Chooses a cell for a computer player's tile. AnalysePositions walks the same 15 lines as
 * FieldAnalyser, using its CheckTile and the shared Mode, and rates each unfinished line for the
 * given tile. That rating is added to every empty cell of the line, and one of the highest-summed
 * cells is returned at random. Its own static Option selects the multiplayer mode the same way
 * FieldAnalyser's does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FieldAnalyserAI
{
	private static string s_option = "none";
	public static string Option {
		get { return s_option; }
		set { s_option = value; }
	}

	IHexField m_field;
	FieldAnalyser m_analyser;
	/// <summary>
	/// More than one player enables the penalty on fitting lines that have two free cells.
	/// </summary>
	bool m_multiplayer;

	private int m_lastCheck = -1;
	public int LastCheck {
		get { return m_lastCheck; }
	}

	class Check {
		public HexAxial Axial {get;set;}
		public int StartQ {get;set;}
		public int StartR {get;set;}
		public int LineId {get;set;}
	}

	public FieldAnalyserAI(IHexField field,int players, FieldAnalyser analyser)
	{
		m_field = field;
		m_analyser = analyser;
		m_multiplayer = players > 1;
	}

	public void Reset(){
		m_lastCheck = -1;
	}

	public HexCell AnalysePositions(HexTile aiTile){
		int fields = 0;
		int count = 0; 
		int multiplayerMode = Option == "0" ? 0 
			: Option == "1" ? 1 : 2;

		var posDict = new Dictionary<IHexCell,float>();
	
		//first row: i  second row: j  third: k
		for(int aiA = 0; aiA < 3; aiA++){
			for(int row = 0; row < 5; row++){
				var curAxial = (HexAxial)aiA;
				int curValue = -1;
				int[] curScore = new int[4];
				int curCoin = 0;
				bool lineLocked = false;
				// Stays true only when every cell holds a matching tile, that is, the line is
				// complete; only incomplete lines feed cell ratings.
				bool triggered = true;
				// Cleared only by a mismatched tile; empty cells leave it true, so it means the
				// line can still be scored.
				bool isLineScored = true;
				List<IHexTile> tempTiles = new List<IHexTile>();
				List<IHexCell> emptyCells = new List<IHexCell>();
				int lastDropTick = 0;
				bool curLastPlayerIsMine = false;

				foreach(var curCell in m_field.WalkAxial(curAxial,row)){
					fields++;
					if(curCell != null){
						var curTile = curCell.Tile;
						if(curTile != null){
							tempTiles.Add(curTile);
							if(m_analyser.CheckTile(curTile,curAxial,ref curValue)){
								if(FieldAnalyser.Mode == TakeItEasyMode.Versus){
									int dropTick = curTile.DropTick;
									int valueType = dropTick == 1 ? 0 : dropTick%2 == 0 ? 2 : 1; 
									if(valueType != 0){
										if(valueType == 2) curScore[1]++;
										else curScore[0]++;
									}else {
										curCoin++;
									}

									if(multiplayerMode == 2)
									{
										if(curScore[1] > curScore[0]){
											curLastPlayerIsMine = true;
										}
									}

									if(dropTick > lastDropTick){
										lastDropTick = dropTick;
										curLastPlayerIsMine = valueType == 2;
									}
								}else {
									curScore[0]++;
								}
							}else {
								isLineScored = false;
								triggered = false; 
								lineLocked = true;
							}
						}else {
							emptyCells.Add(curCell);
							triggered = false; 
						}
					}else {
						triggered = false; 
						break;
					}
				}
				// Rating for every empty cell of the line; lines with no set value or with a mismatched
				// tile keep -2.
				float mark = -2;
				int lineLenght = ((HexField)m_field).GetLineLenght(aiA,row);
				int freeFields = lineLenght  - (curScore[0] + curScore[1] + curCoin);
				// When the line has no value yet, this also sets curValue from the tile, so an
				// empty line takes the tile's value; a joker tile always fits but leaves such a
				// line at -1.
				bool enabledValue = m_analyser.CheckTile(aiTile,curAxial,ref curValue);
				if(!triggered && !lineLocked && curValue != -1 && enabledValue){
					// Fewer free cells rate higher: length 5, value 6 and 3 placed tiles give 2
					// free cells and 5*6/(2/2)=30, while 4 free cells give 15.
					mark = lineLenght * curValue/( freeFields / 2.0f);
				}

				// A still-scorable line that rejects this tile loses length times value, which
				// lowers its cells for this tile.
				if(isLineScored && !enabledValue){
					mark -= lineLenght*curValue;
				}

				// A fitting line with exactly two free cells loses length times value; with length
				// 5 and value 6, that turns +30 into 0.
				if(m_multiplayer && isLineScored && enabledValue && freeFields == 2)
				{
					mark -= lineLenght*curValue;
				}


				// An empty cell lies on up to three lines, so its rating is the sum of those
				// lines' marks.
				if(!triggered){
					foreach(var cell in emptyCells){
						if(posDict.ContainsKey(cell)){
							posDict[cell] += mark;
						}else {
							posDict.Add(cell,mark);
						}
					}
				}
				count++;
			}
		}
		
		m_lastCheck = Time.frameCount;

		var bestCells = new List<IHexCell>();
		// The best rated free cells, however low their rating.
		float bestMark = float.MinValue;
		// Ties are collected, so equal best ratings are all kept.
		foreach(var mark in posDict){
			if(mark.Value > bestMark){
				bestCells.Clear();
				bestCells.Add(mark.Key);
				bestMark = mark.Value;
			}else if(mark.Value == bestMark){
				bestCells.Add(mark.Key);
			}
		}
		
		// Random.Range with int bounds excludes the upper bound, so each tied cell can be picked.
		return (HexCell)bestCells[UnityEngine.Random.Range(0,bestCells.Count)];
	}
}
