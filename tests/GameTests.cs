// One test for each thing the game does, then the rules they rest on: each goes through the
// example's scenes and commands and reads what the scene then shows and stores.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests that drive the game only through text commands sent to Program.Run (scene, wait, tap,
/// touch, hit) and then check the scene through Program.Find, component lookups, the static fields
/// of Global and PlayerPrefs. All tests share these globals, GameObject.All, Time.timeScale and the
/// console, so the constructor resets them before each test and parallel runs are switched off for
/// the assembly. Helpers turn digit objects into strings so that slot rails and the money total can
/// be compared as text. Within a test, command order matters: an assertion placed after a wait
/// reads the state after that much game time has passed.
/// </summary>
public class GameTests {
    // A fresh run: no objects, nothing stored, the game state and the stand-ins' settings reset.
    public GameTests() {
        // ToList takes a copy first, so destroying objects cannot disturb the collection the loop
        // is reading.
        foreach (var o in GameObject.All.ToList()) Object.Destroy(o);
        PlayerPrefs.DeleteAll();
        // GetFields with no flags returns public fields, and SetValue with a null target sets them
        // as statics. Value-type fields get their default this way: PlayerPoints becomes 0 and
        // TutorialShown becomes false.
        foreach (var field in typeof(Global).GetFields()) field.SetValue(null, Activator.CreateInstance(field.FieldType));
        // The tutorial, the end of a round and mega mode change the time scale (to 0.025, 0.05 and
        // 0.001 in these tests), so each test starts back at normal speed.
        Time.timeScale = 1;
        // With Paid false, UseOffer reports "not paid" unless a test turns it on.
        Billing.Store.Paid = false;
        // With the variable cleared, a rewarded ad counts as finished and pays coins. The Skipped
        // and Failed cases set it themselves.
        Environment.SetEnvironmentVariable("ADS_RESULT", null);
    }

    // What the commands print.
    static string Run(params string[] lines) {
        // Everything printed while the commands run, in order, goes into this writer. For example,
        // Run("scene 0") returns text containing "admob: started".
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        foreach (string line in lines) Program.Run(line);
        // The old writer is put back so later output is not captured here.
        Console.SetOut(console);
        return output.ToString();
    }

    /// <summary>
    /// True whenever Find returns an object. Tests use false to mean the object is not shown.
    /// </summary>
    static bool Active(string path) => Program.Find(path) != null;
    /// <summary>
    /// At and Sprite dereference Find's result directly, so a missing path fails the test instead
    /// of returning a value.
    /// </summary>
    static Transform At(string path) => Program.Find(path).transform;
    static string Sprite(string path) => Program.Find(path).GetComponent<SpriteRenderer>().sprite.name;
    /// <summary>
    /// First throws when no object has a T. Tests use the returned instance to check whether a
    /// scene reload replaced a WinLoseScript.
    /// </summary>
    static T Script<T>() => GameObject.All.Select(o => o.GetComponent<T>()).First(c => c != null);

    // The digit that a SlotNumber at path shows.
    static string Digit(string path) =>
        GameObject.All.First(o => o.activeInHierarchy && Program.Path(o).EndsWith(path + "/" + o.name)).name;

    /// <summary>
    /// Reads one digit per rail in LL, CL, CR, RR order. Rails("First") == "1500" means the four
    /// rails show 1, 5, 0 and 0 in their First slot.
    /// </summary>
    static string Rails(string number) => string.Concat(new[] { "LL", "CL", "CR", "RR" }.Select(r => Digit(r + "/" + number)));

    /// <summary>
    /// Only active digit slots are read, so 80 coins gives "80" rather than a five-character
    /// string.
    /// </summary>
    static string Shown() =>
        string.Concat(Enumerable.Range(0, 5).Select(i => "MoneyTotal/Digit" + i).Where(Active).Select(Digit));

    /// <summary>
    /// Setting TutorialShown first skips the tutorial and its slowdown, so rounds start at normal
    /// speed.
    /// </summary>
    static void Round(bool twoPlayers = false) {
        Global.TutorialShown = true;
        Run(twoPlayers ? "scene 1 2p" : "scene 1");
    }

