/*
 * Keeps the current stage number and per-stage progress, turns the current stage's mission into a
 * display string and a completion ratio, and stores locks, longest distances, highest scores and
 * clear flags in PlayerPrefs. Stage numbers are 1-based and index mValrelioStageInfoList at number
 * minus one. They are clamped to mMaxStage on the upper side only. Each saved value has its own
 * PlayerPrefs key holding mMaxStage semicolon-separated entries, written by a save method and read
 * back by the matching load method. A load method resets every stage to a default when the key is
 * missing or any entry fails to parse. missionProgress divides a live GameInfoController counter
 * by the current stage's mission target.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public partial class ValrelioStageInfoController : MonoBehaviour {

	/// <summary>
	/// Removes setCurStage from the static OnStageSelected event, so the event no longer reaches
	/// this component once it is destroyed.
	/// </summary>
	void OnDestroy() {
		MenuController.OnStageSelected -= setCurStage;
	}

	public void setCurStage(string curStageStr) {
		// int.Parse throws FormatException on non-numeric text. The value is clamped only from
		// above, so callers must pass 1 or more, because every lookup here indexes at mCurStage -
		// 1. Example: with mMaxStage 10, "12" becomes 10.
		mCurStage = int.Parse(curStageStr);
		mCurStage = mCurStage > mMaxStage ? mMaxStage : mCurStage;
	}

	public int getCurStage() {
		// Re-clamps and writes the clamped value back into mCurStage before returning it, so a
		// stored value above mMaxStage is corrected on read.
		return mCurStage = mCurStage > mMaxStage ? mMaxStage : mCurStage;
	}

	public int getMaxStage() {
		return mMaxStage;
	}

	public bool getNextStageLockState() {
		// Example: mCurStage 3 with mMaxStage 5 reads element 3, which is stage 4. On the last
		// stage the clamp makes nextStage equal mCurStage, so the current stage's own lock is
		// returned.
		int nextStage = mCurStage + 1;
		nextStage = nextStage > mMaxStage ? mMaxStage : nextStage;
		return mValrelioStageInfoList[nextStage - 1].mbLock;
	}

	public void setNextStageLockState(bool bLock) {
		// Uses the same next-stage clamp as getNextStageLockState, so on the last stage this sets
		// the current stage's own lock.
		int nextStage = mCurStage + 1;
		nextStage = nextStage > mMaxStage ? mMaxStage : nextStage;
		mValrelioStageInfoList[nextStage - 1].mbLock = bLock;
		// Writes every stage's lock to PlayerPrefs right away, so the change is stored without a
		// further save call.
		saveLocksState();
	}

	public List<ValrelioStageInfo> getAllValrelioStageInfo() {
		// Returns the list itself, not a copy, so a caller that changes its elements changes this
		// controller's state.
		return mValrelioStageInfoList;
	}

	public ValrelioStageInfo getCurValrelioStageInfo() {
		// Indexes with mCurStage - 1 directly, without the re-clamp that getCurStage applies.
		return mValrelioStageInfoList[mCurStage - 1];
	}

	public string getCurValrelioStageMissionDes() {
		// Stage 1 always gets the fixed tutorial text, whatever mission type it stores.
		if (mCurStage == 1) {
			return "完成教程";
		}
		string missionStr = string.Empty;
		switch (mValrelioStageInfoList[mCurStage - 1].mMissionType) {
		// The target is split by 60 into minutes and a remainder for the 分钟 and 秒 units, and (int)
		// drops any fraction first. Example: 90 gives 1 and 30, so the text is 跑1分钟30秒. A target
		// of 60 gives 跑1分钟 because zero parts are skipped, and 0 leaves only the prefix.
		case MissionType.Time:	
			int minute = (int)mValrelioStageInfoList[mCurStage - 1].mMissionNum / 60;
			int second = (int)mValrelioStageInfoList[mCurStage - 1].mMissionNum % 60;
			missionStr += "跑";
			if (minute > 0) {
				missionStr += minute + "分钟";
			}
			if (second > 0) {
				missionStr += second + "秒";
			}
			break;
		case MissionType.Distance:
			// Count-style targets are appended with the default string conversion of mMissionNum,
			// followed by the unit.
			missionStr = missionStr + "跑" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "米";
			break;
		case MissionType.Score:
			missionStr = missionStr + "获得" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "分";
			break;
		case MissionType.Coin_y:
			missionStr = missionStr + "获得" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "颗黄色金币";
			break;
		case MissionType.Coin_r:
			missionStr = missionStr + "获得" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "颗红色金币";
			break;
		case MissionType.Coin_b:
			missionStr = missionStr + "获得" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "颗蓝色金币";			
			break;
		case MissionType.Boost:
			missionStr = missionStr + "获得" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "个加速器";
			break;
		case MissionType.Invisibility:
			missionStr = missionStr + "获得" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "个隐身";			
			break;
		case MissionType.Magnet:
			missionStr = missionStr + "获得" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "个磁铁";
			break;
		case MissionType.Boost_time:
			// Uses the same minute/second split as the Time case with a different prefix.
			// Invisibility_time and Magnet_time below repeat the pattern.
			int a_minute = (int)mValrelioStageInfoList[mCurStage - 1].mMissionNum / 60;
			int a_second = (int)mValrelioStageInfoList[mCurStage - 1].mMissionNum % 60;
			missionStr += "加速时间累积";
			if (a_minute > 0) {
				missionStr += a_minute + "分钟";
			}
			if (a_second > 0) {
				missionStr += a_second + "秒";
			}
			break;
		case MissionType.Boost_distance:
			missionStr = missionStr + "加速状态跑动距离累积" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "米";	
			break;
		case MissionType.Boost_coin_y:
			missionStr = missionStr + "加速过程获取" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "颗黄色金币";
			break;
		case MissionType.Boost_coin_r:
			missionStr = missionStr + "加速过程获取" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "颗红色金币";			
			break;
		case MissionType.Boost_coin_b:
			missionStr = missionStr + "加速过程获取" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "颗蓝色金币";
			break;
		case MissionType.Invisibility_time:
			int i_minute = (int)mValrelioStageInfoList[mCurStage - 1].mMissionNum / 60;
			int i_second = (int)mValrelioStageInfoList[mCurStage - 1].mMissionNum % 60;
			missionStr += "隐身时间累积";
			if (i_minute > 0) {
				missionStr += i_minute + "分钟";
			}
			if (i_second > 0) {
				missionStr += i_second + "秒";
			}
			break;
		case MissionType.Invisibility_distance:
			missionStr = missionStr + "隐身状态跑动距离累积" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "米";
			break;
		case MissionType.Invisibility_coin_y:
			missionStr = missionStr + "隐身过程获取" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "颗黄色金币";
			break;
		case MissionType.Invisibility_coin_r:
			missionStr = missionStr + "隐身过程获取" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "颗红色金币";
			break;
		case MissionType.Invisibility_coin_b:
			missionStr = missionStr + "隐身过程获取" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "颗蓝色金币";
			break;
		case MissionType.Magnet_time:
			int m_minute = (int)mValrelioStageInfoList[mCurStage - 1].mMissionNum / 60;
			int m_second = (int)mValrelioStageInfoList[mCurStage - 1].mMissionNum % 60;
			missionStr += "磁铁时间累积";
			if (m_minute > 0) {
				missionStr += m_minute + "分钟";
			}
			if (m_second > 0) {
				missionStr += m_second + "秒";
			}
			break;
		case MissionType.Magnet_distance:
			missionStr = missionStr + "磁铁状态跑动距离累积" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "米";
			break;
		case MissionType.Magnet_coin_y:
			missionStr = missionStr + "磁铁过程获取" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "颗黄色金币";
			break;
		case MissionType.Magnet_coin_r:
			missionStr = missionStr + "磁铁过程获取" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "颗红色金币";
			break;
		case MissionType.Magnet_coin_b:
			missionStr = missionStr + "磁铁过程获取" + mValrelioStageInfoList[mCurStage - 1].mMissionNum + "颗蓝色金币";
			break;
		// A type with no case here, such as Tutorial on a stage other than 1, yields an empty
		// string.
		default:
			break;
		}

		return missionStr;
	}

	/// <summary>
	/// Only the first mMaxStage parts are read, so extra parts are ignored. A short list or a part
	/// that bool.Parse rejects throws and falls into the all-locked default.
	/// </summary>
	public void loadLocksState() {
		bool bLoad = false;
		if (PlayerPrefs.HasKey("StageLocksState")) {
			string locksState = PlayerPrefs.GetString("StageLocksState");
			try {
				string[] locksStateArray = locksState.Split(new char[] {';'});
				for (int i = 0; i < mMaxStage; i++) {
					// Elements are overwritten as parsing proceeds. A failure part-way therefore
					// leaves some stages changed until the fallback below resets every one.
					mValrelioStageInfoList[i].mbLock = bool.Parse(locksStateArray[i]);
				}
				bLoad = true;
			} catch (Exception) {
				bLoad = false;
			}
		} else {
			bLoad = false;
		}
		if (!bLoad) {
			for (int i = 0; i < mMaxStage; i++) {
				mValrelioStageInfoList[i].mbLock = true;
			}
		}
		// Stage 1 is unlocked after either path, so it stays playable even when nothing was saved
		// or the saved data was unreadable.
		mValrelioStageInfoList[0].mbLock = false;
	}

	public void saveLocksState() {
		string locksState = string.Empty;
		for (int i = 0; i < mMaxStage; i++) {
			// Concatenating a bool writes True or False, which bool.Parse in loadLocksState
			// accepts. Example with three stages: False;True;True.
			locksState += mValrelioStageInfoList[i].mbLock;
			// Adds a separator only between entries, so the string has exactly mMaxStage parts and
			// no trailing empty one.
			if (i < mMaxStage - 1) {
				locksState += ";";
			}
		}
		PlayerPrefs.SetString("StageLocksState", locksState);
	}

	/// <summary>
	/// Follows the loadLocksState pattern with long.Parse. On a missing key or any bad part, every
	/// stage's distance becomes 0.
	/// </summary>
	public void loadLongestDistances() {
		bool bLoad = false;
		if (PlayerPrefs.HasKey("StageLongestDistances")) {
			string longestDistancesState = PlayerPrefs.GetString("StageLongestDistances");
			try {
				string [] longestDistancesStateArray = longestDistancesState.Split(new char[] {';'});
				for (int i = 0; i < mMaxStage; i++) {
					mValrelioStageInfoList[i].mLongestDistance = long.Parse(longestDistancesStateArray[i]);
				}
				bLoad = true;
			} catch (Exception) {
				bLoad = false;
			}
		} else {
			bLoad = false;
		}
		if (!bLoad) {
			for (int i = 0; i < mMaxStage; i++) {
				mValrelioStageInfoList[i].mLongestDistance = 0;
			}
		}
	}

	public void saveLongestDistances() {
		string longestDistancesState = string.Empty;
		for (int i = 0; i < mMaxStage; i++) {
			// Uses the default long-to-string conversion, which long.Parse in loadLongestDistances
			// reads back.
			longestDistancesState += mValrelioStageInfoList[i].mLongestDistance;
			if (i < mMaxStage - 1) {
				longestDistancesState += ";";
			}
		}
		PlayerPrefs.SetString("StageLongestDistances", longestDistancesState);
	}

	/// <summary>
	/// Mirrors loadLongestDistances for the StageHighestScores key, with every score defaulting to
	/// 0.
	/// </summary>
	public void loadHighestScores() {
		bool bLoad = false;
		if (PlayerPrefs.HasKey("StageHighestScores")) {
			string highestScoresState = PlayerPrefs.GetString("StageHighestScores");
			try {
				string [] highestScoresStateArray = highestScoresState.Split(new char[] {';'});
				for (int i = 0; i < mMaxStage; i++) {
					mValrelioStageInfoList[i].mHighestScore = long.Parse(highestScoresStateArray[i]);
				}
				bLoad = true;
			} catch (Exception) {
				bLoad = false;
			}
		} else {
			bLoad = false;
		}
		if (!bLoad) {
			for (int i = 0; i < mMaxStage; i++) {
				mValrelioStageInfoList[i].mHighestScore = 0;
			}
		}
	}

	public void saveHighestScores() {
		string highestScoresState = string.Empty;
		for (int i = 0; i < mMaxStage; i++) {
			// Uses the same separator scheme as saveLongestDistances, so loadHighestScores splits
			// it the same way.
			highestScoresState += mValrelioStageInfoList[i].mHighestScore;
			if (i < mMaxStage - 1) {
				highestScoresState += ";";
			}
		}
		PlayerPrefs.SetString("StageHighestScores", highestScoresState);
	}

	/// <summary>
	/// Mirrors loadLocksState for clear flags. Its fallback marks every stage not cleared, and
	/// afterwards no stage is forced to a value.
	/// </summary>
	public void loadClear() {
		bool bLoad = false;
		if (PlayerPrefs.HasKey("StageClear")) {
			string stageClearState = PlayerPrefs.GetString("StageClear");
			try {
				string [] stageClearStateArray = stageClearState.Split(new char[] {';'});
				for (int i = 0; i < mMaxStage; i++) {
					mValrelioStageInfoList[i].mbClear = bool.Parse(stageClearStateArray[i]);
				}
				bLoad = true;
			} catch (Exception) {
				bLoad = false;
			}
		} else {
			bLoad = false;
		}
		if (!bLoad) {
			for (int i = 0; i < mMaxStage; i++) {
				mValrelioStageInfoList[i].mbClear = false;
			}
		}
	}

	public void saveClear() {
		string stageClearState = string.Empty;
		for (int i = 0; i < mMaxStage; i++) {
			// Writes the same True/False format that loadClear parses.
			stageClearState += mValrelioStageInfoList[i].mbClear;
			if (i< mMaxStage - 1) {
				stageClearState += ";";
			}
		}
		PlayerPrefs.SetString("StageClear", stageClearState);
	}

	/// <summary>
	/// Returns the share of the current mission target reached in this run. A value of 1 means the
	/// target is met, values above 1 are not capped, and Tutorial or unhandled types return 0.
	/// </summary>
	public float missionProgress() {
		float progress = 0.0f;
		switch (mValrelioStageInfoList[mCurStage - 1].mMissionType) {
		case MissionType.Tutorial:
			break;
		case MissionType.Time:
			// Both operands are cast to float, so 45 of a 60 target gives 0.75. A target of 0
			// gives infinity, or NaN when both are 0, rather than an exception.
			progress = (float)GameInfoController.GetInstance().getTotalTime() / (float)mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Distance:
			progress = (float)GameInfoController.GetInstance().getTotalDistance() / (float)mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Score:
			// Each remaining case divides the matching GameInfoController counter by the same
			// mMissionNum target. The cases differ only in which counter is read.
			progress = GameInfoController.GetInstance().getGameScore() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Coin_y:
			progress = GameInfoController.GetInstance().getCoinY() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Coin_r:
			progress = GameInfoController.GetInstance().getCoinR() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Coin_b:
			progress = GameInfoController.GetInstance().getCoinB() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Boost:
			progress = GameInfoController.GetInstance().getBoostCount() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Invisibility:
			progress = GameInfoController.GetInstance().getInvisibilityCount() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Magnet:
			progress = GameInfoController.GetInstance().getMagnetCount() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Boost_time:
			progress = GameInfoController.GetInstance().getBoostTime() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Boost_distance:
			progress = GameInfoController.GetInstance().getBoostDistance() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Boost_coin_y:
			progress = GameInfoController.GetInstance().getBoostCoinY() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Boost_coin_r:
			progress = GameInfoController.GetInstance().getBoostCoinR() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Boost_coin_b:
			progress = GameInfoController.GetInstance().getBoostCoinB() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Invisibility_time:
			progress = GameInfoController.GetInstance().getInvisibilityTime() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Invisibility_distance:
			progress = GameInfoController.GetInstance().getInvisibilityDistance() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Invisibility_coin_y:
			progress = GameInfoController.GetInstance().getInvisibilityCoinY() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Invisibility_coin_r:
			progress = GameInfoController.GetInstance().getInvisibilityCoinR() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Invisibility_coin_b:
			progress = GameInfoController.GetInstance().getInvisibilityCoinB() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Magnet_time:
			progress = GameInfoController.GetInstance().getMagnetTime() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Magnet_distance:
			progress = GameInfoController.GetInstance().getMagnetDistance() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Magnet_coin_y:
			progress = GameInfoController.GetInstance().getMagnetCoinY() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Magnet_coin_r:
			progress = GameInfoController.GetInstance().getMagnetCoinR() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		case MissionType.Magnet_coin_b:
			progress = GameInfoController.GetInstance().getMagnetCoinB() / mValrelioStageInfoList[mCurStage - 1].mMissionNum;
			break;
		default:
			break;
		}

		return progress;
	}

	public int getClearReward(int index) {
		return 1;
	}
}
