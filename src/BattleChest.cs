/*
 * Drives one chest slot on the battle screen. It reads the player's chest list from cloud data,
 * picks the entry at index, and toggles the unlock button, countdown, gem price and open button to
 * match that chest's state. Start registers for the chest claim and timer start events and then
 * calls Init. Each event handler re-runs Init, so every slot refreshes when any chest changes.
 * Init and Update both hand off to timerCheck, which turns the countdown text on screen into
 * either a redeemable state or a gem price of one gem per started quarter hour.
 */
using System.Collections.Generic;
using UnityEngine;
using GA;
using GA.UI;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;
using UnityEngine.UI;
using System;


public class BattleChest : MonoBase {

    // Index for which chest to show on screen
    public int index;


    public Text timerText;
    public Image ChestImage;
    public Sprite ChestSilver, ChestGold, ChestPlatinum;
    public bool redeemable = false;


    public bool locked = true;
    /// <summary>
    /// Set when some chest has a running timer; timerCheck then shows a gem price instead of the
    /// Unlock button on chests without a timer.
    /// </summary>
    public bool anotherChestCountingDown = false;

    // The Chest Sitting in the Field Waiting for Player to Unlock!
    public GameObject unityChest;

    public GameObject ChestTimer;

    // Green Gem Object parent and children
    public GameObject PayToOpenGreenObj;
    public GameObject PayToOpenOpen;

    // Gem price object
    public GameObject PayToOpenPrice;
    public GameObject Unlock;
    public GameObject PriceText;
    public Text priceText;

    // Chest Timer component script attached
    public ChestTimer chestTimer;

    // Battle Chest array of chests
    public static List<object> playerBattleChests;
    public BattleChestItem chest;

    // Time Score Variables
    public string timerString;
    public double timerSeconds;
    public double timerMinutes;
    // price of gems to open chest
    public int gemPrice;

    protected override void Start() {
        base.Start();

        // The tutorial scene skips all setup, which leaves priceText unassigned; Update checks the
        // scene again for the same reason.
        if (SceneManager.GetActiveScene().name == "Tutorial")
            return;

        priceText = PriceText.GetComponent<Text>();

        AddListener("CHEST_CLAIM", OnOpen);
        AddListener("CHEST_START_TIMER", OnUnlock);

        Init(index, PayToOpenOpen, PayToOpenPrice, unityChest, ChestImage);
    }
    // Update is called once per frame
    public void Update() {
        if (SceneManager.GetActiveScene().name == "Tutorial")
            return;

        //set price text to red if player doesnt have the gems
        if (!string.IsNullOrEmpty(priceText.text)) {
            if (PlayerCloud.GetCurrency("Gems") < int.Parse(priceText.text))
                priceText.color = new Color(1, 0, 0);
            else
                priceText.color = new Color(1, 1, 1);
        }

        //while the chest timer is running
        if (!locked) {
            timerCheck(chest, timerString, timerSeconds, timerMinutes, timerText, ChestTimer, PriceText, PayToOpenOpen, PayToOpenPrice, Unlock, redeemable, locked);
        }

    }

    private void OnOpen(EventInfo info) {
        // The chest index only travels in the fifth argument; any other argument count yields -1,
        // which matches no slot, so every slot just refreshes.
        int chestIndex = (info.Count == 5) ? info.Get<int>(4) : -1;

        if (chestIndex == index) {
            if (unityChest != null) {
                unityChest.SetActive(false);
            }
        } else {
            // Another chest was claimed, so the flag is cleared before Init recomputes it from the
            // fresh array.
            anotherChestCountingDown = false;
            Init(index, PayToOpenOpen, PayToOpenPrice, unityChest, ChestImage);
        }
    }
    private void OnUnlock(EventInfo info) {
        int chestIndex = info.Get<int>(0);
        // Set before Init, which clears it again if this slot's own chest is the one now counting
        // down.
        anotherChestCountingDown = true;

        PayToOpenPrice.SetActive(true);
        Unlock.SetActive(false);

        if (chestIndex != index) {
            Debug.Log("ONUNLOCK: chest in here: " + chest.chestTier);
            // Uses the chest loaded by the previous Init, before the refresh below replaces it.
            PriceText.GetComponent<Text>().text = chest.GetGemCostRemaining().ToString();
                                
            Init(index, PayToOpenOpen, PayToOpenPrice, unityChest, ChestImage);
        }else {
            ChestTimer.SetActive(true);

            Init(index, PayToOpenOpen, PayToOpenPrice, unityChest, ChestImage);
        }
    }


