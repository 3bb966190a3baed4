 using System.Collections.Generic;
 using LitJson;
 using UnityEngine;
 using Engine;
 
 public partial class ValrelioStageInfoController : MonoBehaviour
 {
 	private int mCurStage;
 	private static ValrelioStageInfoController mStageInfoControllerInstance;
 	private List<ValrelioStageInfo> mValrelioStageInfoList=new List<ValrelioStageInfo>();
 	/// <summary>
 	/// Cap of one hundred stages.
 	/// </summary>
 	private int mMaxStage=100;

    /// <summary>
    /// Returns the static field as is; it stays null until something assigns it, and nothing shown
    /// here does.
    /// </summary>
    public static ValrelioStageInfoController GetInstance() {
        return mStageInfoControllerInstance;
    }
 }
