 using System.Collections.Generic;
 using LitJson;
 using UnityEngine;
 
 public partial class ValrelioStageInfoController : MonoBehaviour
 {
 	/// <summary>
 	/// Stage numbers are 1-based; every list lookup uses mCurStage - 1, so mCurStage must be
 	/// set to 1 or more before any getter is called.
 	/// </summary>
 	private int mCurStage;
 	private static ValrelioStageInfoController mStageInfoControllerInstance;
 	private List<ValrelioStageInfo> mValrelioStageInfoList=new List<ValrelioStageInfo>();
 	/// <summary>
 	/// Cap of one hundred stages.
 	/// </summary>
 	private int mMaxStage=100;

    /// <summary>
    /// Returns the static field as is; it stays null until Awake assigns it.
    /// </summary>
    public static ValrelioStageInfoController GetInstance() {
        return mStageInfoControllerInstance;
    }

    /// <summary>
    /// Builds the mMaxStage stages from the JSON array in Resources/stage_info, one object per
    /// stage with the constructor's fields (roadIndexList holds RoadCell.CellType ints, played in
    /// a loop), then loads the saved locks, records and clears, and follows the stage select.
    /// </summary>
    void Awake() {
        mStageInfoControllerInstance = this;
        JsonData stages = JsonMapper.ToObject((Resources.Load("stage_info") as TextAsset).text);
        mValrelioStageInfoList.Clear();
        for (int i = 0; i < mMaxStage; i++) {
            JsonData stage = stages[i];
            List<int> roadIndexList = new List<int>();
            for (int n = 0; n < stage["roadIndexList"].Count; n++) {
                roadIndexList.Add((int)stage["roadIndexList"][n]);
            }
            mValrelioStageInfoList.Add(new ValrelioStageInfo(roadIndexList,
                (MissionType)System.Enum.Parse(typeof(MissionType), (string)stage["missionType"]),
                (int)stage["missionNum"], toFloat(stage["startSpeed"]), toFloat(stage["maxSpeed"]),
                (bool)stage["lock"], toFloat(stage["coinCreatedChance"]), toFloat(stage["powerCreatedChance"]),
                toFloat(stage["powerBstCreatedChance"]), toFloat(stage["powerMgtCreatedChance"]),
                toFloat(stage["powerInvCreatedChance"])));
        }
        loadLocksState();
        loadLongestDistances();
        loadHighestScores();
        loadClear();
        MenuController.OnStageSelected += setCurStage;
    }

    // LitJson keeps 1 as an int and 1.5 as a double.
    static float toFloat(JsonData value) {
        return value.IsDouble ? (float)(double)value : (int)value;
    }
 }
