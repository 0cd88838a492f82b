/*
 * Exercises the bulletin board: a panel turns server posts into boxes, each box fills its linked
 * display items from a post, and a popup handler shows popup posts after a delay. A box's item
 * links are a private list of a non-public nested type, so PostBox and Linked build and read them
 * by reflection. Each test boots with an extra post p0 whose prefab name has no registered prefab.
 * Only the News prefab is registered, and the panel is then expected to hold exactly one box.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using DoozyUI;
using GA.Social.Bulletin;
using Prirofen.Gamesparks.Modules.Bulletin;
using Prirofen.Social.Bulletin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BulletinTests
{
    // A BulletinBox whose items are linked by uiId, as a post prefab or a popup window holds it.
    private static BulletinBox PostBox(string name)
    {
        // Links use the child objects' names as ids, so Linked finds them as "title" and "banner";
        // the banner looks up its sprites under UI/Collections.
        var box = new GameObject(name).AddComponent<BulletinBox>();
        var title = Scene.Add<BulletinText>(box, "title");
        var banner = Scene.Add<BulletinImage>(box, "banner");
        banner.resourceLocation = "UI/Collections";
        var linkType = typeof(BulletinBox).GetNestedType("DisplayItemReference", BindingFlags.NonPublic);
        var links = (IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(linkType));
        foreach (var item in new BulletinDisplayItem[] { title, banner })
        {
            var link = System.Activator.CreateInstance(linkType);
            linkType.GetField("itemId").SetValue(link, item.name);
            linkType.GetField("displayItem").SetValue(link, item);
            links.Add(link);
        }
        typeof(BulletinBox).GetField("displayItemLinks", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(box, links);
        return box;
    }

    private static void Prefab(string path)
    {
        // Registers a built box as the prefab the board loads by name under UI/Bulletin.
        Resources.Register("UI/Bulletin/" + path, PostBox(path).gameObject);
    }

    private static BulletinPanel Board()
    {
        Boot.Start(doc => doc["events"]["retrieve_player_bundle"]["bundle"]["bulletin_posts"].AsArray().Insert(0,
            JsonNode.Parse("{ \"postId\": \"p0\", \"prefabName\": \"Missing\", \"postType\": 0, \"category\": \"news\", \"displayItems\": [], \"actions\": [] }")));
        Host.Run(10f);
        Scene.Icons("Wolf");
        Prefab("News");
        var board = new GameObject("BulletinPanel").AddComponent<BulletinPanel>();
        board.categories = new List<string> { "news" };
        Scene.Fill(board);
        Host.Step(Host.FrameTime);
        return board;
    }

    private static BulletinBox Box(BulletinPanel board)
    {
        // Single throws unless the panel holds exactly one box, which is how the tests check that
        // only one post produced a box.
        return Scene.Private<List<BulletinBox>>(board, "postList").Single();
    }

    // The display item the box links under that id.
    private static T Linked<T>(BulletinBox box, string itemId) where T : Component
    {
        // Reads the private link list back; Single throws if no link, or more than one, has that
        // id.
        var links = (IList)typeof(BulletinBox).GetField("displayItemLinks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
        var link = links.Cast<object>().Single(l => (string)l.GetType().GetField("itemId").GetValue(l) == itemId);
        return ((Component)link.GetType().GetField("displayItem").GetValue(link)).GetComponent<T>();
    }

    private static DisplayItem Item(string uiId, string content)
    {
        return new DisplayItem { uiId = uiId, content = content };
    }

    [Fact]
    public void TheBoardListsItsPostsAndRebuildsOnUpdates()
    {
        var board = Board();
        var box = Box(board);
        Assert.Equal("A new season starts!", Linked<Text>(box, "title").text);
        Assert.Equal("Wolf", Linked<Image>(box, "banner").sprite.name);

        // The post is edited, then all posts are re-imported by serialising each with JsonUtility
        // and reading it back through MiniJSON into GSData, the shape ImportPosts takes.
        var post = BulletinModule.Posts[1];
        post.displayItems = new List<DisplayItem> { Item("title", "Plain words"), Item("banner", "mounts_level_gauge") };
        BulletinModule.ImportPosts(BulletinModule.Posts.Select(p => new GameSparks.Core.GSData(
            (Dictionary<string, object>)MiniJSON.Json.Deserialize(JsonUtility.ToJson(p)))).ToList());
        // Unity's overloaded == reports a destroyed object as null, so this checks that the import
        // destroyed the old box; Assert.Null would not see it.
        Assert.True(box == null);
        box = Box(board);
        Assert.Equal("Plain words", Linked<Text>(box, "title").text);
        Assert.Equal("mounts_level_gauge", Linked<Image>(box, "banner").sprite.name);

        // An item set while its object is inactive, before Awake has run.
        var hidden = new GameObject("hidden");
        hidden.SetActive(false);
        var image = hidden.AddComponent<BulletinImage>();
        // SetItem on an inactive object, with enabled false, must still set the sprite.
        image.SetItem(new DisplayItem { content = "Wolf", enabled = false });
        Assert.Equal("Wolf", image.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void TextFollowsTheLanguageMapAndButtonsRunTheirActions()
    {
        var board = Board();
        var box = Box(board);
        var post = BulletinModule.Posts.Single(p => p.postId == "p1");
        I2.Loc.LocalizationManager.CurrentLanguageCode = "fr";
        // Content that is a JSON language map picks the entry for the current language code, so fr
        // gives Salut; the code is set back to en and the real post restored afterwards.
        box.Init(new BulletinPost { displayItems = new List<DisplayItem> { Item("title", "{\"en\":\"Hi\",\"fr\":\"Salut\"}") } });
        Assert.Equal("Salut", Linked<Text>(box, "title").text);
        I2.Loc.LocalizationManager.CurrentLanguageCode = "en";
        box.Init(post);

        var output = Boot.Output();
        // The captured console shows which URL the action opened.
        box.ButtonClicked("more");
        Assert.Contains("Application.OpenURL https://example.com/season", output.ToString());
        // The ok action only marks the post hidden; it stays in Posts until the next frame removes
        // it.
        box.ButtonClicked("ok");
        Assert.True(post.hide);
        Assert.Contains(post, BulletinModule.Posts);
        Host.Step(Host.FrameTime);
        Assert.DoesNotContain(post, BulletinModule.Posts);
    }

    [Fact]
    public void PopupPostsOpenAfterTheDelayShowTheirPostAndActOnIt()
    {
        Board();
        // A second box is built as the popup window PopupOffer with a PopupObserver, and a
        // PopupShop window's observer records what it is opened with.
        var box = PostBox("PopupOffer");
        box.gameObject.AddComponent<UIElement>().elementName = "PopupOffer";
        box.popup = box.gameObject.AddComponent<PopupObserver>();
        var shop = new GameObject("PopupShop").AddComponent<UIElement>();
        shop.elementName = "PopupShop";
        var opened = new List<object>();
        shop.gameObject.AddComponent<PopupObserver>().onOpenEvent = opened.Add;
        var handler = new GameObject("BulletinPopupHandler").AddComponent<BulletinPopupHandler>();
        // Worked numbers: with a 2 s delay the popup is still hidden at 1.5 s and filled at 2.5 s.
        handler.delay = 2f;
        Host.Run(1.5f);
        Assert.False(box.GetComponent<UIElement>().isVisible);
        Host.Run(1f);
        Assert.Equal("Double gold weekend", Linked<Text>(box, "title").text);

        var offer = BulletinModule.Posts.Single(p => p.postId == "p2");
        // The shop action opens PopupShop with "gems"; claim marks the offer hidden, and it leaves
        // Posts one frame later.
        box.ButtonClicked("shop");
        Assert.Equal(new object[] { "gems" }, opened);
        box.ButtonClicked("claim");
        Assert.True(offer.hide);
        Host.Step(Host.FrameTime);
        Assert.DoesNotContain(offer, BulletinModule.Posts);
        // With both windows hidden, three more seconds pass without the popup showing again.
        new[] { box.GetComponent<UIElement>(), shop }.ToList().ForEach(window => window.Hide(true));
        Host.Run(3f);
        Assert.False(box.GetComponent<UIElement>().isVisible);
    }
}
