/*
 * Classifies a player's position and action against one road cell's obstacles and draws those
 * obstacles in the editor. The component holds optional jump, duck and two lean zones, each
 * bounded by progress values along the cell, with lateral bounds for the lean zones.
 * getCollisionResult runs the jump, duck, lean1 and lean2 checks in that order, and each match
 * overwrites the result, so the last matching check wins. Lean stumbles are latched in
 * _hasStumbled1, so they fire once until something clears it through hasStumbled1. OnDrawGizmos
 * converts the same progress values to positions and draws marker rays, icons and lean rectangles.
 */
using UnityEngine;

public class CellCollider : MonoBehaviour {
	//---------------------------------------------
	// block state
	public bool jumpActive;
	/// <summary>
	/// The checks expect jumpStart &lt;= jumpSplat &lt;= jumpStumble &lt;= jumpEnd. At a shared
	/// boundary the later band wins: at progress exactly jumpSplat, both the first and second bands
	/// match, and the result is noJumpGapAlmost.
	/// </summary>
	public float jumpStart;
	public float jumpSplat;
	public float jumpStumble;
	public float jumpEnd;
	
	//---------------------------------------------
	public bool duckActive;
	public float duckStart;
	public float duckEnd;
	
	//---------------------------------------------
	public bool lean1Active;
	public float lean1Start;
	public float lean1End;
	/// <summary>
	/// These are lateral bounds compared against player.tilt. lean1EdgeWidth is the strip inside
	/// each bound where brushing the obstacle only stumbles.
	/// </summary>
	public float lean1Left;
	public float lean1Right;
	public float lean1EdgeWidth;

	public bool lean2Active;
	public float lean2Start;
	public float lean2End;
	public float lean2Left;
	public float lean2Right;
	public float lean2EdgeWidth;
	
	public bool canJumpOverDuck;
	public string splatSound = "";
	//--------------------------------------------
	private bool _hasStumbled1 = false;
	private bool _hasStumbled2 = false;
	public bool hasStumbled1 {
		get {
			return _hasStumbled1;
		}
		set {
			_hasStumbled1 = value;
		}
	}
	public bool hasStumbled2 {
		get {
			return _hasStumbled2;
		}
		set {
			_hasStumbled2 = value;
		}
	}
	
