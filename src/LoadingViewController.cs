/*
 * Reports the end of loading to MenuController when its public method is called.
 */
using UnityEngine;

public class LoadingViewController : MonoBehaviour {
    public void finishedLoadingAnimation()
    {
        MenuController.GetInstance().finishedLoading();
    }
}
