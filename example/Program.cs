// The host's part, which Unity's scene and engine do in the game: builds the scene in code, turns each
// typed word into the click it stands for, runs frames until nothing is pending and prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using com.calroRix.VkUnityPlugin;

static class Program {
    /// <summary>
    /// Root of every object that Make builds without a parent. Print starts from it. It stays
    /// inactive while Main wires the components, which holds back every Awake and OnEnable until
    /// the wiring is done.
    /// </summary>
    static readonly GameObject scene = new GameObject("scene");

    /// <summary>
    /// Creates an object under parent, or under the scene root when parent is null, so every object
    /// shows up in Print. The parent is set before SetActive because SetActive checks whether the
    /// parent is active.
    /// </summary>
    static GameObject Make(string name, GameObject parent, bool active = true) {
        GameObject g = new GameObject(name);
        g.transform.parent = (parent ?? scene).transform;
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Adds a TextMesh, whose text Print shows in quotes.
    /// </summary>
    static TextMesh Label(string name, GameObject parent, string text) {
        TextMesh label = Make(name, parent).AddComponent<TextMesh>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Adds a ShowPanel that ends at panel and starts at (0, -10, 0). Its curve goes from 1 at time
    /// 0 to 0 at time 1, as AnimationCurve.Linear builds it. The host and the panel may be the same
    /// object.
    /// </summary>
    static ShowPanel Slider(GameObject on, GameObject panel) {
        ShowPanel slider = on.AddComponent<ShowPanel>();
        slider.obj_finish = panel;
        slider.startPos = new Vector3(0, -10, 0);
        slider.moveCurve = AnimationCurve.Linear(0, 1, 1, 0);
        return slider;
    }

    static void Main(string[] args) {
        // The first argument is the base address for both the API and the login, defaulting to a
        // local server on port 5080. The second argument names the PlayerPrefs file.
        string server = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";
        // Loaded before any component reads PlayerPrefs, so the labels below and the saved token
        // both see the stored values.
        PlayerPrefs.UseFile(args.Length > 1 ? args[1] : "prefs.json");
        // HttpClient instances that keep the default proxy send their requests through the server
        // as well.
        HttpClient.DefaultProxy = new WebProxy(server);
        // While the root is inactive, AddComponent wakes nothing. Fields such as Db and
        // Notification are therefore set before any Awake or OnEnable reads them.
        scene.SetActive(false);

        GameObject vk = Make("vk", null);
        // VkApi's Awake finds VkSettings and Downloader with GetComponent, so both must sit on
        // this same object.
        VkSettings settings = vk.AddComponent<VkSettings>();
        settings.appId = "1";
        // VkApi.Call appends the method path to apiUrl, and Login appends its query to authUrl.
        settings.apiUrl = server + "/method/";
        settings.authUrl = server + "/authorize";
        vk.AddComponent<Downloader>();
        vk.AddComponent<VkApi>();
        GlobalErrorHandler errors = vk.AddComponent<GlobalErrorHandler>();
        errors.Notification = vk.AddComponent<Notification>();
        // Starts inactive, so "ok" and "cancel" are refused until the message box object becomes
        // active.
        GameObject box = Make("message box", null, false);
        errors.Notification.MessageBox = box.AddComponent<VKYesNoMessageBox>();
        errors.Notification.MessageBox.Message = Make("message", box).AddComponent<Text>();

        GameObject game = Make("game", null);
        db_fun db = game.AddComponent<db_fun>();
        Control_Frukt round = game.AddComponent<Control_Frukt>();
        round.Db = db;
        VkMainController main = game.AddComponent<VkMainController>();
        main.Db = db;
        // The labels start from the saved money and the saved best score, both 0 when nothing is
        // stored.
        main.Apples = Label("apples", game, db.f_Get_Money().ToString());
        main.Score = Label("score", game, db.f_Get_Total().ToString());

        GameObject loginPanel = Make("login panel", null);
        loginPanel.AddComponent<LoginPanelClose>();
        LoginButtonController loginButton = loginPanel.AddComponent<LoginButtonController>();
        // The cancel button sits in a login window inside the login panel, so hiding the panel
        // also takes the button off the screen for the click check.
        VKLoginWindowCancelButton cancel = Make("cancel", Make("login window", loginPanel)).AddComponent<VKLoginWindowCancelButton>();
        TestButton testButton = Make("test button", null).AddComponent<TestButton>();

        GameObject menu = Make("menu", null);
        menu.AddComponent<NavigatedtoMenuEvent>();
        GameObject motivation = Make("login motivation", null);
        GameObject motivationWindow = Make("login motivation window", motivation, false);
        LoginMotivation motivate = motivation.AddComponent<LoginMotivation>();
        motivate.VkLoginMotivationPanel = Slider(motivation, motivationWindow);
        // Five hidden tabs, named "menu tab 1" to "menu tab 5".
        motivate.menutab = Enumerable.Range(1, 5).Select(i => Make("menu tab " + i, menu, false)).ToArray();
        motivate.vkmain = Make("vk main", menu, false);

        GameObject userPanel = Make("user panel", null, false);
        // The user panel slides itself: the ShowPanel's host and target are the same object.
        Slider(userPanel, userPanel);
        CurrentUserPanelLogic user = userPanel.AddComponent<CurrentUserPanelLogic>();
        user.image = Make("avatar", userPanel).AddComponent<SpriteRenderer>();
        // A named sprite prints as its name, here [unknown user].
        user.uknownUser = new Sprite { name = "unknown user" };
        user.UserName = Label("first name", userPanel, "");
        user.UserLastName = Label("last name", userPanel, "");
        user.button = Make("user button", userPanel);
        // Print reads the tk2dSprite of any object that has a tk2dButton, so the button needs both
        // components.
        user.button.AddComponent<tk2dSprite>();
        user.button.AddComponent<tk2dButton>();
        LogoutButtonController logout = userPanel.AddComponent<LogoutButtonController>();
        main.CurrentUserPanel = userPanel;

        GameObject groupsPanel = Make("groups panel", null, false);
        VkGroupsLogic groups = groupsPanel.AddComponent<VkGroupsLogic>();
        groups.FruitBtn = Make("fruit group", groupsPanel);
        Label("label", groups.FruitBtn, "ВСТУПИТЬ");
        groups.VkGamesBtn = Make("vk games group", groupsPanel);
        Label("label", groups.VkGamesBtn, "ВСТУПИТЬ");
        GroupsCloseButton closeGroups = groupsPanel.AddComponent<GroupsCloseButton>();
        main.GroupsPanel = groupsPanel;
        GroupsButtonLogic groupsButton = Make("groups button", menu).AddComponent<GroupsButtonLogic>();
        // The groups panel is both host and target of its ShowPanel, and the groups button keeps
        // that slider.
        groupsButton.GroupsPanel = Slider(groupsPanel, groupsPanel);

        GameObject dialog = Make("friends dialog", null, false);
        GameObject friendPanel = Make("friends", dialog);
        FriendPanelManager friends = friendPanel.AddComponent<FriendPanelManager>();
        friends.uknownUserPhoto = new Sprite { name = "unknown user" };
        friends.pageNubmerDisplay = Make("page", friendPanel).AddComponent<Text>();
        friends.pageNubmerDisplay.text = "1";
        friends.backbtn = Make("back", friendPanel).AddComponent<Button>();
        friends.frwBtn = Make("forward", friendPanel).AddComponent<Button>();
        friends.RefreshButton = Make("refresh", friendPanel).AddComponent<Button>();
        // Filled, in order, with the three cards made after the word table.
        friends.friendCards = new List<Transform>();
        InviteButton invite = Make("invite button", menu).AddComponent<InviteButton>();
        invite.FriendsInviteDialog = dialog.transform;
        OpenFriendPanel open = Make("friends button", menu).AddComponent<OpenFriendPanel>();
        open.friendInviteDialog = dialog;

        // Each typed word names the object that must be on the screen and the action to run with
        // the number typed after the word. Only "record" uses that number. "back-key" only sets
        // Input.keyUp, which the next frame's Update calls see before RunFrame clears it.
        var words = new Dictionary<string, (GameObject where, Action<int> click)> {
            ["login"] = (loginPanel, n => loginButton.onLogin()),
            ["test-login"] = (testButton.gameObject, n => testButton.Login()),
            ["user-button"] = (user.button, n => userPanel.SendMessage(user.button.GetComponent<tk2dButton>().messageName)),
            ["logout"] = (userPanel, n => logout.onClick()),
            ["update-user"] = (userPanel, n => user.UpdateCurrentUser()),
            ["cancel-login"] = (cancel.gameObject, n => cancel.CloseWindow()),
            ["back-key"] = (scene, n => Input.keyUp = KeyCode.Escape),
            ["motivation-hide"] = (motivationWindow, n => motivate.Hide()),
            ["motivation-login"] = (motivationWindow, n => motivate.Login()),
            ["invite"] = (invite.gameObject, n => invite.OpenFriendsWindow()),
            ["open-friends"] = (open.gameObject, n => open.OpenPanel()),
            ["refresh"] = (friends.RefreshButton.gameObject, n => friends.Refresh()),
            ["next"] = (friends.frwBtn.gameObject, n => friends.NextButtonClick()),
            ["back"] = (friends.backbtn.gameObject, n => friends.BackButtonClick()),
            ["close-friends"] = (friendPanel, n => friends.CloseWindow()),
            ["groups"] = (groupsButton.gameObject, n => groupsButton.OnGroupsBtnClick()),
            ["join-fruit"] = (groups.FruitBtn, n => groups.OnFrButtonClick()),
            ["join-vkgames"] = (groups.VkGamesBtn, n => groups.OnVkGamesButtonClick()),
            ["close-groups"] = (groupsPanel, n => closeGroups.CloseWindow()),
            ["menu"] = (menu, n => { menu.SetActive(false); menu.SetActive(true); }),
            ["record"] = (game, n => round.GameOver(n)),
            ["ok"] = (box, n => errors.Notification.MessageBox.OkButtonClicked()),
            ["cancel"] = (box, n => errors.Notification.MessageBox.CancelButtonClicked()),
        };
        // Three friend cards, each with its own pair of words. These keys contain a space, as in
        // "invite-card 2", so they are found by the whole-line lookup.
        for (int n = 1; n <= 3; n++) {
            GameObject card = Make("card " + n, friendPanel);
            InviteLogic friendCard = card.AddComponent<InviteLogic>();
            friendCard.CardNumber = n;
            friendCard.i = Make("photo", card).AddComponent<Image>();
            friendCard.FriendName = Make("name", card).AddComponent<Text>();
            friends.friendCards.Add(card.transform);
            // friendCard is declared inside the loop, so each closure keeps its own card.
            words["invite-card " + n] = (card, i => friendCard.Invite());
            words["notify-card " + n] = (card, i => friendCard.SendNotificationToAdmin());
        }

        // Waking happens here, in tree order: each active component gets Awake, then OnEnable. The
        // first frame of Settle then calls Start.
        scene.SetActive(true);
        Settle();
        string line;
        // Ends at the end of input, on "quit", or once something calls Application.Quit.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit" && !Application.quitRequested) {
            // Splits on single spaces. "record  500" with two spaces gives an empty second part,
            // so number falls back to 0.
            string[] parts = line.Trim().Split(' ');
            // For example, "record 500" gives 500. A missing or non-numeric second part gives 0.
            int number = parts.Length > 1 && int.TryParse(parts[1], out int parsed) ? parsed : 0;
            // The whole line is tried first, for keys that contain a space. Otherwise the first
            // part is used, so "record 500" finds "record".
            if (!words.TryGetValue(line.Trim(), out var word) && !words.TryGetValue(parts[0], out word)) {
                Console.WriteLine("> " + line + ": no such word");
                continue;
            }
            Console.WriteLine("> " + line);
            // The click runs only when its object is active in the hierarchy and any Button on
            // that same object is enabled. A Button on a parent is not checked.
            if (word.where.activeInHierarchy && (word.where.GetComponent<Button>()?.enabled ?? true)) {
                word.click(number);
            } else {
                Console.WriteLine("(not on the screen)");
            }
            // Runs frames and prints after every known word, even when its click was refused.
            Settle();
        }
    }

    // Frames until no request is pending and the panels have slid (10 seconds at most), then the screen.
    static void Settle() {
        // A wall-clock limit, so a coroutine that never ends stops the wait after 10 seconds.
        DateTime deadline = DateTime.Now.AddSeconds(10);
        int frame = 0;
        // At least 60 frames run, which is 1.2 s of game time at the 0.02 s Time.deltaTime. After
        // that, frames continue while RunFrame reports a pending coroutine. Using | rather than ||
        // makes ++frame run on every pass.
        while ((MonoBehaviour.RunFrame() | ++frame < 60) && DateTime.Now < deadline) {
            Thread.Sleep(1);
        }
        Print(scene, "");
        // openedURLs is never cleared, so this line lists every URL opened since start, not only
        // those opened after the last word.
        if (Application.openedURLs.Count > 0) Console.WriteLine("opened: " + string.Join(", ", Application.openedURLs));
        if (Application.quitRequested) Console.WriteLine("quit asked");
        Console.WriteLine();
    }

    /// <summary>
    /// Prints depth first, indenting two more spaces per level. A child that is inactive itself is
    /// skipped along with its whole subtree.
    /// </summary>
    static void Print(GameObject g, string indent) {
        List<string> shown = new List<string> { g.name };
        if (g.GetComponent<TextMesh>() != null) shown.Add("\"" + g.GetComponent<TextMesh>().text + "\"");
        if (g.GetComponent<Text>() != null) shown.Add("\"" + g.GetComponent<Text>().text + "\"");
        if (g.GetComponent<SpriteRenderer>() != null) shown.Add(Picture(g.GetComponent<SpriteRenderer>().sprite));
        if (g.GetComponent<Image>() != null) shown.Add(Picture(g.GetComponent<Image>().sprite));
        if (g.GetComponent<tk2dButton>() != null) shown.Add(g.GetComponent<tk2dButton>().messageName + ", sprite " + g.GetComponent<tk2dSprite>().spriteId);
        // A Button is shown only when it is disabled.
        if (g.GetComponent<Button>() != null && !g.GetComponent<Button>().enabled) shown.Add("(disabled)");
        Console.WriteLine(indent + string.Join(" ", shown));
        foreach (Transform child in g.transform) {
            if (child.gameObject.activeSelf) Print(child.gameObject, indent + "  ");
        }
    }

    /// <summary>
    /// A sprite without a name, such as one made by Sprite.Create, prints "photo" followed by its
    /// texture bytes read as UTF-8 text.
    /// </summary>
    static string Picture(Sprite sprite) {
        if (sprite == null) return "[no picture]";
        return "[" + (sprite.name ?? "photo " + Encoding.UTF8.GetString(sprite.texture.EncodeToJPG())) + "]";
    }
}
