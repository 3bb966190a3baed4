/*
 * Lays the coins of one pooled coin tile along a road cell and passes the cell to each coin.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinSetController : MonoBehaviour
{
    public CoinController[] coins;

    public List<float> localZs = new List<float>();

	public float jumpHeight = 1;

    public void init(RoadCell cell)
    {
        
        float scale = cell.zScale;
        // Authored z values are cached only on the first init, so reusing the pooled tile never
        // compounds the shift.
        if (localZs.Count == 0)
        {
            for (int i = 0; i < coins.Length; ++i)
            {
                localZs.Add(coins[i].transform.localPosition.z);
            }
        }
        for (int i = 0; i < coins.Length; ++i)
        {
            // Shifts z by (1 − zScale) × 1.5: zScale 0.8 adds 0.3. This must happen before
            // coin.init, which copies this z.
            coins[i].transform.localPosition = new Vector3(coins[i].transform.localPosition.x, coins[i].transform.localPosition.y, localZs[i] + (1 - scale) * 1.5f);
            coins[i].init(cell);
        }
    }


    [ContextMenu("height")]
    void applyJumpHeight()
    {

        foreach (CoinController c in coins)
        {
            // Editor action that scales world height above y = 1: y 2 with jumpHeight 1.5 becomes
            // 2.5.
            c.transform.position = new Vector3(c.transform.position.x, (c.transform.position.y - 1) * jumpHeight + 1, c.transform.position.z);
        }
    }
}
