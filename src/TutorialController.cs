/*
 * Runs the tutorial as a fixed phase sequence, Start, Tilt, Jump, Slide, Turn, by reacting to road
 * events and queueing road pieces; each handler does nothing outside tutorial mode. Advancing onto
 * a trigger cell arms a pending step, and the next advance calls continueProgress, which queues
 * another straight run plus an obstacle or, after enough steps, starts the next phase, ending the
 * sequence after Turn. Advances also look one cell ahead to raise instruction events, and
 * resurrection restarts the current phase.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {
	public enum Phase {
		Start,
		Tilt,
		Jump,
		Slide,
		Turn
	};
	
	public static System.Action<TutorialController.Phase> OnStartPhase;
	public static System.Action<TutorialController.Phase, bool> OnShowInstruction;
	public static TutorialController Instance {
		get; 
		private set;
    }
	
	private Phase currentPhase;
	public Phase CurrentPhase {
		get {
			return currentPhase;
		}
	}
	public int phaseProgress {
		get;
		private set;
    }
	/// <summary>
	/// 0 means no step is waiting; 1 means continueProgress runs on the next live cell advance.
	/// </summary>
	private int pendingPhaseChange;
	public int tutorialCoinCellNum = 5;
	public int tiltAdvNum = 10;
	public int startAdvNum = 3;
	/// <summary>
	/// startProgressTileCount is the straight run queued when a phase begins; progressTileCount is
	/// the straight run before each later obstacle.
	/// </summary>
	public int startProgressTileCount = 5;
	public int progressTileCount = 2;
	
	bool pendingShowStartProgress;	
	
    void Awake() {
		Instance = this;
		
        GameController.OnPrepareRun += ev_prepareRun;
		RoadController.OnCellCreated += ev_cellCreated;
		PlayerController.OnResurrected += ev_resurrected;
		RoadController.OnCellAdvanced += ev_cellAdvanced;
    }
	
	void OnDestroy() {
		Instance = null;
	  	
        GameController.OnPrepareRun -= ev_prepareRun;
		PlayerController.OnResurrected -= ev_resurrected;
		RoadController.OnCellAdvanced -= ev_cellAdvanced;
		
		RoadController.OnCellCreated -= ev_cellCreated;
		PlayerController.OnResurrected -= ev_resurrected;
		RoadController.OnCellAdvanced -= ev_cellAdvanced;					
    }
	
	/// <summary>
	/// Only resets counters and queues no tiles, so the Start phase lasts until the cell numbered
	/// startAdvNum is advanced onto.
	/// </summary>
	void ev_prepareRun() {
		if (GameController.GetInstance().mode == GameMode.Tutorial) {
			currentPhase = Phase.Start;
			phaseProgress = 0;
			pendingPhaseChange = 0;
			pendingShowStartProgress = false;
		}
	}
	
	void ev_resurrected() {
        if (GameController.GetInstance().mode != GameMode.Tutorial)
            return;
		
		// Drops any waiting step and requeues the current phase from its beginning, deferring its
		// OnStartPhase event to the next live cell advance.
		pendingPhaseChange = 0;
		pendingShowStartProgress = true;
		
		startProgress(currentPhase, false);	
	}
	
	int coinTiltPlaceLeft = 3;	
	void ev_cellCreated(RoadCell cell, int num, CellQueue queue, CellQueueType queueType) {
		if (GameController.GetInstance().mode != GameMode.Tutorial)
			return;
		
		// Only the first three cells created after the Tilt phase begins get coins; startProgress
		// rearms the count.
		if (currentPhase == Phase.Tilt && coinTiltPlaceLeft > 0) {
			coinTiltPlaceLeft--;
	        // Coins go to the left or the right row at random, so the player must tilt to one side
	        // to collect them.
	        CoinsController.GetInstance().attachCoinsToCell(cell, CoinsController.GetInstance().getCoinTileEntry(RoadCell.CellType.I_Tile, Random.value < 0.5f ? TileRow.Left : TileRow.Right), "tutorial_coins");	
		}	
	}
	
	void ev_cellAdvanced(RoadCell cell) {
		if (GameController.GetInstance().mode != GameMode.Tutorial)
			return;
		
		// Advances made while dead are ignored entirely, so no step, start event or instruction
		// fires until the player is alive again.
		if (GameController.GetInstance().getCurrentPlayer().currentAction == PlayerController.playerAction.dead)
			return;		
		
		if (pendingShowStartProgress) {
			if (OnStartPhase != null)
				OnStartPhase(currentPhase);
			pendingShowStartProgress = false;
		}

		// Start new progress before the coins show!
		if (pendingPhaseChange == 1) {
			continueProgress();
			pendingPhaseChange = 0;
		}
		else if (pendingPhaseChange > 0) {
			pendingPhaseChange++;
		}

		// Arming the step after the check above means it fires one advance later; e.g. advancing
		// onto cell startAdvNum arms it, and the next advance moves Start to Tilt.
		if (cell.num == tiltAdvNum || cell.num == startAdvNum || RoadCell.IsObstacle(cell.type)) {
			pendingPhaseChange = 1;
 		}

		// Show instructions BEFORE space about to come is visible
		RoadCell nextCell = cell.getNext(RoadCell.getResultDir(cell.direction, true));
		for(int dummy = 0; dummy < 1; dummy++) {
			if (nextCell != null)
				nextCell = cell.getNext(RoadCell.getResultDir(cell.direction, true));
		}
		
		// A jump-duck obstacle shows the jump instruction in the Jump phase and the slide
		// instruction otherwise; an L tile passes true only when it turns left.
		if (nextCell != null) {
			if (nextCell.type == RoadCell.CellType.I_Tile_Jump || nextCell.type == RoadCell.CellType.I_Tile_Switch) {
				if (OnShowInstruction != null)
					OnShowInstruction(Phase.Jump, false);
			}
			else if (nextCell.type == RoadCell.CellType.I_Tile_Duck) {
				if (OnShowInstruction != null)
					OnShowInstruction(Phase.Slide, false);
			}
			else if (nextCell.type == RoadCell.CellType.I_Tile_JumpDuck) {
				if (currentPhase == Phase.Jump) {
					if (OnShowInstruction != null)
						OnShowInstruction(Phase.Jump, false);
				}
				else {
					if (OnShowInstruction != null)
						OnShowInstruction(Phase.Slide, false);
				}
			}
			else if (nextCell.type == RoadCell.CellType.L_Tile) {
				if (RoadCell.IsTurningLeft(nextCell.direction, RoadCell.cellDirection.invalid)) {
					if (OnShowInstruction != null)
						OnShowInstruction(Phase.Turn, true);
				}
				else {
					if (OnShowInstruction != null)
						OnShowInstruction(Phase.Turn, false);
				}
			}
		}
    }
	
	// Start phase and queue tiles for that phase
	void startProgress(Phase phase, bool showStartProgress = true) {
		// Queues startProgressTileCount straight tiles, then one phase piece: a jump tile, duck
		// tile, L tile, or for Tilt one more straight tile.
		currentPhase = phase;
		phaseProgress = 0;
		
		RoadController.GetInstance().addToCurrentCreationQueue(new RoadCreationQueueItem(RoadCell.CellType.I_Tile, startProgressTileCount, false));

		if (phase == Phase.Jump) {
			RoadController.GetInstance().addToCurrentCreationQueue(new RoadCreationQueueItem(RoadCell.CellType.I_Tile_Jump, 1, false));	
		}
		
		if (phase == Phase.Slide) {
			RoadController.GetInstance().addToCurrentCreationQueue(new RoadCreationQueueItem(RoadCell.CellType.I_Tile_Duck, 1, false));	
		}
		
		if (phase == Phase.Turn) {
			RoadController.GetInstance().addToCurrentCreationQueue(new RoadCreationQueueItem(RoadCell.CellType.L_Tile, 1, false));	
		}
		
		if (phase == Phase.Tilt) {
			coinTiltPlaceLeft = 3;
			RoadController.GetInstance().addToCurrentCreationQueue(new RoadCreationQueueItem(RoadCell.CellType.I_Tile, 1, false));	
		}
		
		if (showStartProgress && OnStartPhase != null)
			OnStartPhase(currentPhase);
	}
	
	// Send multiple tiles for that phase
	void continueProgress() {
		phaseProgress++;
		
		// Start and Tilt end on their first step because phaseProgress is at least 1 after the
		// increment; Jump, Slide and Turn end on their third.
		if (phaseProgress > 0 && currentPhase == Phase.Start) {
			startProgress(Phase.Tilt);
			return;
		}

		if (phaseProgress > 0 && currentPhase == Phase.Tilt) {
			startProgress(Phase.Jump);
			return;
		}
		
		if (phaseProgress > 2 && currentPhase == Phase.Jump) {
			startProgress(Phase.Slide);
			return;
		}		
		
		if (phaseProgress > 2 && currentPhase == Phase.Slide) {
			startProgress(Phase.Turn);
			return;
		}
		
		if (phaseProgress > 2 && currentPhase == Phase.Turn) {
			RoadController.GetInstance().endSequence();
			return;
		}
		
		// Otherwise queue a straight run and one obstacle chosen by phase and step; e.g. Jump step
		// 1 queues a jump tile, step 2 a jump-duck tile, and step 3 moves to Slide.
		RoadController.GetInstance().addToCurrentCreationQueue(new RoadCreationQueueItem(RoadCell.CellType.I_Tile, progressTileCount, false));	
		
		RoadCell.CellType definedType = RoadCell.CellType.ERROR;
		if (currentPhase == Phase.Jump) {
			if (phaseProgress == 1)
				definedType = RoadCell.CellType.I_Tile_Jump;
			else if (phaseProgress == 2)
				definedType = RoadCell.CellType.I_Tile_JumpDuck;
		}
		
		if (currentPhase == Phase.Slide) {
			if (phaseProgress == 1)
				definedType = RoadCell.CellType.I_Tile_JumpDuck;
			else if (phaseProgress == 2)
				definedType = RoadCell.CellType.I_Tile_Duck;
		}
		
		if (currentPhase == Phase.Turn) {
			if (phaseProgress <= 2)
				definedType = RoadCell.CellType.L_Tile;
		}
		
		RoadController.GetInstance().addToCurrentCreationQueue(new RoadCreationQueueItem(definedType, 1, false));
	}
}
