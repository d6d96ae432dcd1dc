/*
 * Turns the moving board toward a target rotation after a shot. While it turns, it removes bubbles
 * that leave the bounds or run into others. RotateMove stores the bounds and grid and sets the
 * target, Update eases toward it each frame and checks every grid cell, and Reset snaps back to
 * identity. Start must run first to find the BubbleManager on "Controller" and the "poolBall"
 * pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SA.Common.Animation;

public class RoundedMoveLevel : MonoBehaviour
{
	Vector3 ballPos;
	float angle;//球的偏移角

	Quaternion newRot;

	LBRect _boundRect;
	BubbleGrid _grid ;
	MoveBubbleGrid boxGrid;
	BubbleManager bubble_manager;
	GameObject controller;
	CreateMesh createMesh;
	MoveRotateControl moveControl;

	private PathologicalGames.SpawnPool ballPool;

	void Start ()
	{
		controller = GameObject.Find("Controller");
		bubble_manager=controller.GetComponent<BubbleManager>();
		newRot = Quaternion.identity;
		createMesh=gameObject.GetComponent<CreateMesh>();
		moveControl=gameObject.GetComponent<MoveRotateControl>();

		ballPool = PathologicalGames.PoolManager.Pools["poolBall"];
	}


	public void RotateMove(Vector3 _dir,Vector3 _ballPos,LBRect temp_boundRect,MoveBubbleGrid temp_grid)
	{

		_boundRect = temp_boundRect;
		boxGrid=temp_grid;

		//获取射出去的方向偏移角度
		angle = Vector2.Angle(_dir - _ballPos, _ballPos - transform.position) / 2;
		// The turn is half the angle between the shot direction and the line from this object to
		// the ball, 0 to 90 degrees. For example, 60 gives 30, which becomes -30 when the ball is
		// right of this object.
		if (transform.position.x < _ballPos.x)
		{
			angle *= -1;
		}

		// The turn is added to the current rotation about Vector3.back, so successive shots
		// accumulate.
		newRot = transform.rotation * Quaternion.AngleAxis(angle, Vector3.back);
	}
	void Update ()
	{
		if (bubble_manager.costCoin
			&& CommonDataBubble.moveModeAlive
			&& CommonDataBubble.current_game_addType == 1 
			&& transform.rotation != newRot)
		{
			// Lerp by deltaTime*2 covers part of the remaining turn each frame. Unity's quaternion
			// inequality is approximate, so updates stop once the rotation is close to the target.
			transform.rotation = Quaternion.Lerp(transform.rotation, newRot, Time.deltaTime*2);
			//超出边框的泡泡
			if(boxGrid != null)
			{
				for(var i = 0; i < G.moverows; i++)
				{
					for(var j = 0; j < G.movecols; j++)
					{
						var bubble = boxGrid.Get(i, j);
						if(bubble != null && CommonDataBubble.current_game_addType==1 )
						{
							// A bubble is out of bounds once it passes either side wall less
							// G.radius, or drops below -_boundRect.top.
							if(bubble.transform.position.x > _boundRect.right - G.radius
							|| bubble.transform.position.x < _boundRect.left + G.radius
							|| bubble.transform.position.y < - _boundRect.top)
							{
								// The cell is cleared before the object goes, and the unlinked
								// pass then removes bubbles no longer attached.
								boxGrid.Remove(new Index(i, j));

								bubble_manager.createEffect(G.effect_boom2,bubble.transform.position);
								if(bubble.gameObject.tag == "poolBall"){
									ballPool.Despawn(bubble.transform, ballPool.transform);
								}else{
									Destroy(bubble.gameObject);
								}

								List<Index> removeIndex;
								if(CommonDataBubble.current_game_addType==1){
									removeIndex=moveControl.GetUnlinkedRotate();
									moveControl.RemoveBubbles(removeIndex,MoveRotateControl.RemoveType.UnlinkRemoval);
								}else{
									removeIndex=createMesh.GetUnlinkedRotate();
									createMesh.RemoveBubbles(removeIndex,CreateMesh.RemoveType.UnlinkRemoval);
								}
								// Already removed: despawned or destroyed at the end of the frame.
								continue;
							}
						}
						
						// Empty cells are skipped, and Color15 bubbles are never collision-tested.
						if(bubble && bubble.type != Bubble.Type.Color15){
							bool getCol;
							if(CommonDataBubble.current_game_addType==1){
								getCol=moveControl.IsCollidingOthers(bubble.transform.position,0.95f);
							}else{
								getCol=createMesh.IsCollidingOthers(bubble.transform.position,0.95f);
							}

							if(getCol){
			                	bubble_manager.createEffect(G.effect_boom2,bubble.transform.position);
								
								boxGrid.Remove(new Index(i, j));


								if(bubble.gameObject.tag == "poolBall"){
									ballPool.Despawn(bubble.transform, ballPool.transform);
								}else{
									Destroy(bubble.gameObject);
								}

								List<Index> removeIndex;
								if(CommonDataBubble.current_game_addType==1){
									removeIndex=moveControl.GetUnlinkedRotate();
									moveControl.RemoveBubbles(removeIndex,MoveRotateControl.RemoveType.UnlinkRemoval);
								}else{
									removeIndex=createMesh.GetUnlinkedRotate();
									createMesh.RemoveBubbles(removeIndex,CreateMesh.RemoveType.UnlinkRemoval);
								}			
							}					
						}
					}
				}
			}

		}
	}

	public void Reset(){
		newRot = Quaternion.identity;
		transform.rotation = Quaternion.identity;
		angle=0;
	}
}