    public void Init(int chestIndex, GameObject PayToOpenOpen, GameObject PayToOpenPrice, GameObject unityChest, Image chestImg) {
        playerBattleChests = PlayerCloud.GetBattleChestArray();
        chest = CloudTools.GetObject<BattleChestItem>((Dictionary<string, object>)playerBattleChests[chestIndex]);

        // Opened chests hide their field object and skip all UI work; without a field object the
        // method carries on.
        if (chest != null && chest.isOpened && unityChest != null) {
            unityChest.SetActive(false);
            return;
        }

        // Runs once on the freshly loaded chest with the old flags, and again at the end once the
        // flags are recomputed.
        timerCheck(chest, timerString, timerSeconds, timerMinutes, timerText, ChestTimer, PriceText, PayToOpenOpen, PayToOpenPrice, Unlock, redeemable, locked);

        foreach (var battleChestObj in playerBattleChests) {    
            BattleChestItem battleChest = CloudTools.GetObject<BattleChestItem>((Dictionary<string, object>)battleChestObj);
            // -1 marks a chest with no timer started; this loop also counts this slot's own chest,
            // which the check after the loop undoes.
            if (battleChest.openDateTime != -1) {
                Debug.Log("a chests timer was not -1: " + battleChest.chestTier);
                anotherChestCountingDown = true;
            }
        }

        if(chest.openDateTime != -1) {
            locked = false;
            anotherChestCountingDown = false;
            ChestTimer.SetActive(true);
        }

        SetImage(chestImg);

        PayToOpenOpen.SetActive(false);
        PayToOpenPrice.SetActive(true);

        // Hands the index to the timer component, whose displayed text timerCheck reads back.
        chestTimer.startChestTimer(chestIndex);

        timerCheck(chest, timerString, timerSeconds, timerMinutes, timerText, ChestTimer, PriceText, PayToOpenOpen, PayToOpenPrice, Unlock, redeemable, locked);
    }

    /// <summary>
    /// Set the sprite of the chest image 
    /// </summary>
    /// <param name="chestImg"></param>
    public void SetImage(Image chestImg) {
        // An unrecognized tier leaves the current sprite in place.
        if (chest.chestTier == "ChestSilver") {
            chestImg.sprite = ChestSilver;
        }
        if (chest.chestTier == "ChestGold") {
            chestImg.sprite = ChestGold;
        }
        if (chest.chestTier == "ChestPlatinum") {
            chestImg.sprite = ChestPlatinum;
        }
    }

    public void openBattleChestPopUp() {
        Notification.Post("BUTTON_GROUP_DISABLE", new object[] { "screenbattle" });

        float currChestPosX = gameObject.transform.position.x;

        // The popup receives the slot index, whether another chest is counting down, and this
        // slot's x position.
        MonoSingleton<DoozyHelper>.Get.ShowModalWindow("PopupMiniChestTimerUnlock", new BattleChestPopUp.MiniChestBundle(index, anotherChestCountingDown, currChestPosX));
    }

    public void timerCheck(BattleChestItem chest, string timerString, double timerSeconds, double timerMinutes, Text timerText,
        GameObject ChestTimer, GameObject priceText, GameObject PayToOpenOpen, GameObject PayToOpenPrice, GameObject Unlock, bool redeemable, bool locked) {

        //if this chest has started a timer
        if (chest.openDateTime != -1) {
            Unlock.SetActive(false);
            //check if this chest timer is at 0, can rwded it
            timerString = timerText.GetComponent<Text>().text;

            try {
                timerSeconds = TimeSpan.Parse(timerString).TotalSeconds;
            } catch {
                // Text that TimeSpan cannot parse, such as an empty string before the timer
                // writes, leaves the UI unchanged this frame.
                return;
            }

            if (PayToOpenGreenObj != null)
                PayToOpenGreenObj.SetActive(true);

            // Time is up, so the countdown and price are hidden and the open button is shown.
            if (timerSeconds <= 0) {
                redeemable = true;
                ChestTimer.SetActive(false);
                PayToOpenOpen.SetActive(true);
                PayToOpenPrice.SetActive(false);
            } else {
                timerMinutes = TimeSpan.Parse(timerString).TotalMinutes;

                // One gem per started 15 minutes: a timer reading 01:20:30 is 80.5 minutes, 80.5 /
                // 15 = 5.37, rounded up to 6. The text is only written when the value changes.
                if (priceText.GetComponent<Text>().text != Math.Ceiling(timerMinutes / 15).ToString()) {
                    priceText.GetComponent<Text>().text = Math.Ceiling(timerMinutes / 15).ToString();
                }
            }
        } else {

            //if no other chest has a timer counting down 
            if (!anotherChestCountingDown) {
                ChestTimer.SetActive(false);
                Unlock.SetActive(true);
                PayToOpenOpen.SetActive(false);
                PayToOpenPrice.SetActive(false);
            } else {

                if (chest.openDateTime == -1) {
                    Unlock.SetActive(false);
                    ChestTimer.SetActive(false);
                    if (PayToOpenGreenObj != null)
                        PayToOpenGreenObj.SetActive(false);
                    PayToOpenPrice.SetActive(true);
                    // Full default duration at four gems per hour, rounded up: a 3 hour tier costs
                    // 12 gems.
                    priceText.GetComponent<Text>().text = Math.Ceiling(MetaCloud.getChestDefaultTimerHoursByTier(chest.chestTier) * 4).ToString();
                } else {
                    if (PayToOpenGreenObj != null)
                        PayToOpenGreenObj.SetActive(true);
                }
                
            }
        }
    }
}
