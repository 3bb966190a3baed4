/*
 * Static tracker that raises OnRoadTutorialTriggered only when an index exceeds the highest one
 * seen, so tutorials fire in rising order and each at most once.
 */
using System;

public class RoadTutorialController {
	public static event Action<int,RoadCell.cellDirection> OnRoadTutorialTriggered;


	public static int LastTutorialIndex = 3;

	public static int LatestTutorialTriggered = 0;


	// return true if the tutorial is triggered, false if not
	public static bool TriggerTutorialIfNotShownYet(int tutorialIndex,RoadCell.cellDirection direction){
		// Example: with LatestTutorialTriggered at 1, index 2 fires and stores 2, while a later 2
		// or 1 returns false; from the start value, indices of 0 or below never fire.
		if (tutorialIndex > LatestTutorialTriggered) {
			LatestTutorialTriggered	= tutorialIndex;
			if (OnRoadTutorialTriggered != null) {
				OnRoadTutorialTriggered (tutorialIndex, direction);
			}
			return true;
		}
		return false;

	}
	public static void SaveTutorialsDone(){
	}


}
