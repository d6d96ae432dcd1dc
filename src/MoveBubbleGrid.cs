/*
 * Keeps a grid of Bubble references for a moving board, with indexed access, shake animations
 * around a hit cell, and scans that gather colour types or bubbles near the top filled row.
 * ResetBox must run first: it sizes the grid from G.moverows and G.movecols, and in add type 2 it
 * also destroys every object tagged "moveball". MaxRow and Count rescan the whole grid on each
 * read, and the scans use MaxRow to choose their row window.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class MoveBubbleGrid : MonoBehaviour {

	Bubble[,] boxGrid;
	int _rows;
	int _cols;
	
	Vector3 SetPoint;
	Vector3 SetShark;
	
	/// <summary>
	/// There is no bounds check: indices outside the grid throw, as does any call made before
	/// ResetBox allocates the array.
	/// </summary>
	public Bubble Get(Index index){
		return boxGrid[index.row,index.col];
	}
	
	public Bubble Get(int row, int col){
		return boxGrid[row,col];
	}
	
	public void Set(Index index, Bubble bubble){
		boxGrid[index.row, index.col] = bubble;
	}
	
	public void Set(int row, int col, Bubble bubble){
		boxGrid[row, col] = bubble;
	}
	
	public void Remove(Index index){
		boxGrid[index.row, index.col] = null;
	}

	public void BullShake(Index index,LBRect rect){
		float moveX=8;
		// Rows from index.row down to RowMin + 1 are shaken, because the loop stops before RowMin.
		// A hit at row 6 shakes rows 6, 5, 4 and 3, and a hit at row 0 shakes none.
		int RowMin = index.row - 4 < 0 ? 0 : index.row - 4;
		for(int j = index.row; j > RowMin; j--){
			float moveY=8;
			float tm=0.4f;
			
			// The sideways push shrinks by one per row (7, 6, 5, ...). Within a row, each shaken
			// bubble gets 1 less lift and 0.05 s less time than the previous one: 7 and 0.35 s,
			// then 6 and 0.30 s.
			moveX-=1;
			
			for(int i = 0; i < _cols; i++){
				var bubble = boxGrid[j, i];
				
				if(bubble != null && Mathf.Abs(index.col-i)<3 && bubble.type != Bubble.Type.Color54 && bubble.type != Bubble.Type.Color59 && bubble.type != Bubble.Type.Color60){
					
					moveY-=1;
					tm-=0.05f;
					
					// A bubble already scaled to exactly 1.08 dips to 1 and returns to 1.08 over
					// 0.4 s.
					if(bubble.transform.localScale.x == 1.08f){
						bubble.transform.DOScale(Vector3.one,0.2f)
							.SetEase(Ease.InOutSine);
						
						SetPoint.Set( 1.08f, 1.08f, 1);
						bubble.transform.DOScale(SetPoint,0.2f)
							.SetEase(Ease.InOutSine)
								.SetDelay(0.2f);
					}
					
					// Bubbles in the hit column or up to two columns left of it are pushed left,
					// and those to its right are pushed right. Both groups are lifted, then return
					// to the captured position after tm with an overshooting ease.
					if(index.col-i<3&&index.col-i>=0){
						SetShark.Set(bubble.transform.localPosition.x-moveX,bubble.transform.localPosition.y+moveY,0);
						bubble.transform.DOLocalMove(SetShark,tm,false).SetEase(Ease.OutQuad);
					}
					
					if(index.col-i>-3&&index.col-i<0){
						SetShark.Set(bubble.transform.localPosition.x+moveX,bubble.transform.localPosition.y+moveY,0);
						bubble.transform.DOLocalMove(SetShark,tm,false).SetEase(Ease.OutQuad);
					}
					
					SetShark.Set(bubble.transform.localPosition.x,bubble.transform.localPosition.y,0);
					bubble.transform.DOLocalMove(SetShark,tm,false).SetEase(Ease.OutBack).SetDelay(tm);
				}
			}
		}
	}

	public void BullShakeRotate(Index index,LBRect rect){
		float moveX=8;
		int RowMin = index.row - 4 < 0 ? 0 : index.row - 4;
		for(int j = index.row; j > RowMin; j--){
			float moveY=15;
			float tm=0.4f;
			
			moveX-=1;
			
			for(int i = 0; i < _cols; i++){
				var bubble = boxGrid[j, i];
				
				if(bubble != null && Mathf.Abs(index.col-i)<3){
					moveY-=2;
					tm-=0.05f;
					
					// Unlike BullShake, the pulse ends at 1.08 whatever the starting scale. The
					// excluded types, now including Color53, skip only the pulse and not the
					// movement. Lift starts at 15 and drops by 2 per bubble.
					if(bubble.type != Bubble.Type.Color53&&bubble.type != Bubble.Type.Color54 && bubble.type != Bubble.Type.Color59&&bubble.type != Bubble.Type.Color60) {
						bubble.transform.DOScale(Vector3.one, 0.2f)
							.SetEase(Ease.InOutSine);
						
						SetPoint.Set( 1.08f, 1.08f, 1);
						bubble.transform.DOScale(SetPoint, 0.2f)
							.SetEase(Ease.InOutSine)
								.SetDelay(0.2f);
					}
					
					if(index.col-i<3 && index.col-i>=0){
						
						SetShark.Set(bubble.transform.localPosition.x-moveX,bubble.transform.localPosition.y+moveY,0);
						bubble.transform.DOLocalMove(SetShark,tm,false).SetEase(Ease.OutQuad);
					}
					
					if(index.col-i>-3 && index.col-i<0){	
						SetShark.Set(bubble.transform.localPosition.x+moveX,bubble.transform.localPosition.y+moveY,0);
						bubble.transform.DOLocalMove(SetShark,tm,false).SetEase(Ease.OutQuad);
					}
					
					SetShark.Set(bubble.transform.localPosition.x,bubble.transform.localPosition.y,0);
					bubble.transform.DOLocalMove(SetShark,tm,false).SetEase(Ease.OutBack).SetDelay(tm);
				}
			}
		}
	}

	public List<Bubble.Type> GetAllUniqueTypes(){

		var types = new List<Bubble.Type>();

        int MaxRow, MaxRowMin;
		// Add type 1 scans every row; otherwise only the top filled row and up to three below are
		// scanned. An empty grid gives MaxRow -1, so no row is visited and the list is empty. Only
		// types up to Color8 in enum order are kept, each once, in the order first met from the
		// top.
		if(CommonDataBubble.current_game_addType == 1){
			MaxRow = G.moverows-1;
			MaxRowMin = 0;
		}else{
			MaxRow = this.MaxRow;
            MaxRowMin = MaxRow - 3 >= 0 ? MaxRow - 3 : 0;
		}
		for(int i = MaxRow; i >= MaxRowMin; i--)
		{
			for(int j = 0; j < G.movecols; j++)
			{
				Bubble bubble = boxGrid[i, j];
				if(bubble != null){
					Bubble.Type type = bubble.type;
					if(!types.Contains(type)&&bubble.type<=Bubble.Type.Color8){
						types.Add(type);
					}
				}
			}
		}

		return types;
	}

    public List<Bubble> GetAllBubbleCanMoveTo()
    {
        var bubbles = new List<Bubble>();

        int MaxRow, MaxRowMin;
        
		// Game type 4 scans every row; otherwise the top filled row and up to seven below are
		// scanned. Every bubble of a type up to Color8 is returned.
		if(CommonDataBubble.current_game_type == 4){
			MaxRow = G.moverows-1;
			MaxRowMin = 0;
		}else{
			MaxRow = this.MaxRow;
			MaxRowMin = MaxRow - 7 >= 0 ? MaxRow - 7 : 0;
		}

        for (int i = MaxRow; i >= MaxRowMin; i--)
        {
            for (int j = 0; j < G.movecols; j++)
            {
                Bubble bubble = boxGrid[i, j];               

                if (bubble != null && bubble.type <= Bubble.Type.Color8)
                {
                    bubbles.Add(bubble);
                }
            }
        }

        return bubbles;
    }

	public List<Bubble.Type> GetAllWindowShowUniqueTypes(){
		
		var types = new List<Bubble.Type>();
		
		int MaxRow=this.MaxRow;
		// An empty grid gives MaxRow -1 and no rows are scanned. Rows are visited from the bottom
		// of the window upward, so types come in the order first met from below.
		int MaxRowMin=MaxRow-3<=0?0:MaxRow-3;
		
		// Scans the top filled row and up to three below.
		for(int i = MaxRowMin; i <= MaxRow; i++){
			for(int j = 0; j < G.movecols; j++)
			{
				var bubble = boxGrid[i, j];
				if(bubble != null){
					Bubble.Type type = bubble.type;
					if(!types.Contains(type)&&bubble.type<=Bubble.Type.Color8){
						types.Add(type);
					}
				}
			}
		}
		
		return types;
	}

	public void ResetBox(){
		_rows = G.moverows;
		_cols = G.movecols;
		boxGrid = new Bubble[_rows, _cols];

		if(CommonDataBubble.current_game_addType==2){
			GameObject[] game=GameObject.FindGameObjectsWithTag("moveball");
			
			for(int i=0;i<game.Length;i++){
				if(game[i]){
					UnityEngine.Object.Destroy(game[i]);			
				}
			}
		}


	}

	public int Count{
		get{
			var count = 0;
			for(int i = 0; i < _rows; i++)
			{
				for(int j = 0; j < _cols; j++)
				{
					if(boxGrid[i, j] != null){
						count++;
					}
				}
			}
			return count;
		}
	}

	public int MaxRow{
		get{
			// Starts at -1, which is the result when no cell is filled.
			var max = -1;
			for(int i = 0; i < _rows; i++)
			{
				for(int j = 0; j < _cols; j++)
				{
					if(boxGrid[i, j] != null){
						if(i>max){
							max = i;
						}
					}
				}
			}
			return max;
		}
	}
}
