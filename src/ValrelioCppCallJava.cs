/*
 * Lazily created singleton that forwards purchase, more-games and exit requests to methods of the
 * current Android activity through Unity's Java bridge. Each call looks up the activity from
 * UnityPlayer and disposes both Java handles afterwards.
 */
using UnityEngine;

public class ValrelioCppCallJava
{

	private static ValrelioCppCallJava mValrelioCppCallJavaInstance;
	
	private ValrelioCppCallJava(){
		
	}
	
	public static ValrelioCppCallJava GetInstance()
	{
		if (mValrelioCppCallJavaInstance == null) {
			mValrelioCppCallJavaInstance = new ValrelioCppCallJava();
		}
		return mValrelioCppCallJavaInstance;
	}
	
	public  void pay(float usd){
		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using (AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){ 
				// The activity must expose a pay method that accepts the float amount.
				currentActivity.Call("pay",usd); 
			}
		}
	}
	
	public  void moreGame(){
		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using (AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){ 
				
				currentActivity.Call("moreGame"); 
				
			}
		}
	}
	
	public  void exitGame(){
		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using (AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){ 
				
				// Calls the activity's exitGameDialog, not a method named exitGame.
				currentActivity.Call("exitGameDialog"); 
			}
		}
	}
}