	//--------------------------------------------
	// getCollisionResult
	static float _playerRadiusX = 0.05f;
	/// <summary>
	/// Returns none unless a zone matches. The player's currentCell, cellProgress,
	/// cellProgressLastFrame, cellProgressAdvancedThisFrame, currentAction and tilt must be current
	/// for this frame. Calling it can set _hasStumbled1 as a side effect.
	/// </summary>
	public PlayerController.playerCollisionResult getCollisionResult(PlayerController player) {
		PlayerController.playerCollisionResult result = PlayerController.playerCollisionResult.none;
		
		// JUMP OBSTACLE CHECK
		if(jumpActive) {
			if(player.currentCell.type == RoadCell.CellType.I_Tile_Broken ||
			   player.currentCell.type == RoadCell.CellType.I_Tile_Switch) {
				
				// This applies only on broken or switch tiles and never while jumping. Example
				// with start 0.2, splat 0.4, stumble 0.6, end 0.8: progress 0.3 gives noJumpGap,
				// 0.5 gives noJumpGapAlmost and 0.7 gives NoJumpGapOnlyJust.
				if(player.cellProgress >= jumpStart && player.cellProgress <= jumpSplat) {
					if(player.currentAction != PlayerController.playerAction.jumping) {
						result = PlayerController.playerCollisionResult.noJumpGap;
					}
				}
				if(player.cellProgress >= jumpSplat && player.cellProgress <= jumpStumble) {
					if(player.currentAction != PlayerController.playerAction.jumping) {
						result = PlayerController.playerCollisionResult.noJumpGapAlmost;
					}
				}
				if(player.cellProgress >= jumpStumble && player.cellProgress <= jumpEnd) {
					if(player.currentAction != PlayerController.playerAction.jumping) {
						result = PlayerController.playerCollisionResult.NoJumpGapOnlyJust;
					}
				}
				// This catches a frame that steps past the band. Example: jumpEnd 0.8, last frame
				// 0.7, now 0.9. No band matched, but a non-jumping player still gets noJumpGap.
				// The cellProgressAdvancedThisFrame flag also lets the check through when
				// last-frame progress is already beyond jumpEnd.
				if(player.cellProgressLastFrame <= jumpEnd || player.cellProgressAdvancedThisFrame) {
					if (player.cellProgress > jumpEnd) {
						if(player.currentAction != PlayerController.playerAction.jumping) {
							result = PlayerController.playerCollisionResult.noJumpGap;
						}
					}
				}
			}
			
			
			// On jump tiles the whole start-to-end span is one band, with the same step-past test,
			// and it gives noJumpObstacle.
			if(player.currentCell.type == RoadCell.CellType.I_Tile_Jump){
				if(player.cellProgress >= jumpStart && player.cellProgress <= jumpEnd ||
				(player.cellProgressLastFrame <= jumpEnd || player.cellProgressAdvancedThisFrame) && player.cellProgress > jumpEnd){
					if(player.currentAction != PlayerController.playerAction.jumping){
						result = PlayerController.playerCollisionResult.noJumpObstacle;
					}
				}
			}
		}
		
		
		// DUCK OBSTACLE CHECK
		if(duckActive) {
			if(player.cellProgress >= duckStart && player.cellProgress <= duckEnd ||
			   (player.cellProgressLastFrame <= duckEnd || player.cellProgressAdvancedThisFrame) &&
			   player.cellProgress > duckEnd) {
				// With canJumpOverDuck set, either jumping or sliding clears the duck zone.
				// Otherwise only sliding does.
				if(canJumpOverDuck) {
					if(player.currentAction != PlayerController.playerAction.jumping && player.currentAction != PlayerController.playerAction.sliding) {
						result = PlayerController.playerCollisionResult.noDuck;
					}
				} else {
					if(player.currentAction != PlayerController.playerAction.sliding) {
						result = PlayerController.playerCollisionResult.noDuck;
					}
				}
			}
		}
		
		
		// LEAN CHECK
		float currLeanLeft;
		float currLeanRight;
		float currLeanStart;
		float currLeanEnd;

		if(lean1Active) {
			
			// new changes
			currLeanLeft = lean1Left;
			currLeanRight = lean1Right;
			currLeanStart = lean1Start;
			currLeanEnd = lean1End;
			
			// Right-hand half and side tiles mirror the zone. Left and right are negated and
			// swapped, and progress is reflected by 1-x. Example: left -0.5, right 0.1, start 0.2,
			// end 0.6 become left -0.1, right 0.5, start 0.8, end 0.4. The edge width is not
			// mirrored.
			if(player.currentCell.type == RoadCell.CellType.I_Tile_Half_R || player.currentCell.type == RoadCell.CellType.I_Tile_Half_Front_R || player.currentCell.type == RoadCell.CellType.I_Tile_Half_Rear_R || player.currentCell.type == RoadCell.CellType.I_Tile_Half_Wide_R || player.currentCell.type == RoadCell.CellType.I_Tile_Half_Mid_R  || player.currentCell.type == RoadCell.CellType.I_Tile_Side_R) {
				currLeanLeft = lean1Right*-1;
				currLeanRight = lean1Left*-1;
				currLeanStart = 1-lean1Start;
				currLeanEnd = 1-lean1End;
				// With start below end, the reflected start always exceeds the reflected end. This
				// swap restores ascending order, so 0.8 and 0.4 become 0.4 and 0.8.
				if(currLeanStart>currLeanEnd) {
					currLeanStart = 1-lean1End;
					currLeanEnd = 1-lean1Start;
				}
			}
			// end new changes

			if(!(player.currentAction == PlayerController.playerAction.jumping && player.currentCell.type != RoadCell.CellType.I_Tile_Half_Rear_R && player.currentCell.type != RoadCell.CellType.I_Tile_Half_Rear_L)) {
				// Lean1 is tested unless the player is jumping on a tile that is not one of the
				// two Half_Rear types. On Half_Rear tiles a jump gives no exemption.
				if(player.cellProgress >= currLeanStart && player.cellProgress <= currLeanEnd) {
					//if inside obstacle
					if(player.tilt-_playerRadiusX >= currLeanLeft && player.tilt+_playerRadiusX <= currLeanRight) {
						//if close to edge
						if(player.tilt+_playerRadiusX <= currLeanLeft+lean1EdgeWidth || player.tilt-_playerRadiusX >= currLeanRight-lean1EdgeWidth) {
							// Because the radius is subtracted for "inside" and added for "near
							// edge", the edge strip only exists if the edge width is at least 0.1.
							// Example: left -0.5, edge 0.15, tilt -0.42 gives -0.47 >= -0.5 and
							// -0.37 <= -0.35, so the player stumbles. Half_Rear tiles never
							// stumble here.
							if(!_hasStumbled1 && player.currentCell.type != RoadCell.CellType.I_Tile_Half_Rear_R && player.currentCell.type != RoadCell.CellType.I_Tile_Half_Rear_L) {
								_hasStumbled1 = true;
								result = PlayerController.playerCollisionResult.noLeanStumble;
							}
						} else {
							// Deeper inside the zone, Half_Rear tiles report noJumpObstacle and
							// all other tiles report noJumpGap.
							if(player.currentCell.type == RoadCell.CellType.I_Tile_Half_Rear_R || player.currentCell.type == RoadCell.CellType.I_Tile_Half_Rear_L) {
								result = PlayerController.playerCollisionResult.noJumpObstacle;
							} else {
								result = PlayerController.playerCollisionResult.noJumpGap;
							}
						}
					}
				}
			}
		}
		
		if(lean2Active) {
			
			// new changes
			currLeanLeft = lean2Left;
			currLeanRight = lean2Right;
			currLeanStart = lean2Start;
			currLeanEnd = lean2End;
			
			if(player.currentCell.type == RoadCell.CellType.I_Tile_Half_R || player.currentCell.type == RoadCell.CellType.I_Tile_Half_Front_R || player.currentCell.type == RoadCell.CellType.I_Tile_Half_Rear_R || player.currentCell.type == RoadCell.CellType.I_Tile_Half_Wide_R || player.currentCell.type == RoadCell.CellType.I_Tile_Half_Mid_R || player.currentCell.type == RoadCell.CellType.I_Tile_Side_R) {
				currLeanLeft = lean2Right*-1;
				currLeanRight = lean2Left*-1;
				currLeanStart = 1-lean2Start;
				currLeanEnd = 1-lean2End;
				if(currLeanStart>currLeanEnd) {
					currLeanStart = 1-lean2End;
					currLeanEnd = 1-lean2Start;
				}
			}
			// end new changes

			if(player.currentAction != PlayerController.playerAction.jumping) {
				// Unlike lean1, lean2 is skipped whenever the player is jumping, whatever the tile
				// type.
				if(player.cellProgress >= currLeanStart && player.cellProgress <= currLeanEnd) {
					//if inside obstacle
					if(player.tilt-_playerRadiusX >= currLeanLeft && player.tilt+_playerRadiusX <= currLeanRight) {
						//if close to edge
						if(player.tilt+_playerRadiusX <= currLeanLeft+lean2EdgeWidth || player.tilt-_playerRadiusX >= currLeanRight-lean2EdgeWidth) {
							// This uses the same _hasStumbled1 latch as lean1, so a stumble from
							// either zone suppresses further stumbles from both until it is
							// cleared.
							if(!_hasStumbled1) {
								_hasStumbled1 = true;
								result = PlayerController.playerCollisionResult.noLeanStumble;
							}
						} else {
							// Only lean2 reports noLean for a player deep inside its zone.
							result = PlayerController.playerCollisionResult.noLean;
						}
					}
				}
			}
		}
		
		// Later checks have already overwritten earlier ones, so a lean result takes priority over
		// a duck or jump result from the same call.
		return result;
	}
	
	
	//---------------------------------------------
	void OnDrawGizmos() {
		// This cell's direction is set to north before any call. It is used only to turn progress
		// values into offsets from this object's position.
		RoadCell dummyRC = new RoadCell();
		dummyRC.direction = RoadCell.cellDirection.north;
		
		//Jump Gizmo Rendering
		if(jumpActive) {
			Vector3 startPosJump = transform.position + dummyRC.getCellProgressPosition(jumpStart, RoadCell.cellDirection.invalid, 1f, true);
			// Every marker is lifted by the same 0.8 units, so all markers for this cell share one
			// height.
			startPosJump.y+=0.8f;
			// The ray starts one unit left of the marker and runs two units right, so it is
			// centred on the marker.
			Gizmos.DrawRay(startPosJump+Vector3.left, Vector3.right*2);
			Gizmos.DrawIcon(startPosJump, "ico_js.png");

			Vector3 splatPosJump = transform.position + dummyRC.getCellProgressPosition(jumpSplat, RoadCell.cellDirection.invalid, 1f, true);
			splatPosJump.y+=0.8f;
			Gizmos.DrawRay(splatPosJump+Vector3.left, Vector3.right*2);
			Gizmos.DrawIcon(splatPosJump, "ico_jh.png");

			Vector3 stumblePosJump = transform.position + dummyRC.getCellProgressPosition(jumpStumble, RoadCell.cellDirection.invalid, 1f, true);
			stumblePosJump.y+=0.8f;
			Gizmos.DrawRay(stumblePosJump+Vector3.left, Vector3.right*2);
			Gizmos.DrawIcon(stumblePosJump, "ico_jt.png");
			
			Vector3 endPosJump = transform.position + dummyRC.getCellProgressPosition(jumpEnd, RoadCell.cellDirection.invalid, 1f, true);
			endPosJump.y+=0.8f;
			Gizmos.DrawRay(endPosJump+Vector3.left, Vector3.right*2);
			Gizmos.DrawIcon(endPosJump, "ico_je.png");
		}
		
		// duck
		if(duckActive) {
			Vector3 startPosDuck = transform.position + dummyRC.getCellProgressPosition(duckStart, RoadCell.cellDirection.invalid, 1f, true);
			startPosDuck.y+=0.8f;
			Gizmos.DrawRay(startPosDuck+Vector3.left, Vector3.right*2);
			Gizmos.DrawIcon(startPosDuck, "ico_ds.png");
			
			Vector3 endPosDuck = transform.position + dummyRC.getCellProgressPosition(duckEnd, RoadCell.cellDirection.invalid, 1f, true);
			endPosDuck.y+=0.8f;
			Gizmos.DrawRay(endPosDuck+Vector3.left, Vector3.right*2);
			Gizmos.DrawIcon(endPosDuck, "ico_de.png");
		}
		
		if(lean1Active) {
			Vector3 startPosLean1 = transform.position + dummyRC.getCellProgressPosition(lean1Start, RoadCell.cellDirection.invalid, 1f, true);
			Vector3 endPosLean1 = transform.position + dummyRC.getCellProgressPosition(lean1End, RoadCell.cellDirection.invalid, 1f, true);
			startPosLean1.y+=0.8f;
			endPosLean1.y+=0.8f;
			
			Vector3 frontLeftPosLean1 = startPosLean1;
			// The rectangle uses the raw lean1Left and lean1Right on world x. It does not show the
			// mirroring that getCollisionResult applies on right-hand tiles.
			frontLeftPosLean1.x+=lean1Left;
			Vector3 frontRightPosLean1 = startPosLean1;
			frontRightPosLean1.x+=lean1Right;
			Vector3 backLeftPosLean1 = endPosLean1;
			backLeftPosLean1.x+=lean1Left;
			Vector3 backRightPosLean1 = endPosLean1;
			backRightPosLean1.x+=lean1Right;
			
			//Horizontal Plane Gizmo Rendering
			Gizmos.DrawLine(frontLeftPosLean1, frontRightPosLean1);
			Gizmos.DrawLine(backLeftPosLean1, backRightPosLean1);
			Gizmos.DrawLine(frontLeftPosLean1, backLeftPosLean1);
			Gizmos.DrawLine(frontRightPosLean1, backRightPosLean1);

			Vector3 innerFrontLeft = frontLeftPosLean1;
			// These inner lines mark the lean1EdgeWidth strip from each bound. They leave out the
			// player radius that the collision test adds.
			innerFrontLeft.x+=lean1EdgeWidth;
			Vector3 innerBackLeft = backLeftPosLean1;
			innerBackLeft.x+=lean1EdgeWidth;
			Gizmos.DrawLine(innerFrontLeft, innerBackLeft);
			
			Vector3 innerFrontRight = frontRightPosLean1;
			innerFrontRight.x-=lean1EdgeWidth;
			Vector3 innerBackRight = backRightPosLean1;
			innerBackRight.x-=lean1EdgeWidth;
			Gizmos.DrawLine(innerFrontRight, innerBackRight);
		}
		if(lean2Active) {
			// Lean2 is drawn the same way as lean1, from its own bounds and edge width.
			Vector3 startPosLean2 = transform.position + dummyRC.getCellProgressPosition(lean2Start, RoadCell.cellDirection.invalid, 1f, true);
			Vector3 endPosLean2 = transform.position + dummyRC.getCellProgressPosition(lean2End, RoadCell.cellDirection.invalid, 1f, true);
			startPosLean2.y+=0.8f;
			endPosLean2.y+=0.8f;
			
			Vector3 frontLeftPosLean2 = startPosLean2;
			frontLeftPosLean2.x+=lean2Left;
			Vector3 frontRightPosLean2 = startPosLean2;
			frontRightPosLean2.x+=lean2Right;
			Vector3 backLeftPosLean2 = endPosLean2;
			backLeftPosLean2.x+=lean2Left;
			Vector3 backRightPosLean2 = endPosLean2;
			backRightPosLean2.x+=lean2Right;
			
			//Horizontal Plane Gizmo Rendering
			Gizmos.DrawLine(frontLeftPosLean2, frontRightPosLean2);
			Gizmos.DrawLine(backLeftPosLean2, backRightPosLean2);
			Gizmos.DrawLine(frontLeftPosLean2, backLeftPosLean2);
			Gizmos.DrawLine(frontRightPosLean2, backRightPosLean2);
			
			Vector3 innerFrontLeft = frontLeftPosLean2;
			innerFrontLeft.x+=lean2EdgeWidth;
			Vector3 innerBackLeft = backLeftPosLean2;
			innerBackLeft.x+=lean2EdgeWidth;
			Gizmos.DrawLine(innerFrontLeft, innerBackLeft);
			
			Vector3 innerFrontRight = frontRightPosLean2;
			innerFrontRight.x-=lean2EdgeWidth;
			Vector3 innerBackRight = backRightPosLean2;
			innerBackRight.x-=lean2EdgeWidth;
			Gizmos.DrawLine(innerFrontRight, innerBackRight);
		}
	}
}