    /// <summary>
    /// Before scene 0 loads, an object tagged NoDestroy still exists from the round.
    /// </summary>
    [Fact]
    public void MenuOpensSlidingInAndDestroysCarriedAudio() {
        Round();
        Assert.NotNull(GameObject.FindWithTag("NoDestroy"));
        Run("scene 0");
        Assert.Null(GameObject.FindWithTag("NoDestroy"));
        // Returning to the menu clears TutorialShown, so the next round shows the tutorial again.
        Assert.False(Global.TutorialShown);
        // The popup starts at y 20 and has slid to y -1 after two seconds.
        Assert.Equal(20, At("MenuPopup").position.y);
        Run("wait 2");
        Assert.Equal("(0.00, -1.00, 0.00)", At("MenuPopup").position.ToString());
        Assert.Equal("(-7.00, -3.80, 0.00)", At("PlayerCorner").position.ToString());
        Assert.Equal("(7.00, -3.93, 0.00)", At("EnemyCorner").position.ToString());
    }

    [Fact]
    public void SlotViewSwapsWithTheMenu() {
        // The half-second waits let the swap finish before activity is checked.
        Run("scene 0", "tap MainMenuController.ShowSlot", "wait 0.5");
        Assert.True(Active("Slot"));
        Assert.False(Active("StandartParticle"));
        Run("tap MainMenuController.CloseSlot", "wait 0.5");
        Assert.False(Active("Slot"));
        Assert.True(Active("StandartParticle"));
    }

    [Fact]
    public void DailySpinPaysOnceADay() {
        // The balance starts at 1000 so the prize can be read as the difference.
        PlayerPrefs.SetInt("money", 1000);
        Run("scene 0", "tap MainMenuController.ShowSlot", "wait 1");
        Assert.True(Active("SpinButtonActive"));
        Run("tap SlotScript.Spin");
        int prize = PlayerPrefs.GetInt("money") - 1000;
        // A daily prize falls between 100 and 399.
        Assert.InRange(prize, 100, 399);
        // Only the day of the month is stored, and it marks the free spin as used.
        Assert.Equal(DateTime.Today.Day, PlayerPrefs.GetInt("day"));
        Assert.Equal("1500", Rails("First"));
        // The prize always has three digits, so the Last row shows a leading 0; a prize of 250
        // shows "0250".
        Assert.Equal("0" + prize, Rails("Last"));
        Assert.True(Active("SpinButtonPassive"));
        // Right after the spin the total still shows the old balance. After 8 seconds it shows the
        // new one and a notification appears.
        Assert.Equal("1000", Shown());
        Run("wait 8");
        Assert.Equal((1000 + prize).ToString(), Shown());
        Assert.True(Active("Notification"));

        // Reopening on the same day offers only the passive button.
        Run("scene 0", "tap MainMenuController.ShowSlot", "wait 1");
        Assert.False(Active("SpinButtonActive"));
        Assert.True(Active("SpinButtonPassive"));
    }

    [Fact]
    public void ExtraSpinsAreOfferedAndEachSpinUsesOne() {
        // Storing today's day marks the free spin as used, so InactiveSpin leads to the
        // BuyMoreSpins prompt.
        PlayerPrefs.SetInt("day", DateTime.Today.Day);
        Run("scene 0", "tap MainMenuController.ShowSlot", "wait 1", "tap SlotScript.InactiveSpin", "wait 1");
        Assert.True(Active("BuyMoreSpins"));
        Run("tap SlotScript.BuySpins", "wait 1");
        Assert.False(Active("BuyMoreSpins"));

        // GiveSpins stores 2 spins. Each Spin takes one, and the active button stays until none
        // are left.
        Run("tap SlotScript.GiveSpins");
        Assert.Equal(2, PlayerPrefs.GetInt("spins"));
        Assert.True(Active("SpinButtonActive"));
        Run("tap SlotScript.Spin");
        Assert.Equal(1, PlayerPrefs.GetInt("spins"));
        Assert.True(Active("SpinButtonActive"));
        // The 8-second wait lets the first spin finish before the second is tapped.
        Run("wait 8", "tap SlotScript.Spin");
        Assert.Equal(0, PlayerPrefs.GetInt("spins"));
        Assert.False(Active("SpinButtonActive"));
    }

