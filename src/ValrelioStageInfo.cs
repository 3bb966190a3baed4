/*
 * Plain data holder for one stage: road indices, mission type and target, speed range, lock flag,
 * spawn chances for coins and power-ups, and saved best distance, best score and clear flag.
 */
using System.Collections.Generic;

public class ValrelioStageInfo {
	/// <summary>
	/// The only constructor replaces this initial list with the one passed in.
	/// </summary>
	public List<int> mRoadIndexList = new List<int> ();
	public MissionType mMissionType;
	public long mMissionNum;
	public float mStartSpeed;
	public float mMaxSpeed;
	public bool mbLock;
	public float mCoinCreatedChance;
	public float mPowerCreatedChance;
	public float mPowerBstCreatedChance;
	public float mPowerMgtCreatedChance;
	public float mPowerInvCreatedChance;
	//max distance
	public long mLongestDistance;
	//max score
	public long mHighestScore;
	public bool mbClear;
	/// <summary>
	/// The last three parameters are optional, so a new stage starts with zero best distance, zero
	/// best score and not cleared.
	/// </summary>
	public ValrelioStageInfo(List<int> roadIndexList,MissionType
	                       missionType, long missionNum,
	                       float startSpeed, float maxSpeed, bool bLock,
	                       float coinCreatedChance,
	                       float powerCreatedChance,
	                       float powerBstCreatedChance,
	                       float powerMgtCreatedChance,
	                       float powerInvCreatedChance,
	                       long longestDistance=0,
	                       long highestScore=0,
	                       bool clear = false)
	{
		// The list is stored by reference, so later changes by the caller show up in this stage.
		mRoadIndexList = roadIndexList;
		mMissionType = missionType;
		mMissionNum = missionNum;
		mStartSpeed = startSpeed;
		mMaxSpeed = maxSpeed;
		mbLock = bLock;
		mCoinCreatedChance = coinCreatedChance;
		mPowerCreatedChance = powerCreatedChance;
		mPowerBstCreatedChance = powerBstCreatedChance;
		mPowerMgtCreatedChance = powerMgtCreatedChance;
		mPowerInvCreatedChance = powerInvCreatedChance;
		mLongestDistance = longestDistance;
		mHighestScore = highestScore;
		mbClear = clear;
	}

}
