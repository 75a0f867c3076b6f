/*
 * Runs the coin shop screen. It reads the account's coin balance from a server when it can,
 * fetches a remote list of offers, builds list buttons for those offers and for the built-in
 * items, then animates the coin counter and keeps polling the server balance. Loading runs
 * LoadShop, then ReceiveCoins, then FirstSync in one case, then FinishLoading with
 * FetchJohnnyStore, then SetupItems and finally ShopStart. After that, Update drives ShopUpdate
 * and CoinOnlineUpdate every frame. A purchase in ItemDetails saves the reduced balance through
 * CoinSaveSystem and uses AbortRequest and updateTime to hold off the background sync while the
 * save runs.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Networking;
using SimpleJSON;
using Random = UnityEngine.Random;

public class Shop : MonoBehaviour
{
    public enum ShopItemType
    {
        Item,
        MysteryDoor
    }
    [Serializable]
    public class ShopItem
    {
        public string name;
        [TextArea]
        public string description;
        public ShopItemType type;
        public Sprite image;
        public int itemId;
        public int cost;
        /// <summary>
        /// Sale is a percentage taken off cost; e.g. cost 1000 with Sale 25 becomes round(1000 ×
        /// 0.75) = 750 coins.
        /// </summary>
        public int Sale;
    }

    /// <summary>
    /// Fallback names indexed by itemId, used when a fetched offer has an empty title; the same
    /// index is used for ItemDescriptions and ItemSprites.
    /// </summary>
    private string[] ItemNames = new string[] {
        "Nothing", // 0
        "Energy flavored Zesty Bar", // 1
        "Swinging Door Lock", // 2
        "Principal's Keys", // 3
        "BSODA", // 4
        "Quarter", // 5
        "Baldi Anti Hearing and Disorienting Tape", // 6
        "Alarm Clock",
        "WD-NoSquee (Door Type)",
        "Safety Scissors",
        "Big Ol' Boots", // 10
        "An Apple for Baldi",
        "Legendary Apple",
        "Teleportation Teleporter",
        "Swinging Door Sale",
        "Pencil",
        "Emergency Health Kit",
        "Principal's Whistle",
        "Class Pass",
        "Secret Formula",
        "Grappling Hook",
        "Portal Poster",
        "Faculty Nametag",
        "Dirty Chalk Eraser",
        "Reflex Hammer",
        "'Nana Peel",
    };

    /// <summary>
    /// Offers filled by FetchJohnnyStore; on a failed fetch the array keeps whatever it held
    /// before. Its length also sets the scroll threshold in Update.
    /// </summary>
    public ShopItem[] JohnnyStoreItems;
    public ShopItem[] shopItems;
    public string JohnnyStoreText = "<size=18><color=red>Johnny's </color><color=green>Store</color> <color=black>Items</size></color>";
    public Animator JohnnyAnim;
    /// <summary>
    /// True while the list is scrolled above TestValue, i.e. the offers section is the current one.
    /// </summary>
    public bool IsAtJohnny = true;
    public JohnnyStore Store;
    public TMP_Text JohnnyStoreLabel;
    private string accSessionId;
    private bool receiveOnlineCoins;
    private int onlineCoins;
    private bool Setup_IsFirstItem = true;

    /// <summary>
    /// Balance used for every affordability check; loaded from CoinSaveSystem by UpdateNumber,
    /// replaced by the server value in SyncCoins and lowered after a saved purchase.
    /// </summary>
    public int Coins { get; private set; }

    public GameObject JohnnyTemplate;
    public GameObject Template;
    public ScrollRect itemList;
    public GameObject CoinDetail;
    public GameObject ExitDetail;
    public GameObject ItemDetail;
    /// <summary>
    /// Raised by a purchase so that CoinOnlineUpdate postpones, and SyncCoins aborts, the periodic
    /// balance fetch.
    /// </summary>
    private bool AbortRequest;
    public Button ExitButton;
    public TMP_Text ExitPercentage;
    public ButtonUISelection BackButton;
    public Image ItemImage;
    public TMP_Text ItemTitle;
    public TMP_Text ItemDescription;
    public TMP_Text CoinsDescription;
    public Button PurchaseButton;
    public CanvasGroup Transitions;
    /// <summary>
    /// Set by every outcome of FetchJohnnyStore so FinishLoading can stop waiting early.
    /// </summary>
    private bool FoundJohnnyItems;

    [Header("Item Details")]
    public Sprite[] ItemSprites;
    public string[] ItemDescriptions;

    /// <summary>
    /// Value shown in coinsText, moved toward Coins a little each frame by ShopUpdate.
    /// </summary>
    private float displayNumber;
    public TMP_Text coinsText;
    public TMP_Text statusText;
    /// <summary>
    /// Chooses the full comma-separated display (true, set by H1) over the abbreviated one (false,
    /// set by H2).
    /// </summary>
    private bool hl;
    /// <summary>
    /// Coins per second for the current counter animation; zero means the next change picks its own
    /// speed.
    /// </summary>
    private float deltaSpeed;

    /// <summary>
    /// Stays false until ShopStart so Update neither animates nor syncs before loading ends.
    /// </summary>
    private bool updateShop;

    /// <summary>
    /// Scroll height separating the offers from the regular items; recomputed every frame in
    /// Update.
    /// </summary>
    public float TestValue;

    [SerializeField]
    private bool updateDelay;
    [SerializeField]
    private float updateTime;

    void Start()
    {
        Status("Shop Manager started");
        StartCoroutine(LoadShop());
    }

    /// <summary>
    /// Returns from a detail view to the list and removes the purchase listener so it does not fire
    /// for the next item shown.
    /// </summary>
    public void Back()
    {
        Transitions.alpha = 1f;
        itemList.gameObject.SetActive(true);
        CoinDetail.SetActive(false);
        ItemDetail.SetActive(false);
        BackButton.gameObject.SetActive(false);
        PurchaseButton.onClick.RemoveAllListeners();
        ExitButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Opens the detail view for one item and, if it is affordable, wires PurchaseButton to buy it.
    /// Offers pass IsFromJohnny; if the list had been scrolled past the offers, it is moved to 15
    /// below TestValue so Update marks the offers section as current again.
    /// </summary>
    public void ItemDetails(ShopItem item, bool IsFromJohnny = false)
    {
        Transitions.alpha = IsFromJohnny ? 1f : 0f;

        if (IsFromJohnny && !IsAtJohnny) {
            Vector3 scrollPosition = itemList.content.anchoredPosition;
            scrollPosition.y = TestValue -15;
            itemList.content.anchoredPosition = scrollPosition;
        }

        PurchaseButton.interactable = false;
        itemList.gameObject.SetActive(false);
        ItemDetail.SetActive(true);
        BackButton.gameObject.SetActive(true);
        ExitButton.gameObject.SetActive(false);
        ItemImage.sprite = item.image;
        ItemTitle.text = item.name;
        ItemDescription.text = item.description;
        
        // Discounted price, computed the same way as in AddJohnnyItem; a Sale of 0 leaves cost
        // unchanged.
        int Cost = Mathf.RoundToInt(item.cost * ((100f - item.Sale) / 100f));

        string CanPurchase = "You are able to purchase this for {0} coins. Once purchased, you will have {1} coins left.";
        string CantPurchase = "Not enough to buy {0} coins. You need {1} more coins to purchase his item.";

        if (item.Sale > 0) {
            CanPurchase = $"<color=red>" + item.Sale + "% OFF SALE, YOU CAN BUY THIS ITEM!</color> " + CanPurchase;
            CantPurchase = $"<color=red>THIS ITEM IS ON A " + item.Sale + "% SALE!</color> " + CantPurchase;
        }

        // When affordable, the text shows the balance left after buying; otherwise it shows the
        // shortfall, e.g. Cost 750 with 500 coins says 250 more are needed.
        if (Cost <= Coins)
        {
            CoinsDescription.text = string.Format(CanPurchase, NumberWithCommas(Cost), NumberWithCommas(Coins - Cost));
            PurchaseButton.GetComponentInChildren<TMP_Text>().text = "Purchase (" + AbbreviateNumber(Cost) + " coins)";
            PurchaseButton.interactable = true;
            PurchaseButton.onClick.AddListener(() =>
            {
                // Coins may have changed since the view opened, because a sync can replace it, so
                // affordability is checked again at click time.
                if (Cost > Coins)
                {
                    PurchaseButton.interactable = false;
                    PurchaseButton.GetComponentInChildren<TMP_Text>().text = "Not Enough";
                    InputManager.DisplayException(new Exception("Not enough coins to purchase this item."), 5);
                    return;
                }
                // Tells the background sync to hold off so a server fetch does not replace Coins
                // while the purchase is being saved.
                AbortRequest = true;

                if (updateDelay)
                    updateTime = 1;

                PurchaseButton.interactable = false;
                PurchaseButton.GetComponentInChildren<TMP_Text>().text = "Purchasing";

                if (Cost <= Coins)
                {

                    // Store reactions and achievements apply only to offers and only while the
                    // Store component is active.
                    if (IsFromJohnny && Store.isActiveAndEnabled)
                    {
                        Store.ItemPurchase();
                        
                        if (AchievementManager.Instance != null)
                        {
                            AchievementManager.Instance.Earn(Achievements.ShopItem, true);
                            if (item.Sale > 0)
                            {
                                AchievementManager.Instance.Earn(Achievements.JohnnySale, true);
                            }
                        }
                    }
                    BackButton.interactable = false;
                    int newCoin = Coins - Cost;
                    // Infinity keeps CoinOnlineUpdate from reaching zero until the save callback
                    // restores a one-second delay.
                    updateTime = Mathf.Infinity;
                    // Coins is lowered only inside the callback, after the save reports back, so
                    // the shown balance follows what was stored.
                    CoinSaveSystem.SaveViaShop(newCoin, () =>
                    {
                        BackButton.interactable = true;
                        updateTime = 1;
                        CoinsDescription.text = "You have purchased this item for " + NumberWithCommas(Cost) + " coins. ";

                        if (item.type == ShopItemType.Item)
                        {
                            CoinsDescription.text += "The item has been collected and can be seen on your collected items. ";
                            // Appends to a list kept in Settings: the count goes up by one and the
                            // itemId is stored under the new last index, e.g. a count of 2 becomes
                            // 3 and the id goes to ItemCollected2.
                            Settings.SetInt("ItemsCollected", Settings.GetInt("ItemsCollected", 0) + 1);
                            Settings.SetInt("ItemCollected" + (Settings.GetInt("ItemsCollected", 0) - 1).ToString(), item.itemId);
                        }
                        else if (item.type == ShopItemType.MysteryDoor)
                        {
                            CoinsDescription.text += "A mystery door should appear on your screen. ";
                            // Loaded additively so the shop scene stays loaded underneath.
                            SceneManager.LoadSceneAsync("MysteryRoom", LoadSceneMode.Additive);
                        }
                        CoinsDescription.text += "If you want to buy this item again, go back to the list and press on the item again.";
                        Coins -= Cost;

                        PurchaseButton.GetComponentInChildren<TMP_Text>().text = "Purchased";
                        updateTime = 1;
                    });
                }
            });
        }
        else
        {
            CoinsDescription.text = string.Format(CantPurchase, NumberWithCommas(Cost), NumberWithCommas(Cost - Coins));
            PurchaseButton.GetComponentInChildren<TMP_Text>().text = "Purchase (" + AbbreviateNumber(Cost) + " coins)";
            PurchaseButton.interactable = false;
        }
    }

    /// <summary>
    /// Switches to the coin detail panel and clears the purchase listener, as Back does.
    /// </summary>
    public void CoinDetails()
    {
        itemList.gameObject.SetActive(false);
        CoinDetail.SetActive(true);
        ItemDetail.SetActive(false);
        PurchaseButton.onClick.RemoveAllListeners();
        BackButton.gameObject.SetActive(true);
        ExitButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clearing receiveOnlineCoins stops Update from scheduling more server syncs while the main
    /// menu loads.
    /// </summary>
    public void Exit()
    {
        if (Store.isActiveAndEnabled)
            Store.IsLeaving();

        Transitions.alpha = 0f;
        receiveOnlineCoins = false;
        itemList.gameObject.SetActive(false);
        ExitDetail.SetActive(true);
        ExitButton.interactable = false;
        StartCoroutine(LoadMainMenu());
    }

    IEnumerator LoadMainMenu()
    {
        ExitButton.gameObject.SetActive(false);
        // The original text holds a {PERCENTAGE} placeholder and is kept so that each frame can
        // substitute into it afresh.
        var TEMPLATE = ExitPercentage.text;
        ExitPercentage.text = TEMPLATE.Replace("{PERCENTAGE}", "0");
        yield return new WaitForSecondsRealtime(0.1f);
        AsyncOperation sceneOperation = SceneManager.LoadSceneAsync("MainMenu");
        while (!sceneOperation.isDone)
        {
            // Unity reports load progress only up to 0.9 until the scene activates, so dividing by
            // 0.9 maps it onto 0–100; e.g. progress 0.45 shows 50.
            float progress = Mathf.Clamp01(sceneOperation.progress / .9f);
            ExitPercentage.text = TEMPLATE.Replace("{PERCENTAGE}", Mathf.CeilToInt(progress * 100).ToString());
            yield return null;
        }
    }

    /// <summary>
    /// Offline mode skips all server steps, including the offer fetch. Otherwise it waits for the
    /// balance fetch, and the upload in FirstSync runs only when that fetch succeeded and returned
    /// exactly 500.
    /// </summary>
    IEnumerator LoadShop()
    {
        Status("Checking internet reachability");
        if (ApplicationConfigure.IsOffline)
        {
            Status("Network is not reachable. Skipping internet process");
            StartCoroutine(FinishLoading(true));
            yield break;
        }

        yield return StartCoroutine(ReceiveCoins());
        if (receiveOnlineCoins && onlineCoins == 500)
        {
            // Loads the locally saved balance into Coins so FirstSync uploads that value.
            UpdateNumber();
            yield return StartCoroutine(FirstSync());
        }
        StartCoroutine(FinishLoading(false));
    }

    IEnumerator FinishLoading(bool SkipNetworkProcess)
    {
        Debug.Log("[Shop] Almost finishing loading");
        Status("Please wait");
        // After sync, fetch Johnny's Store items
        float MaxWaitingTime = Settings.GetBool("SkipUpdatesAndGaps", false) ? 0f : 3f;
        if (!SkipNetworkProcess)
        {
            StartCoroutine(FetchJohnnyStore());
            // Ends as soon as FetchJohnnyStore finishes either way, or when the wait runs out; a
            // fetch that finishes later is not added to the list.
            while (!FoundJohnnyItems && MaxWaitingTime > 0f)
            {
                MaxWaitingTime -= Time.unscaledDeltaTime;
                yield return null;
            }
        }
        else if (!Settings.GetBool("SkipUpdatesAndGaps", false))
        {
            yield return new WaitForSecondsRealtime(3f);
        }
        SetupItems();
        Debug.Log("[Shop] Done");
        Status("You're going in", false);
        if (!Settings.GetBool("SkipUpdatesAndGaps", false))
        {
            yield return new WaitForSeconds(.4f);
        }
        // Turns child 1 of this object on and child 0 off, so the screen depends on that child
        // order.
        var ItemsX = transform.GetChild(1);
        var ItemsF = transform.GetChild(0);
        ItemsX.gameObject.SetActive(true);
        ItemsF.gameObject.SetActive(false);
        UpdateNumber();
        ShopStart();
    }

    /// <summary>
    /// Downloads the offers as JSON holding an "items" array, each entry with itemId, type, coins,
    /// sale and an optional title and description. An itemId outside ItemSprites, or outside
    /// ItemNames or ItemDescriptions when those fallbacks are needed, throws, and the catch then
    /// ends the fetch with the old array kept.
    /// </summary>
    private IEnumerator FetchJohnnyStore()
    {
        string URL = InputManager.siteRequestUrl + "JohnnyStoreItems";
        using UnityWebRequest webRequest = UnityWebRequest.Get(URL + "?v=" + Application.version);
        webRequest.timeout = 15;
        Debug.Log("[Shop] Fetching Johnny's store");

        yield return webRequest.SendWebRequest();

        if (webRequest.result == UnityWebRequest.Result.Success)
        {
            try
            {
                var json = JSON.Parse(webRequest.downloadHandler.text);
                var itemsList = new List<ShopItem>();
                foreach (var itemNode in json["items"].AsArray)
                {
                    JSONNode item = itemNode.Value;
                    int itemId = item["itemId"].AsInt;
                    itemsList.Add(new ShopItem() {
                        name = !string.IsNullOrEmpty(item["title"].Value) ? item["title"] : ItemNames[itemId],
                        description = !string.IsNullOrEmpty(item["description"].Value) ? item["description"] : ItemDescriptions[itemId],
                        image = ItemSprites[itemId],
                        itemId = itemId,
                        type = (ShopItemType)item["type"].AsInt,
                        cost = item["coins"].AsInt,
                        Sale = item["sale"].AsInt
                    });
                }
                // The array is replaced only after every entry parsed, so a failure partway
                // through leaves the previous items.
                JohnnyStoreItems = itemsList.ToArray();
                Debug.Log("[Shop] Succesfully fetched Johnny's store");
                FoundJohnnyItems = true;
            }
            catch (Exception ex)
            {
                Debug.LogError("[Shop] Unable to complete Johnny's store items: " + ex);
                FoundJohnnyItems = true;
            }
        }
        else
        {
            Debug.LogError("[Shop] Unable to fetch Johnny's store: " + webRequest.result + " : " + webRequest.error);
            FoundJohnnyItems = true;
        }
    }

    /// <summary>
    /// Shows loading progress in statusText and, unless log is false, also writes it to the
    /// console.
    /// </summary>
    public void Status(string text, bool log = true)
    {
        if (log)
            Debug.Log("[Shop] " + text);
        statusText.text = text;
    }

    /// <summary>
    /// Builds list buttons, offers first and then the built-in shopItems, and sets the offers
    /// header. Both templates are destroyed afterwards, so this can run only once.
    /// </summary>
    public void SetupItems()
    {
        foreach (ShopItem item in JohnnyStoreItems)
        {
            AddJohnnyItem(item);
        }
        // HasOffers is read again by Update when it restores the header.
        Store.HasOffers = JohnnyStoreItems.Length > 0;
        if (Store.HasOffers)
        {
            JohnnyStoreLabel.text = JohnnyStoreText;
        }
        else
        {
            JohnnyStoreLabel.text = JohnnyStoreText + "\n<color=orange>OUT OF STOCK</color>";
        }
        foreach (ShopItem item in shopItems)
        {
            AddItem(item);
        }
        Destroy(JohnnyTemplate);
        Destroy(Template);
    }

    /// <summary>
    /// Clones JohnnyTemplate, whose children 1, 2 and 3 must be the image, name text and price
    /// text.
    /// </summary>
    public void AddJohnnyItem(ShopItem item)
    {
        var t_item = Instantiate(JohnnyTemplate, itemList.content);

        if (Setup_IsFirstItem)
        {
            Setup_IsFirstItem = false;
        }

        var button = t_item.GetComponent<Button>();
        t_item.transform.GetChild(1).GetComponent<Image>().sprite = item.image;
        t_item.transform.GetChild(2).GetComponent<TMP_Text>().text = item.name;
        t_item.transform.GetChild(3).GetComponent<TMP_Text>().text = NumberWithCommas(item.cost) + " coins";

        // Sale offers show the struck-through full price beside the abbreviated discounted one,
        // e.g. cost 2000 with Sale 50 shows 2,000 struck out and 1.0K.
        if (item.Sale > 0)
        {
            int Cost = Mathf.RoundToInt(item.cost * ((100f - item.Sale) / 100f));

            t_item.transform.GetChild(2).GetComponent<TMP_Text>().text = item.name + $" <color=red>" + item.Sale + "% OFF</color>";
            t_item.transform.GetChild(3).GetComponent<TMP_Text>().text = $"<s>" + NumberWithCommas(item.cost) + "</s><color=red>" + AbbreviateNumber(Cost) + "</color> coins";
        }

        button.onClick.AddListener(() => {
            ItemDetails(item, true);
            if (Store.isActiveAndEnabled)
            {
                Store.ItemPhrase();
            }
        });
    }

    /// <summary>
    /// Same as AddJohnnyItem but built from Template, with no sale display and no Store reaction.
    /// </summary>
    public void AddItem(ShopItem item)
    {
        var t_item = Instantiate(Template, itemList.content);

        if (Setup_IsFirstItem)
        {
            Setup_IsFirstItem = false;
        }

        var button = t_item.GetComponent<Button>();
        t_item.transform.GetChild(1).GetComponent<Image>().sprite = item.image;
        t_item.transform.GetChild(2).GetComponent<TMP_Text>().text = item.name;
        t_item.transform.GetChild(3).GetComponent<TMP_Text>().text = NumberWithCommas(item.cost) + " coins";
        button.onClick.AddListener(() => {
            ItemDetails(item);
        });
    }

    private class SessionResponse
    {
        public bool valid;
        public string error;
        public string username;
    }

    /// <summary>
    /// Reads the server balance for the stored session. It sets receiveOnlineCoins only on a reply
    /// that parses as an integer; any error is shown and leaves it false, which turns off all later
    /// syncing. Without an AccountManager instance it loads the Logon scene and asks it to return
    /// to "Shop".
    /// </summary>
    private IEnumerator ReceiveCoins()
    {
        if (!Settings.HasKey("AccountSession"))
            yield break;

        if (!AccountManager.hasInstance())
        {
            SceneManager.LoadSceneAsync("Logon");
            AccountScript.LOAD_TO_SCENE = "Shop";
            yield break;
        }

        var sessionId = Settings.GetString("AccountSession", "");

        Status("Checking account coins");

        using UnityWebRequest webRequest = UnityWebRequest.Get(InputManager.siteRequestUrl + "coins/get?id=" + sessionId);
        webRequest.timeout = 15;

        yield return webRequest.SendWebRequest();
        // Only connection and data errors end here; protocol errors fall through to the next
        // check.
        if (webRequest.result != UnityWebRequest.Result.Success)
        {
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                    InputManager.DisplayException(new Exception("Connection failed | " + webRequest.error), 15);
                    yield break;
                case UnityWebRequest.Result.DataProcessingError:
                    InputManager.DisplayException(new Exception("Data Processing failed | " + webRequest.error), 15);
                    yield break;
            }
        }

        if (webRequest.result == UnityWebRequest.Result.ProtocolError)
        {
            InputManager.DisplayException(new Exception(webRequest.error + ": " + webRequest.downloadHandler.text), 15);
            yield break;
        }


        int coins;
        // A successful reply whose body is not an integer is shown as the error message.
        if (!int.TryParse(webRequest.downloadHandler.text, out coins))
        {
            InputManager.DisplayException(new Exception(webRequest.downloadHandler.text), 15);
            yield break;
        }

        accSessionId = sessionId;
        onlineCoins = coins;
        receiveOnlineCoins = true;
    }

    /// <summary>
    /// Background sync errors go only to the console and are not shown to the player.
    /// </summary>
    private void DisplayException(Exception ex)
    {
        Debug.LogError("[Shop] An network error occurred: " + ex.Message);
    }

    /// <summary>
    /// Request body for FirstSync, serialized with JsonUtility.
    /// </summary>
    [Serializable]
    class SyncCoin
    {
        public int coins;
        public string sessionId;
    }

    /// <summary>
    /// Uploads the local Coins value with the stored session id and takes the integer reply as the
    /// new online balance. Coins itself is not changed here; the later SyncCoins replaces it.
    /// </summary>
    IEnumerator FirstSync()
    {
        if (!Settings.HasKey("AccountSession"))
            yield break;

        Status("Syncing to online");
        var data = JsonUtility.ToJson(new SyncCoin() { coins = Coins, sessionId = accSessionId });

        using (var webRequest = UnityWebRequest.Put(InputManager.siteRequestUrl + "coins/set", data))
        {
            webRequest.timeout = 15;
            // The JSON body is sent with a text/plain content type.
            webRequest.SetRequestHeader("Content-Type", "text/plain");
            yield return webRequest.SendWebRequest();
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                        InputManager.DisplayException(new Exception("Unable to connect to " + webRequest.url + ": " + webRequest.error), 15, "We could not sync your coins to the server, so your coin balance will remain the same. Congrats on your free item :D");
                        yield break;
                    case UnityWebRequest.Result.DataProcessingError:
                        InputManager.DisplayException(new Exception("Receiving data from " + webRequest.url + " encountered an error | " + webRequest.error), 15, "We could not sync your coins to the server, so your coin balance will remain the same. Congrats on your free item :D");
                        yield break;
                }
            }

            // Catches the remaining failures, such as protocol errors, that the switch above did
            // not end on.
            if (!string.IsNullOrEmpty(webRequest.error))
            {
                InputManager.DisplayException(new Exception(webRequest.error + ": " + webRequest.downloadHandler.text), 15, "We could not sync your coins to the server, so your coin balance will remain the same. Congrats on your free item :D");
                yield break;
            }

            int coins;
            if (!int.TryParse(webRequest.downloadHandler.text, out coins))
            {
                InputManager.DisplayException(new Exception(webRequest.downloadHandler.text), 15, "We could not sync your coins to the server, so your coin balance will remain the same. Congrats on your free item :D");
                yield break;
            }

            onlineCoins = coins;
            AccountManager.coins = coins;
        }
    }

    void Update()
    {
        if (updateShop) { ShopUpdate(); if (receiveOnlineCoins) CoinOnlineUpdate(); }

        // Offers are laid out three per row; e.g. 7 offers give ceil(7/3) = 3, then 3 × 155 + 5 =
        // 470. With no offers the value is 5.
        TestValue = Mathf.CeilToInt(JohnnyStoreItems.Length / 3f) * 155 + 5;
        // IsAtJohnny flips only when the scroll crosses the threshold, so the voice stop, the
        // animator bool "b" and the header change happen once per crossing.
        if (IsAtJohnny && itemList.content.anchoredPosition.y >= TestValue)
        {
            if (Store.isActiveAndEnabled)
                Store.JohnnyVoice.Stop();
            IsAtJohnny = false;
            JohnnyAnim.SetBool("b", !IsAtJohnny);
            JohnnyStoreLabel.text = "SHOP ITEMS";
        }
        else if (!IsAtJohnny && itemList.content.anchoredPosition.y < TestValue)
        {
            IsAtJohnny = true;
            JohnnyAnim.SetBool("b", !IsAtJohnny);
            if (Store.HasOffers)
            {
                JohnnyStoreLabel.text = JohnnyStoreText;
            }
            else
            {
                JohnnyStoreLabel.text = JohnnyStoreText + "\n<color=orange>OUT OF STOCK</color>";
            }
        }
    }

    /// <summary>
    /// A countdown that starts SyncCoins when updateTime reaches zero. updateDelay is cleared while
    /// the request runs and set again when SyncCoins ends. A pending AbortRequest is consumed here
    /// and keeps at least one second on the countdown.
    /// </summary>
    void CoinOnlineUpdate()
    {
        if (updateDelay)
        {
            if (updateTime > 0)
            {
                updateTime -= Time.unscaledDeltaTime;
                if (AbortRequest)
                {
                    AbortRequest = false;
                    updateTime = Mathf.Max(updateTime, 1);
                    return;
                }
            }
            else
            {
                updateDelay = false;
                StartCoroutine(SyncCoins());
            }
        }
    }

    private IEnumerator SyncCoins()
    {
        var sessionId = accSessionId;
        using UnityWebRequest webRequest = UnityWebRequest.Get(InputManager.siteRequestUrl + "coins/get?id=" + sessionId);
        webRequest.timeout = 15;

        // Not yielded, so the loop below can check AbortRequest each frame and abort mid-request.
        webRequest.SendWebRequest();
        while (!webRequest.isDone)
        {
            if (AbortRequest)
            {
                // The flag stays set, so CoinOnlineUpdate consumes it next frame and applies the
                // one-second minimum again.
                webRequest.Abort();
                updateTime = Mathf.Max(updateTime, 1);
                updateDelay = true;
                yield break;
            }
            yield return null;
        }
        if (webRequest.result != UnityWebRequest.Result.Success)
        {
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                    DisplayException(new Exception("Unable to connect to " + webRequest.url + " | " + webRequest.error));
                    // Each failure retries after 15 seconds.
                    updateTime = 15;
                    updateDelay = true;
                    yield break;
                case UnityWebRequest.Result.DataProcessingError:
                    DisplayException(new Exception("Receiving data from " + webRequest.url + " encountered an error | " + webRequest.error));
                    updateTime = 15;
                    updateDelay = true;
                    yield break;
            }
        }

        if (webRequest.result == UnityWebRequest.Result.ProtocolError)
        {
            DisplayException(new Exception(webRequest.error + ": " + webRequest.downloadHandler.text));
            updateTime = 15;
            updateDelay = true;
            yield break;
        }


        int coins;
        if (!int.TryParse(webRequest.downloadHandler.text, out coins))
        {
            DisplayException(new Exception(webRequest.downloadHandler.text));
            updateTime = 15;
            updateDelay = true;
            yield break;
        }

        Coins = coins;
        AccountManager.coins = coins;

        // The server value becomes the local saved balance.
        CoinSaveSystem.Save(Coins, false);
        // A successful fetch schedules the next one in 10 seconds, unless a purchase already set a
        // positive delay.
        if (updateTime <= 0)
            updateTime = 10;
        updateDelay = true;
    }

    /// <summary>
    /// Starts the counter animation and, when the server balance was read, schedules the first sync
    /// five seconds later.
    /// </summary>
    void ShopStart()
    {
        UpdateNumber();
        if (receiveOnlineCoins)
        {
            updateTime = 5;
            updateDelay = true;
        }
        updateShop = true;
    }

    void ShopUpdate()
    {
        // Only the abbreviated form has the " coins" suffix; the full form does not.
        coinsText.text = hl ? NumberWithCommas(displayNumber) : AbbreviateNumber(displayNumber) + " coins";
        if (displayNumber > Coins)
        {
            // The speed is twice the gap at the start of each change, so the counter reaches Coins
            // in about half a second; e.g. going from 1000 to 800 moves 400 coins per second.
            if (deltaSpeed == 0)
                deltaSpeed = (displayNumber - Coins) * 2;
            // When less than one frame's step remains, the value snaps to Coins instead of
            // overshooting.
            if (displayNumber - Coins < Time.deltaTime * deltaSpeed)
            {
                displayNumber = Coins;
                return;
            }
            displayNumber -= Time.deltaTime * deltaSpeed;
        }
        else if (displayNumber < Coins)
        {
            if (deltaSpeed == 0)
                deltaSpeed = (Coins - displayNumber) * 2;
            if (Coins - displayNumber < Time.deltaTime * deltaSpeed)
            {
                displayNumber = Coins;
                return;
            }
            displayNumber += Time.deltaTime * deltaSpeed;
        }
        else
        {
            // Reset so the next change computes its own speed.
            deltaSpeed = 0;
        }
    }

    public void H1()
    {
        hl = true;
    }
    public void H2()
    {
        hl = false;
    }
    /// <summary>
    /// Replaces Coins with the locally saved balance.
    /// </summary>
    public void UpdateNumber()
	{
        Coins = CoinSaveSystem.Load();
    }

    public string NumberWithCommas(float num)
    {
        // Uses the current culture's group separator and no decimals; e.g. 1234.6 becomes "1,235"
        // under an English culture.
        return string.Format("{0:n0}", num);
    }
    /// <summary>
    /// Rounds down to one decimal: 1,234,567 gives floor(12.3) / 10 = 1.2M and 1,550 gives 1.5K.
    /// Values below 1000 are rounded to a whole number.
    /// </summary>
    public string AbbreviateNumber(float num)
    {
        if (num >= 1000000)
            return (Mathf.Floor(num / 100000) / 10f).ToString("0.0") + "M";
        if (num >= 1000)
            return (Mathf.Floor(num / 100) / 10f).ToString("0.0") + "K";
        return num.ToString("0");
    }
}
