/*
 * Records the chosen price index, then on AddGems credits that price entry's gem quantity to the
 * user and saves.
 */
using UnityEngine;

public class ValrelioJavaCallCpp : MonoBehaviour {
	
	private int m_index;
	//成员变量
	private static ValrelioJavaCallCpp mValrelioJavaCallCppInstance; 
	
	public static ValrelioJavaCallCpp GetInstance()
	{
		return mValrelioJavaCallCppInstance;
	} 
	
	void Awake(){
		// GetInstance returns null until this Awake runs.
		mValrelioJavaCallCppInstance = this;
	}

	/// <summary>
	/// Must be called before AddGems; the index selects an entry of PriceController.Gem().
	/// </summary>
	public void setIndex(int index){
		m_index = index;
	}
   
	//当支付成功后，在这里添加游戏币
	public void AddGems(){

		print ("valrelio AddGems m_index = " + m_index);
		//从所有计费点中，根据参数获取购买的金额及计费点
		PriceSingle priceSingle =  PriceController.Gem () [m_index];
		
		//为用户添加游戏币
		UserController.getInstance ().addGem (priceSingle.quantity);

		//保存用户数据
		UserController.getInstance ().saveData ();


	}

}
