/*
 * Drives the example game end to end against an in-memory VkServer. Each test instance starts its
 * own server on a free port and picks a fresh temporary prefs file. PlayIn then launches the game
 * as a separate dotnet process, passing the server address and prefs path, writes the words to its
 * standard input and cuts its output into screens at each prompt. Between runs, tests reach into
 * the server's public log, tokens, scores and users to change or check what the next run sees.
 * Because every run in one test shares the prefs file, a later run starts as a returning player.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Xunit;

// Each test plays the example (one scene per process) against its own stand-in server, as a player
// would: words in, screens out.
public class Jobs : IDisposable {
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own users, tokens and
    /// scores.
    /// </summary>
    readonly VkServer server = new VkServer();
    readonly WebApplication app;
    /// <summary>
    /// All Play calls in one test share this file, so a login saved by one run is still there for
    /// the next; Dispose deletes it.
    /// </summary>
    readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

    public Jobs() {
        // Port 0 lets the system choose a free port, and app.Urls then gives the address that
        // PlayIn passes to the game.
        app = server.Start("http://127.0.0.1:0");
    }

    public void Dispose() {
        app.StopAsync().Wait();
        File.Delete(prefs);
    }

    // Plays the words in a new process: the screen at start, then the screen after each word.
    string[] PlayIn(string language, params string[] words) {
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8 };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        start.ArgumentList.Add(app.Urls.First());
        start.ArgumentList.Add(prefs);
        start.Environment["LC_ALL"] = language;
        using Process game = Process.Start(start);
        // Every word is written up front and the input is then closed, so after the last word the
        // game reaches end of input.
        game.StandardInput.Write(string.Join("\n", words) + "\n");
        game.StandardInput.Close();
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        // Screen 0 is what appears at start and screen i follows word i; for example,
        // Play("login", "logout") returns three screens.
        return output.Split("\n> ");
    }

    string[] Play(params string[] words) { return PlayIn("en_US.UTF-8", words); }

    /// <summary>
    /// The user panel as it shows the seeded user after login; the Guest text below is the same
    /// panel with no one signed in, and the two differ in button label and sprite number.
    /// </summary>
    const string LoggedIn = "first name \"Иван\"\n    last name \"Петров\"\n    user button Logout, sprite 36";
    const string Guest = "first name \"Гость\"\n    last name \"Бананович\"\n    user button Login, sprite 35";

    [Theory]
    [InlineData("login"), InlineData("test-login"), InlineData("user-button")]
    public void LogsIn(string word) {
        string[] screens = Play(word);
        Assert.Contains(Guest, screens[0]);
        Assert.Contains(LoggedIn, screens[1]);
        Assert.Contains("avatar [photo /1.jpg]", screens[1]);
        Assert.DoesNotContain("login panel", screens[1]);
    }

    [Fact]
    public void LogsOutThenTheSameButtonLogsIn() {
        string[] screens = Play("login", "logout", "logout");
        Assert.Contains(Guest, screens[2]);
        Assert.Contains(LoggedIn, screens[3]);
    }

    [Fact]
    public void ReturningPlayerGetsCardScoreAndBonusOnce() {
        Assert.Contains("apples \"5000\"", Play("login")[1]);
        // Viewer "1" is the signed-in user, so the next run, which gets no words, reads 700 from
        // the score server while it starts.
        server.scores["1"] = 700;
        string screen = Play()[0];
        Assert.Contains(LoggedIn, screen);
        Assert.Contains("avatar [photo /1.jpg]", screen);
        Assert.Contains("score \"700\"", screen);
        Assert.Contains("apples \"5000\"", screen);
        Assert.Contains("/__utm.gif", server.log);
        // The log covers both runs, so this checks that the photo was requested only once, even
        // though both runs show it.
        Assert.Single(server.log, "/1.jpg");
    }

    [Fact]
    public void ZeroServerScorePushesLocalTotal() {
        Play("login", "record 300");
        // With no entry the server answers "0", which should make the next start send the local
        // total of 300.
        server.scores.Clear();
        Play();
        Assert.Equal(300, server.scores["1"]);
    }

    [Fact]
    public void ServerForgettingTheTokenLogsOut() {
        Play("login");
        // The saved token no longer maps to a user, so every API call fails with error 5 and the
        // game must fall back to Guest.
        server.tokens.Clear();
        Assert.Contains(Guest, Play()[0]);
    }

    [Fact]
    public void RefreshesCardAndHidesItWhenLoggedOut() {
        Play("login");
        server.users[0]["first_name"] = "Иоанн";
        string[] screens = Play("update-user", "logout", "update-user");
        Assert.Contains("first name \"Иоанн\"", screens[1]);
        Assert.DoesNotContain("user panel", screens[3]);
    }

    [Fact]
    public void NewRecordGoesToScoreServer() {
        Play("login", "record 300", "record 100");
        // The server keeps whatever a put sends, so 300 here means 100 was not sent after it.
        Assert.Equal(300, server.scores["1"]);
    }

    [Fact]
    public void FriendsPanelPagesThroughFriends() {
        string[] screens = Play("login", "open-friends", "next", "next", "next", "back", "close-friends");
        Assert.Contains("page \"1\"\n      back (disabled)\n      forward\n      refresh\n      card 1\n        photo [photo /2.jpg]\n        name \"Анна Смирнова\"\n      card 2", screens[2]);
        Assert.Contains("page \"3\"\n      back\n      forward (disabled)\n      refresh\n      card 1\n        photo [photo /8.jpg]\n        name \"Елена Морозова\"\n", screens[4]);
        Assert.DoesNotContain("card 2", screens[4]);
        Assert.Contains("(not on the screen)", screens[5]);
        Assert.Contains("card 3\n        photo [photo /7.jpg]", screens[6]);
        Assert.DoesNotContain("friends dialog", screens[7]);
    }

    [Fact]
    public void InvitedFriendLeavesTheListAndNotificationIsShown() {
        // This test plays without logging in first. The server numbers accepted requests from 1,
        // so a response of 2 means one request was accepted before this one.
        string screen = Play("invite", "invite-card 1", "notify-card 1")[3];
        Assert.Contains("card 1\n        photo [photo /3.jpg]\n        name \"Олег Козлов\"", screen);
        Assert.Contains("card 3\n        photo [photo /5.jpg]\n        name \"Пётр Белов\"", screen);
        Assert.Contains("message \"{\"response\":2}\"", screen);
    }

    [Fact]
    public void QueuedPromptsShowOneAtATimeAndRefusalIsNotified() {
        // The same card twice repeats user, type and name, so the server refuses the second send
        // as a duplicate with error 15, and the game shows that as "Ошибка 15".
        string[] screens = Play("login", "open-friends", "notify-card 2", "notify-card 2", "ok", "cancel");
        Assert.Contains("message \"{\"response\":1}\"", screens[4]);
        Assert.Contains("message \"Ошибка 15: Access denied: this request was already sent.\"", screens[5]);
        Assert.DoesNotContain("message box", screens[6]);
    }

    [Fact]
    public void GroupsPanelJoinsOpensAndCloses() {
        string[] screens = Play("groups", "join-vkgames", "join-vkgames", "close-groups", "groups", "menu");
        Assert.Contains("fruit group\n      label \"ОТКРЫТЬ\"\n    vk games group\n      label \"ВСТУПИТЬ\"", screens[1]);
        Assert.DoesNotContain("user panel", screens[1]);
        Assert.Contains("vk games group\n      label \"ОТКРЫТЬ\"", screens[2]);
        Assert.Contains("opened: https://vk.com/vkgames", screens[3]);
        Assert.Contains(LoggedIn, screens[4]);
        Assert.Contains("groups panel", screens[5]);
        Assert.DoesNotContain("groups panel", screens[6]);
        Assert.Contains("user panel", screens[6]);
    }

    [Fact]
    public void LoginMotivationFollowsSystemLanguage() {
        // LC_ALL sets the game's system language; the next run below uses the default English
        // locale and should not show this window.
        string[] russian = PlayIn("ru_RU.UTF-8", "motivation-login");
        Assert.Contains("login motivation window", russian[0]);
        Assert.Contains(LoggedIn, russian[1]);
        Assert.Contains("menu tab 5\n    vk main", russian[1]);
        string other = Play()[0];
        Assert.DoesNotContain("login motivation window", other);
        Assert.Contains("menu tab 3\n    groups button", other);
    }

    [Fact]
    public void LoginWindowCancelsAndBackKeyQuits() {
        Assert.DoesNotContain("login window", Play("cancel-login")[1]);
        // The back key quits, so "login" is never read and the output holds only the start screen
        // and one more.
        string[] screens = Play("back-key", "login");
        Assert.Contains("quit asked", screens[1]);
        Assert.Equal(2, screens.Length);
    }
}
