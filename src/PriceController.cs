/*
 * Price data and purchase handling. PricePri stores a primary PriceSingle and optional secondary
 * ones under an ID; index 0 is the primary and index n is secPrices[n-1]. On Awake,
 * PriceController loads a list of PricePri from an XML text asset into a dictionary keyed by ID.
 * It offers static lookups for fixed IDs, checks whether the user can afford a price, and deducts
 * the cost or raises an in-app purchase request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

[Serializable]
public class PricePri
{
    /// <summary>
    /// Key in PriceController's dictionary; when the loaded data repeats an ID, the first entry is
    /// kept.
    /// </summary>
    public string ID;
    public PriceSingle priPrice;
    /// <summary>
    /// Other prices are in array, the second price in 'prices' would be known with 'secPrices'
    /// </summary>
    public PriceSingle[] secPrices;

    public PricePri() { }

    public PricePri(string _ID)
    {
        ID = _ID;
    }

    /// <summary>
    /// Each constructor fills only its own currency's fields in the primary price; the rest stay at
    /// their defaults.
    /// </summary>
    public PricePri(string _ID, int _coins, int _gems, PriceSingle[] _secPrices = null)
    {
        ID = _ID;
        priPrice = new PriceSingle(_coins, _gems);
        secPrices = _secPrices;
    }

    public PricePri(string _ID, float _USD, string _packageID, PriceSingle[] _secPrices = null)
    {
        ID = _ID;
        priPrice = new PriceSingle(_USD, _packageID);
        secPrices = _secPrices;
    }

    public PricePri(string _ID, int _heart, PriceSingle[] _secPrices = null)
    {
        ID = _ID;
        priPrice = new PriceSingle(_heart);
        secPrices = _secPrices;
    }

    /// <summary>
    /// Secondary prices are numbered from 0 here, which is one less than the index Get uses for the
    /// same price.
    /// </summary>
    public override string ToString()
    {
        string r = "Primary: ";
        r += priPrice.ToString();

        if (secPrices == null) return r;

        for (int i = 0; i < secPrices.Length; i++) r += "\n" + i + ": " + secPrices[i];

        return r;
    }

    #region Costly Functions
    public PricePri PriPrice(PriceSingle q) { priPrice = q; return this; }
    public PricePri SecPrice(PriceSingle[] q) { secPrices = q; return this; }

    /// <summary>
    /// Null or 0 gives the primary price, otherwise the value is shifted down by one: Get(2)
    /// returns secPrices[1]. A positive index throws when secPrices is null.
    /// </summary>
    public PriceSingle Get(int? secIndex = null)
    {
        if (secIndex == null || secIndex == 0) return priPrice;
        return secPrices[secIndex.Value - 1];
    }

    public PriceSingle this[int index] { get { return Get(index); } }

    /// <summary>
    /// Checks the primary first, then secondaries in order; the first tag match wins, and null
    /// means no match.
    /// </summary>
    public PriceSingle Find(string tag)
    {
        if (priPrice.tag == tag) return priPrice;

        if (secPrices != null) {
            for (int i = 0; i < secPrices.Length; i++) if (secPrices[i].tag == tag) return secPrices[i];
        }

        return null;
    }
    #endregion

    #region Forwarding Functions
    /// <summary>
    /// Total size of the collection
    /// </summary>
    public int Size { get { return 1 + (secPrices == null ? 0 : secPrices.Length); } }

    /// <summary>
    /// Forwarding to priPrice.gems
    /// </summary>
    public int Gems { get { return priPrice.gems; } }

    /// <summary>
    /// Forwarding to priPrice.gold
    /// </summary>
    public int Coins { get { return priPrice.gold; } }

    /// <summary>
    /// Forwarding to priPrice.usd
    /// </summary>
    public float USD { get { return priPrice.usd; } }

    /// <summary>
    /// Forwarding to priPrice.quantity
    /// </summary>
    public int Quantity { get { return priPrice.quantity; } }
    #endregion
}

[Serializable]
public class PriceSingle
{
    /// <summary>
    /// Amounts default to 0, meaning no cost in that currency, while quantity defaults to 1.
    /// </summary>
    public int gold;
    public int gems;
    public int heart;

    public float usd;
    public string packageID;

    public string tag;
    public int quantity = 1;


    public PriceSingle()
    {

    }

    public PriceSingle(int _coins, int _gems)
    {
        gold = _coins;
        gems = _gems;
    }

    public PriceSingle(float _USD, string _packageID)
    {
        usd = _USD;
        packageID = _packageID;
    }

    public PriceSingle(int _heart)
    {
        heart = _heart;
    }

    /// <summary>
    /// Zero amounts, a null package and an empty tag are left out, so a default price prints as an
    /// empty string.
    /// </summary>
    public override string ToString()
    {
        string s = String.Empty;
        if (gold != 0) s += gold + " Gold ";
        if (gems != 0) s += gems + " Gems ";
        if (heart != 0) s += heart + " Hearts ";
        if (usd != 0) s += usd + " RMD ";
        if (packageID != null) s += "Package: " + packageID + " ";
        if (quantity != 1) s += "x" + quantity + " ";
        if (!String.IsNullOrEmpty(tag)) s += "tag: " + tag + " ";
        return s;
    }

    /// <summary>
    /// Each setter changes this instance and returns it, so calls can be chained: new
    /// PriceSingle().Gold(100).Tag("x").
    /// </summary>
    public PriceSingle Quantity(int q) { quantity = q; return this; }
    public PriceSingle Gems(int q) { gems = q; return this; }
    public PriceSingle USD(float q) { usd = q; return this; }
    public PriceSingle PackageID(string q) { packageID = q; return this; }
    public PriceSingle Heart(int q) { heart = q; return this; }
    public PriceSingle Gold(int q) { gold = q; return this; }
    public PriceSingle Tag(string q) { tag = q; return this; }

    /// <summary>
    /// Only the four amounts are checked; packageID, quantity and tag do not affect the result.
    /// </summary>
    public bool isFree() { return gold == 0 && gems == 0 && usd == 0 && heart == 0; }

    /// <summary>
    /// Sums the amounts and quantities, takes packageID from the left operand only and copies no
    /// tag; two default prices add up to quantity 2.
    /// </summary>
    public static PriceSingle operator +(PriceSingle p1, PriceSingle p2)
    {
        return new PriceSingle {
            gold = p1.gold + p2.gold,
            gems = p1.gems + p2.gems,
            heart = p1.heart + p2.heart,
            usd = p1.usd + p2.usd,
            packageID = p1.packageID,
            quantity = p1.quantity + p2.quantity
        };
    }
}

[System.Serializable]
public class PriceControllerConfig
{
    public string infoFile = "settings.unity3d/price_info";
}

public class PriceController : MonoBehaviour
{
    /// <summary>
    /// Raised by Buy with the package ID whenever a price has a usd amount above zero.
    /// </summary>
    public static System.Action<string> OnRequestIAP;

    public PriceControllerConfig _config;
    Dictionary<string, PricePri> _priceInfo = new Dictionary<string, PricePri>();

    public static PriceController Instance { get; private set; }

    /// <summary>
    /// Instance is set here, so the static lookups below work only after this Awake has run.
    /// </summary>
    void Awake()
    {
        Instance = this;
        Load();
    }

    private void Load()
    {
        // The text asset must exist at _config.infoFile; otherwise the as-cast yields null and
        // reading .text throws.
        var infos = ESXMLSerializer.Deserialize<List<PricePri>>((Resources.Load(_config.infoFile, typeof(TextAsset)) as TextAsset).text);
        _priceInfo.Clear();
        for (var i = 0; i < infos.Count; i++)
        {
            if (!_priceInfo.ContainsKey(infos[i].ID)) _priceInfo.Add(infos[i].ID, infos[i]);
        }
    }

    public static PriceSingle EquUpgrade(int eNum, int toLvl)
    {
        return new PriceSingle();
    }

    public static PricePri Gold()
    {
        // The dictionary indexer throws KeyNotFoundException when the loaded data has no such ID.
        return Instance._priceInfo["gold"];
    }

    public static PricePri Gem()
    {
        return Instance._priceInfo["gem"];
    }

    public static PriceSingle Heart()
    {
        // [0] goes through Get, so it returns the primary price.
        return Instance._priceInfo["heart"][0];
    }

    public static PriceSingle NormalDraw()
    {
        return Instance._priceInfo["nrm_draw"][0];
    }

    public static PriceSingle AdvanceDraw()
    {
        return Instance._priceInfo["adv_draw"][0];
    }

    public static PriceSingle PremiumDraw()
    {
        return Instance._priceInfo["prm_draw"][0];
    }

    public static PriceSingle PremiumDraw_coin()
    {
        return Instance._priceInfo["prm_draw"][0];
    }

    public static PriceSingle PremiumDraw_gem()
    {
        // [1] goes through Get and returns secPrices[0].
        return Instance._priceInfo["prm_draw"][1];
    }

    public static PriceSingle Res()
    {
        return Instance._priceInfo["res"][0];
    }

    public static PriceSingle CS(Values.CS_TYPE type)
    {
        // The key comes from Values.CS_ID for the given type.
        return Instance._priceInfo[Values.CS_ID(type)][0];
    }

    /// <summary>
    /// Gold is checked before gems, so when both are short only the coins popup appears; hearts and
    /// usd are not checked.
    /// </summary>
    public bool Buyable(PriceSingle price, bool popup)
    {
        if (UserController.getInstance().Gold < price.gold)
        {
            if (popup) MenuController.GetInstance().ShowNotEnoughCoinsPopup();
            return false;
        }

        if (UserController.getInstance().Gem < price.gems)
        {
            if (popup) MenuController.GetInstance().ShowNotEnoughGemsPopup();
            return false;
        }

        return true;
	}

    /// <summary>
    /// The body runs only when the iterator is stepped, for example by StartCoroutine, and it
    /// finishes in that single step.
    /// </summary>
    public IEnumerator Buy(PriceSingle price, bool save = true)
    {
		// One life is used whenever heart is above zero, whatever the amount: a heart price of 3
		// still calls useLife once.
		if(price.heart > 0) UserController.getInstance().useLife();
		if (price.gold > 0 || price.gems > 0)
		{
			UserController.getInstance().payGem(price.gems);
			UserController.getInstance().payGold(price.gold);

			// Saved only when save is true and some gold or gems were actually paid.
			if (save) UserController.getInstance().saveData();
		}

        // Raised in addition to any currency payment above.
        if (price.usd > 0 && OnRequestIAP != null) OnRequestIAP(price.packageID);

        yield break;
    }
}