    [Fact]
    public void ShopShowsFieldsWrapsRoundAndPicks() {
        // Ten entries means ten characters. From index 0, ChangeLeft wraps to Characters9, and two
        // ChangeRight taps go 9 to 0 to 1.
        PlayerPrefs.SetString("characters", "ccbbbbbbbb");
        Run("scene 0", "wait 2", "tap ShopScript.StartShop", "wait 1.5");
        Assert.True(Active("ChooseFields1"));
        Assert.False(Active("BuyFields1"));
        Assert.True(Active("BuyFields2"));
        // While the shop is open, the menu popup sits at y -12.
        Assert.Equal(-12, At("MenuPopup").position.y, 3);

        Run("tap ShopScript.ChangeLeft", "wait 0.6");
        Assert.True(Active("Characters9"));
        Assert.False(Active("Characters0"));
        Run("tap ShopScript.ChangeRight", "wait 0.6", "tap ShopScript.ChangeRight", "wait 0.6");
        Assert.True(Active("Characters1"));
        Assert.False(Active("Characters9"));

        // Closing picks the character on show (index 1) and brings the panel and menu back.
        Run("tap ShopScript.CloseShop", "wait 1.5");
        Assert.Equal(1, Global.PlayerCharacter);
        Assert.Equal(7, At("TopPanel").localPosition.y, 3);
        Assert.Equal(-1, At("MenuPopup").position.y, 3);
        Assert.False(Active("ShopPopup"));

        // BackFromShopNoMenu brings back the top panel but leaves the menu at -12.
        Run("tap ShopScript.StartShop", "wait 1.5", "tap ShopScript.BackFromShopNoMenu", "wait 1.5");
        Assert.Equal(7, At("TopPanel").localPosition.y, 3);
        Assert.Equal(-12, At("MenuPopup").position.y, 3);
        Assert.False(Active("ShopPopup"));
    }

    [Fact]
    public void BuyingACharacterPaysOrOpensTheOffer() {
        // With 150 coins, the first purchase costs 100 and leaves 50. The stored characters string
        // stays the same, and the total shows "50".
        PlayerPrefs.SetInt("money", 150);
        Run("scene 0", "tap ShopScript.StartShop", "wait 1.5", "tap ShopScript.ChangeRight", "wait 0.6", "tap ShopScript.BuyShop");
        Assert.Equal(50, PlayerPrefs.GetInt("money"));
        Assert.Equal("ccbbbbbbbb", PlayerPrefs.GetString("characters"));
        Assert.Equal(1, Global.PlayerCharacter);
        Assert.Equal("50", Shown());
        Assert.False(Active("Offer"));

        // With only 50 left, the next character cannot be paid for, so the coin offer opens and
        // nothing is charged.
        Run("tap ShopScript.StartShop", "wait 1.5", "tap ShopScript.ChangeRight", "wait 0.6", "tap ShopScript.BuyShop");
        Assert.True(Active("Offer"));
        Assert.Equal(50, PlayerPrefs.GetInt("money"));
        Assert.Equal("ccbbbbbbbb", PlayerPrefs.GetString("characters"));
    }

    [Fact]
    public void CoinOfferShowsHidesAndBillingAnswersUnpaid() {
        Run("scene 0", "tap ShopScript.ShowOffer", "wait 1");
        Assert.True(Active("Offer"));
        // When shown, the offer popup rests at its local origin.
        Assert.Equal("(0.00, 0.00, 0.00)", At("OfferPopup").localPosition.ToString());
        Run("tap ShopScript.HideOffer", "wait 1");
        Assert.False(Active("Offer"));

        Run("tap ShopScript.ShowOffer", "wait 1");
        // An unpaid purchase prints the billing answer, adds no coins and closes the offer.
        Assert.Contains("billing: gold1000: not paid", Run("tap ShopScript.UseOffer", "wait 1"));
        Assert.Equal(0, PlayerPrefs.GetInt("money"));
        Assert.False(Active("Offer"));
    }

    [Fact]
    public void PaidCoinOfferGivesAThousandCoins() {
        // When billing reports paid, UseOffer adds 1000 coins and the total updates at once.
        Billing.Store.Paid = true;
        Run("scene 0", "tap ShopScript.UseOffer");
        Assert.Equal(1000, PlayerPrefs.GetInt("money"));
        Assert.Equal("1000", Shown());
    }

    [Fact]
    public void AdsShowAndTheRewardedOneGivesCoins() {
        Assert.Contains("admob: started", Run("scene 0"));
        // Interstitials can be shown again and again; each call prints its message.
        Assert.Contains("admob: shows an interstitial", Run("tap AdManager.ShowInterstitial"));
        Assert.Contains("admob: shows an interstitial", Run("tap AdManager.ShowInterstitial"));
        // A finished rewarded ad pays 80 coins and does not open the offer.
        Run("tap AdManager.ShowRewardedAd");
        Assert.Equal(80, PlayerPrefs.GetInt("money"));
        Assert.Equal("80", Shown());
        Assert.False(Active("Offer"));
    }

