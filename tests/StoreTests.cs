/*
 * Tests the store screen against the scripted server. StoreScreen builds a menu with a listing
 * request, two category stores and shelf and spacer prefabs, and Push sends a store data script
 * message with a next update time and one gem item. The listing or a cached push fills the stores,
 * shelves and spacers are spawned into the scroll content, and its height follows from those rows.
 * The prestige setter tests cover its development-only activation and its popup on success and on
 * a server error.
 */
using System.Collections.Generic;
using GA;
using GA.Modules.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
    private class Spawned : MonoBehaviour
    {
        /// <summary>
        /// Static, so every spawned clone's name is collected across instances; the shelf test
        /// clears it before counting.
        /// </summary>
        public static List<string> names = new List<string>();

        void Awake()
        {
            names.Add(name);
        }
    }

    private static StoreMenu StoreScreen()
    {
        var menu = new GameObject("StoreMenu").AddComponent<StoreMenu>();
        menu.updateOnStart = true;
        // The listing is requested through this component with the "store_listing" event key.
        menu.gsCallStoreListingEvent = menu.gameObject.AddComponent<GAGSLogEventRequest>();
        menu.gsCallStoreListingEvent.eventKey = "store_listing";
        menu.stores = new StoreManager[2];
        string[] categories = { "gems", "chests" };
        for (int i = 0; i < 2; i++)
        {
            menu.stores[i] = new GameObject(categories[i]).AddComponent<StoreManager>();
            menu.stores[i].category = categories[i];
        }
        menu.scroll = new GameObject("Scroll").AddComponent<ScrollRect>();
        menu.scroll.content = (RectTransform)new GameObject("Content").transform;
        // Starts at width 720 and zero height, so the asserted height comes only from the spawned
        // rows.
        menu.scroll.content.sizeDelta = new Vector2(720, 0);
        menu.shelfContainer = menu.scroll.content;
        menu.shelfPrefab = (RectTransform)new GameObject("Shelf").AddComponent<Spawned>().transform;
        menu.shelfSpacerPrefab = (RectTransform)new GameObject("Spacer").AddComponent<Spawned>().transform;
        // One item per shelf, so each item gets its own shelf.
        menu.itemsPerShelf = 1;
        menu.gemCategoryPosition = 0.25f;
        return menu;
    }

    private static void Push(long nextUpdate, string itemId)
    {
        GameSparks.Api.Messages.ScriptMessage.Listener(new GameSparks.Api.Messages.ScriptMessage(new GameSparks.Core.GSData(
            new Dictionary<string, object>
            {
                { "event", GameSparksListener.DATA_UPDATE_STORE },
                { "data", new Dictionary<string, object>
                    {
                        { "next_update", nextUpdate },
                        { "items", new List<object> { new Dictionary<string, object> { { "id", itemId }, { "category", "gems" } } } }
                    }
                }
            })));
    }

    [Fact]
    public void TheStoreRequestsItsListingAndFillsItsShelvesFromThePush()
    {
        Boot.Start();
        Host.Run(10f);
        // A next update of 0 is already past; the menu still requests the listing, and the gems
        // store ends with the listing's two items rather than this one.
        Push(0, "expired");
        var menu = StoreScreen();
        Spawned.names.Clear();
        Host.Run(0.5f);

        Assert.Equal(2, menu.stores[0].ItemCount);
        Assert.Equal("chest_wood", menu.stores[1].items[0].id);
        // Three shelves (two gem items and one chest item at one per shelf) and three spacers
        // spawn in this order, and the content height becomes 3 × 140 + 3 × 540 = 2040 while the
        // width stays 720.
        Assert.Equal(new[] { "Spacer(Clone)", "Shelf(Clone)", "Spacer(Clone)", "Shelf(Clone)", "Shelf(Clone)", "Spacer(Clone)" }, Spawned.names);
        Assert.Equal(new Vector2(720, 3 * 140 + 3 * 540), menu.scroll.content.sizeDelta);
        Assert.Equal(4, MetaCloud.chestTierInfo.items[1].dropCount);

        // Jumping to gems sets the vertical position to the configured 0.25.
        menu.SetPositionToCategory("gems");
        Assert.Equal(0.25f, menu.scroll.verticalNormalizedPosition);

        Push(0, "again");
        // After a second push, the container's private children list holds four entries and every
        // one is active.
        var shelves = Scene.Private<List<Transform>>(menu.shelfContainer, "children");
        Assert.Equal(4, shelves.Count);
        Assert.All(shelves, shelf => Assert.True(shelf.gameObject.activeSelf));
    }

    [Fact]
    public void CachedStoreDataIsShownUntilItsNextUpdate()
    {
        Boot.Start();
        Host.Run(10f);
        // ToFileTimeUtc counts 100-nanosecond intervals since 1601 UTC; one hour ahead makes the
        // pushed data current.
        Push(System.DateTime.UtcNow.AddHours(1).ToFileTimeUtc(), "cached");

        var menu = StoreScreen();
        Host.Step(Host.FrameTime);
        // One frame shows the cached item; after 1.5 s the gems store holds the listing's two
        // items.
        Assert.Equal("cached", menu.stores[0].items[0].id);

        Host.Run(1.5f);
        Assert.Equal(2, menu.stores[0].ItemCount);
    }

    private static SetPrestigeDev PrestigeSetter()
    {
        var setter = new GameObject("SetPrestigeDev").AddComponent<SetPrestigeDev>();
        setter.popUp = new GameObject("popup");
        setter.setPrestige = new GameObject("input").AddComponent<Text>();
        // One frame runs Start: in the default mode the setter ends inactive, while in Development
        // mode it stays active with its popup hidden.
        Host.Step(Host.FrameTime);
        return setter;
    }

    [Fact]
    public void ThePrestigeSetterIsForDevelopmentBuildsAndKeepsItsPopupOpenOnErrors()
    {
        Boot.Start();
        Host.Run(10f);
        Assert.False(PrestigeSetter().gameObject.activeSelf);

        GameManager.Get.prodInfo.devMode = ProductionInfo.DevMode.Development;
        var setter = PrestigeSetter();
        Assert.True(setter.gameObject.activeSelf);
        Assert.False(setter.popUp.activeSelf);

        // Opening the popup, entering 1500 and confirming succeeds, so the popup is closed again
        // after a frame.
        setter.onClickPrestige();
        setter.setPrestige.text = "1500";
        setter.setPrestigeClick();
        Host.Step(Host.FrameTime);
        Assert.False(setter.popUp.activeSelf);

        var errors = Boot.Record(setter, "GAMESPARKS_ERROR");
        var document = Boot.Document();
        // Without the setPrestige_dev event the confirm fails, posting one GAMESPARKS_ERROR and
        // leaving the popup open until cancelClick closes it.
        document["events"].AsObject().Remove("setPrestige_dev");
        GameSparks.Core.GSServer.Load(document.ToJsonString());
        setter.onClickPrestige();
        setter.setPrestigeClick();
        Host.Step(Host.FrameTime);
        Assert.True(setter.popUp.activeSelf);
        Assert.Single(errors);

        setter.cancelClick();
        Assert.False(setter.popUp.activeSelf);
    }
}