    [Theory]
    [InlineData("Skipped")]
    [InlineData("Failed")]
    public void UnfinishedRewardedAdOpensTheCoinOffer(string result) {
        // A skipped or failed ad pays nothing and opens the coin offer instead.
        Environment.SetEnvironmentVariable("ADS_RESULT", result);
        Run("scene 0", "tap AdManager.ShowRewardedAd");
        Assert.True(Active("Offer"));
        Assert.Equal(0, PlayerPrefs.GetInt("money"));
    }

    [Fact]
    public void RoundStartShowsTheCharacterAndScore() {
        // Global values set before the scene loads decide the skin shown and the names of the
        // score sprites.
        Global.PlayerCharacter = 3;
        Global.PlayerPoints = 2;
        Global.EnemyPoints = 1;
        Round();
        Assert.True(Active("Player/Skin3"));
        Assert.False(Active("Player/Skin0"));
        Assert.Equal("Points2", Sprite("P1Points"));
        Assert.Equal("Points1", Sprite("P2Points"));
    }

    [Theory]
    [InlineData(false, "TapAnim")]
    [InlineData(true, "Arrows")]
    public void TutorialSlowsTimeUntilTheFirstJump(bool twoPlayers, string hint) {
        // Without the Round helper, TutorialShown is false, so the round slows time to 0.025. One
        // player sees TapAnim and two players see Arrows.
        Run(twoPlayers ? "scene 1 2p" : "scene 1", "wait 1");
        Assert.Equal(0.025f, Time.timeScale);
        Assert.True(Active("TutorialPopup/" + hint));
        Assert.False(Active("TutorialPopup/" + (twoPlayers ? "TapAnim" : "Arrows")));
        // The first jump ends the tutorial, restores normal speed and, in two-player mode, shows
        // the buttons.
        Run("tap PlayerController.PlayerJump 1", "wait 0.5");
        Assert.True(Global.TutorialShown);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Active("TutorialPopup"));
        Assert.Equal(twoPlayers, Active("Mode2PlayersButtons"));
    }

    [Fact]
    public void JumpingNeedsTheGroundAndSpinsThreeTimesADirection() {
        Round();
        // Touching Ground sets both grounded flags.
        Run("touch PlayerObject Ground", "touch EnemyObject Ground");
        Assert.True(Global.PlayerIsGrounded);
        Assert.True(Global.EnemyIsGrounded);
        var body = Program.Find("Player").GetComponent<Rigidbody2D>();
        // A jump from the ground plays a sound and sets velocity (2, 8) with a negative spin.
        Assert.Contains("sound: JumpSound", Run("tap PlayerController.PlayerJump 1"));
        Assert.Equal("(2.00, 8.00)", body.velocity.ToString());
        float spin = body.angularVelocity;
        Assert.True(spin < 0);

        Run("touch PlayerObject Air");
        Assert.False(Global.PlayerIsGrounded);
        // In the air, three more jumps play no sound. Velocity x becomes 4 and the spin triples.
        Assert.DoesNotContain("sound:", Run("tap PlayerController.PlayerJump 1", "tap PlayerController.PlayerJump 1", "tap PlayerController.PlayerJump 1"));
        Assert.Equal("(4.00, 8.00)", body.velocity.ToString());
        Assert.Equal(3 * spin, body.angularVelocity, 3);
        // After 0.4 seconds, a jump in direction -1 plays the sound again.
        Assert.Contains("sound: JumpSound", Run("wait 0.4", "tap PlayerController.PlayerJump -1"));
    }

    [Fact]
    public void TwoPlayerModeSwapsTheControls() {
        // Two-player rounds show the buttons and turn off the side colliders.
        Round(true);
        Assert.True(Active("Mode2PlayersButtons"));
        Assert.False(Active("LeftCollider"));
        Assert.False(Active("RightCollider"));
    }

    [Fact]
    public void WeaponClashShakesSoundsAndHurtsTheEyes() {
        Round();
        // A stick touching a stick plays the clash sound. After 0.05 s the eyes show hurt sprites
        // and the camera is moved.
        Assert.Contains("sound: SwordClashSounds", Run("touch Player/Stick Stick", "wait 0.05"));
        Assert.Equal("HurtLeft", Sprite("Player/Skin0/Eyes/Left"));
        Assert.Equal("HurtRight", Sprite("Player/Skin0/Eyes/Right"));
        Assert.NotEqual("(0.00, 0.00, -10.00)", At("MainCam").position.ToString());
        // After 0.6 seconds the camera is back at its rest position and the eyes are normal.
        Run("wait 0.6");
        Assert.Equal("(0.00, 0.00, -10.00)", At("MainCam").position.ToString());
        Assert.Equal("Eyes", Sprite("Player/Skin0/Eyes/Left"));
    }

    [Fact]
    public void HitEndsTheRoundAndTheNextOneLoads() {
        Round();
        // The instance is kept to show later that the next round replaced it.
        var round = Script<WinLoseScript>();
        Run("hit Player/Stick EnemyObject 1,1", "wait 1");
        Assert.Equal(1, Global.PlayerPoints);
        Assert.Equal("DeadSprite", Sprite("Enemy/Skin0/Eyes/Left"));
        Assert.True(Active("LoseStar"));
        Assert.Equal(0.05f, Time.timeScale);
        // A smaller orthographic size means the camera has zoomed in.
        Assert.True(Program.Find("MainCam").GetComponent<Camera>().orthographicSize < 5);
        Run("wait 1");
        // A new WinLoseScript shows that the next round loaded, back at normal speed with the
        // score carried over.
        Assert.NotSame(round, Script<WinLoseScript>());
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Points1", Sprite("P1Points"));
        Assert.Equal("Eyes", Sprite("Enemy/Skin0/Eyes/Left"));
    }

    [Fact]
    public void HitIsIgnoredAfterTheRoundEndedAndDuringMegaMode() {
        Round();
        // Once the first hit ends the round, the second hit scores nothing.
        Run("hit Player/Stick EnemyObject", "hit Enemy/Stick PlayerObject");
        Assert.Equal(1, Global.PlayerPoints);
        Assert.Equal(0, Global.EnemyPoints);

        // After the next round loads, a hit during mega mode scores nothing.
        Run("wait 2", "tap MegaModeScript.StartMegaMode 0,0", "hit Enemy/Stick PlayerObject");
        Assert.True(Global.MegaMode);
        Assert.Equal(0, Global.EnemyPoints);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void NinthPointEndsTheMatch(bool enemyWins) {
        // Both sides start at 8, so the next hit gives the ninth point.
        Global.PlayerPoints = Global.EnemyPoints = 8;
        Round();
        var round = Script<WinLoseScript>();
        string output = Run(enemyWins ? "hit Enemy/Stick PlayerObject" : "hit Player/Stick EnemyObject", "wait 3");
        Assert.Contains("sound: FinalSound", output);
        Assert.True(Active("FinalPopup"));
        Assert.Equal(enemyWins, Active("EnemyWon"));
        Assert.Equal(!enemyWins, Active("PlayerWon"));
        // The same WinLoseScript after 3 seconds shows that no new round was loaded.
        Assert.Same(round, Script<WinLoseScript>());
    }

    [Fact]
    public void StickClashCanStartMegaModeThatTheComputerPushes() {
        Round();
        // A fixed seed makes it repeatable when a clash starts mega mode. The loop stops as soon
        // as it does, or after 500 tries.
        UnityEngine.Random.InitState(7);
        for (int i = 0; i < 500 && !Global.MegaMode; i++) {
            Run("hit Player/Stick Stick", "wait 0.6");
        }
        Assert.True(Global.MegaMode);
        // Mega mode nearly freezes time and starts a countdown.
        Assert.Equal(0.001f, Time.timeScale);
        Assert.True(Active("MegaMode/CountDown0"));
        Run("wait 3.5");
        // Once the countdown ends, the characters are rotated, which shows the computer pushing.
        Assert.NotEqual(0, At("Characters").eulerAngles.z);
        Run("wait 5");
        // With no one pushing back, mega mode ends with a point for the enemy.
        Assert.False(Global.MegaMode);
        Assert.Equal(1, Global.EnemyPoints);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MegaModeIsLostByTheSideThatTheSeparatorPasses(bool left) {
        Round(true);
        // The 3.5-second wait lets the countdown finish before the separator is moved.
        Run("tap MegaModeScript.StartMegaMode 0,0", "wait 3.5");
        // Eleven moves one way push the separator past that side. With left set the player scores;
        // otherwise the enemy does.
        for (int i = 0; i < 11; i++) {
            Run("tap MegaModeScript.MoveSeparator " + left, "wait 0.2");
        }
        Assert.False(Global.MegaMode);
        Assert.Equal(left ? 1 : 0, Global.PlayerPoints);
        Assert.Equal(left ? 0 : 1, Global.EnemyPoints);
    }
}
