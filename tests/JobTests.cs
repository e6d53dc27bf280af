/*
 * Plays whole jobs of the game through a Session, which sends typed taps, drags, clicks, keys and
 * waits to the running scene and returns what they printed. Each test checks that printed text and
 * also the static Data state it left behind. Most tests begin with Taps(5) to read through the
 * opening texts, so the hero is free on the field. A test that restarts opens a second Session on
 * the first one's Dir, so the second reads the save the first wrote. Only the session that created
 * the folder deletes it, and tests never run in parallel because they share static Data and
 * Camera.main.
 */
using UnityEngine;
using Xunit;

// One test a job of the game, played from typed commands as play/ runs it.
public class JobTests {

	[Fact]
	public void NewGameShowsTheIntroAndASecondStartContinuesTheSave() {
		using (Session s = new Session()) {
			Assert.Contains("Message: Welcome to SelleVia!", s.Screen);
			s.Taps(5);
			s.Walk("down", "right");
			// "show" prints the current tile line without acting, here after the down and right
			// steps.
			Assert.Contains("[tile 6,56  FIELD", s.Do("show"));
			// Escape only opens the quit prompt; EndYes is what quits, leaving the save that the
			// next session starts from.
			Assert.Contains(">> quit", s.Do("key Escape", "click EndYes"));

			using (Session again = new Session(s.Dir)) {
				Assert.Contains("Message: Welcome back to SelleVia.", again.Screen);
				Assert.Contains("[tile 6,56", again.Screen);
				// The count comes back from the save as 1: the down step added nothing, as the
				// next test shows, and the right step added one.
				Assert.Equal(1u, Data.sd.move_num);
				// A tap arriving while the map still loads must not keep the game out of the field
				// state.
				Assert.Contains("FIELD", again.Do("tap", "wait 1"));	//a tap while the map still loads
			}
		}
	}

	[Fact]
	public void WalkingTakesOneTileAStepRefusesWallsCountsNewTilesScrollsAndSaves() {
		using (Session s = new Session()) {
			s.Taps(5);
			// The camera's x is taken before walking, so the scroll can be measured afterwards.
			float camera = Camera.main.transform.position.x;
			s.Walk("down");
			// The first step down adds nothing to the count of entered tiles.
			Assert.Equal(0u, Data.sd.move_num);
			Assert.Contains("[tile 7,56  FIELD", s.Walk("right", "right"));
			// Each of the two right steps adds one, ending on 7,56.
			Assert.Equal(2u, Data.sd.move_num);
			// Visited tiles are marked in the map flags at index x + y * MAP_X, here 7 + 56 *
			// MAP_X.
			Assert.Equal(1, Data.GetFlag(7 + 56 * Data.MAP_X));
			// A wall refuses the step up, so the hero stays on 7,56.
			s.Walk("up");
			Assert.Contains("[tile 7,56  FIELD", s.Do("show"));
			Assert.True(Camera.main.transform.position.x > camera + 24);
			Assert.Equal(7, Data.camPosX);
			// Data.load() reads the save back from disk, which shows the step was already written
			// with mapx 7.
			Assert.Equal(7, Data.load().mapx);
		}
	}

	[Fact]
	public void FieldTilesAnswerWithTheirEvents() {
		using (Session s = new Session()) {
			Assert.Contains("Message: (Where am I...?)", s.Taps(1));
			Assert.Contains("Message: This is your home town.", s.Taps(1));
			s.Taps(3);
			Assert.Contains("Icon: signboard", s.Walk("left"));
			string chest = s.Walk("right", "up");
			// Opening the chest shows the food and adds one of item 435.
			Assert.Contains("Message: 【Food：Golden Apple", chest);
			Assert.Equal(1, Data.sd.item[435]);
			s.Taps(1);
			Assert.Contains("Arrows: < left or right >", s.Walk("right"));
			Assert.Contains("Message: The door leads to a hidden world.", s.Walk("up", "up"));
			s.Taps(3);
			// Reading the door's three texts sets etc[1] to 2; the Ura part of the quest menu test
			// shows it return to 0 on leaving.
			Assert.Equal(2, Data.sd.etc[1]);
		}
		using (Session s = new Session()) {
			s.Taps(5);
			string poster = s.Walk("down", "left", "left", "down", "down", "right", "right");
			Assert.Contains("[tile 5,58  FIELD", poster);
			// The poster's text is txt[54], printed with each line break shown as " / ".
			Assert.Contains("Message: " + Data.txt[54].Replace("\n", " / "), poster);
		}
	}

	[Fact]
	public void ABattleIsWonByLaunchesAndSkillsAndPaysGoldAndExperience() {
		using (Session s = new Session()) {
			s.Taps(5);
			Assert.Contains("[tile 5,57  BATTLE_START  enemies left 2", s.Walk("down", "down"));
			s.Do("wait 6");
			// During the six seconds of waiting, the enemies hit the hero, so HP drops below 30.
			Assert.True(Data.sd.hp < 30);
			// The first enemy's block_max_num must equal Opaque's count of pixels in sprite m001
			// whose alpha is above 0.5.
			Assert.Equal(Opaque(Resources.Load<Sprite>("Enemys/m001")), Data.Enemy[0].block_max_num);

			Assert.Contains("UnderMessage: 【Star Shot(MP4)】 used!", s.Do("tap", "wait 0.5"));
			// Star Shot costs 4 MP, so 30 falls to 26.
			Assert.Equal(26, Data.sd.mp);
			string fight = s.Fight();
			Assert.Contains("Combo: 1 Hit", fight);
			// Skill always shows ★ here, because Star Shot was used; Miss or Damage depends on
			// whether the hero was hit.
			Assert.Matches("Message: (Miss|Damage)[★☆] +Time[★☆] +Skill★ / [0-9]+ G", fight);
			Assert.True(Data.sd.gold > 0);
			// Both enemies of this tile count as broken.
			Assert.Equal(2u, Data.sd.break_num);

			Assert.Contains("Body: Cloth Body, rank 0, exp 4/12", s.Taps(1));
			// One tap may still leave a text open, so the two-second wait gives the field time to
			// come back.
			Assert.Contains("[tile 5,57  FIELD", s.Taps(1) + s.Do("wait 2"));
		}
	}

	[Fact]
	public void AHeroBeatenInBattleWakesInTownAndPlaysOn() {
		using (Session s = new Session()) {
			s.Taps(5);
			s.Walk("up");
			s.Taps(1);
			Assert.Contains("BATTLE_START", s.Walk("up", "up"));
			string beaten = "";
			// Waits in one-second steps, for at most 90 seconds, until the defeat text appears.
			for (int i = 0; i < 90 && !beaten.Contains("You were beaten!"); i++) beaten += s.Do("wait 1");
			Assert.Contains("HP: 0/45", beaten);
			Assert.Contains("[tile 5,55  FIELD  music bgm_field01]", s.Taps(1) + s.Do("wait 6"));
			// After waking in town, no enemies are left counted from the lost battle.
			Assert.Equal(0, Data.nEnemyCountMAX);
			Assert.Contains("[tile 4,55  FIELD", s.Walk("left"));
		}
	}

	[Fact]
	public void TheTownHasAnInnAShopQuestsAndOptions() {
		using (Session s = new Session()) {
			s.Taps(5);
			s.Do("click Town");
			// The inn charges 40 G a night, and a new hero has too little gold.
			Assert.Contains("Message: A night costs 40 G. You have too little gold.", s.Do("click Inn"));
			Assert.Contains("Message: You have too little gold.", s.Do("click Shop3"));
			s.Do("click Close");

			// the stone wall's strong battle counts for a quest
			s.Walk("up");
			s.Taps(1);
			Assert.Contains("UnderMessage: Strong enemy!", s.Walk("left") + s.Do("wait 1"));
			s.Fight();
			s.TapsToField();
			s.Walk("right", "down");
			s.Do("click Town");
			// The strong battle at the stone wall completes quest 2, whose reward is one of item
			// i_DOT_GOLD.
			Assert.Contains("Quest2Text: Strong battle quest done! Tap to claim.", s.Do("show"));
			Assert.Contains("Message: Reward received!", s.Do("click Quest2"));
			Assert.Equal(1, Data.sd.item[Data.i_DOT_GOLD]);
			s.Do("click Close");
			// Four claims pay gold twice, which is enough for the inn and one food.
			s.CatMedals(4);

			uint gold = Data.sd.gold;
			s.Do("click Town");
			Assert.Contains("Yes: yes", s.Do("click Inn"));
			s.Do("click Yes", "wait 1");
			Assert.Equal(Data.playercontroller.MAXHP, Data.sd.hp);
			Assert.Equal(gold - 40, Data.sd.gold);
			s.Taps(2);

			s.Do("click Town");
			Assert.Contains("Message: Thank you!", s.Do("click Shop3"));
			Assert.Equal(1, Data.sd.item[432]);
			// After the 40 G inn, the food costs 20 G, so the total drop from the saved amount is
			// 60.
			Assert.Equal(gold - 60, Data.sd.gold);

			// Choosing the row that shows "normal" toggles it, so the row then shows "inverted"
			// and etc[16] is 1.
			Assert.Contains("Battle swipe: inverted", s.Choose("Battle swipe: normal"));
			Assert.Equal(1, Data.sd.etc[16]);
			s.Choose("Low resolution: OFF");
			s.Do("wait 0.1");
			// Turning low resolution on takes effect after a frame, which is why the test waits
			// 0.1 s before reading a height of 640.
			Assert.Equal(640, Screen.height);
			s.Choose("Field swipe: normal");
			s.Do("click Close");
			Assert.Contains("[tile 6,55", s.Walk("left"));
		}
	}

	[Fact]
	public void AnOwnedItemIsWornAndThePaidUpgradeLevelsTheEquipmentUp() {
		using (Session s = new Session()) {
			s.Taps(5);
			s.CatMedals(12);
			// Twelve claims pay gold six times, at least 180 G in all.
			Assert.True(Data.sd.gold >= 180);
			s.Do("click Town", "click Shop2", "click Close");
			Assert.Equal(1, Data.sd.item[290]);

			s.Do("click Equip2");
			string worn = s.Choose("Herb Charm");
			// Wearing the Herb Charm puts item 290 into slot 2 of equip.
			Assert.Equal(290, Data.sd.equip[2, 0]);
			Assert.Contains("HP: 30/44", worn);
			// Wearing it also activates a part object for item 290, attached under the player.
			Assert.Contains(Data.parts, p => p.gameObject.activeSelf && p.itemNo == 290 && p.transform.parent == Data.player.transform);

			uint gold = Data.sd.gold;
			Assert.Contains("Yes: yes", s.Walk("right"));
			string upgrade = s.Do("click Yes", "wait 1") + s.Taps(4);
			// The paid upgrade costs 128 G and raises the rank of both the Cloth Body (item 0) and
			// the charm to 1.
			Assert.Equal(gold - 128, Data.sd.gold);
			Assert.Contains("Message: Cloth Body leveled up!", upgrade);
			Assert.Equal(1, Data.sd.item_Rank[0]);
			Assert.Equal(1, Data.sd.item_Rank[290]);
			Assert.Equal(3u, Data.sd.lvup_num);

			// in battle the charm heals the hero
			s.Walk("left", "down", "down");
			bool healed = false;
			// Samples HP every 0.1 s for 12 s, comparing each sample with the one before, so any
			// single rise counts as a heal.
			for (int i = 0, hp = Data.sd.hp; i < 120; i++, hp = Data.sd.hp) {
				s.Do("wait 0.1");
				healed |= Data.sd.hp > hp;
			}
			Assert.True(healed);
		}
	}

	[Fact]
	public void TheEventCommandsRunFromTheQuestMenu() {
		using (Session s = new Session()) {
			s.Taps(5);
			s.Menu("Fade");
			s.Do("wait 1", "tap");
			float darkest = 0f, brightest = 0f;
			for (int i = 0; i < 60; i++) {
				s.Do("wait 0.1");
				darkest = Mathf.Min(darkest, Data.sol.intensity);
				brightest = Mathf.Max(brightest, Data.sol.intensity);
			}
			// Over the fade, the light intensity must swing below -1.5 and above 1.5, and it must
			// end back at 0.
			Assert.True(darkest < -1.5f && brightest > 1.5f);
			Assert.Equal(0f, Data.sol.intensity);
			s.Do("wait 8");

			Assert.Contains("music bgm_ev_kioku2", s.Menu("Music") + s.Taps(1) + s.Do("wait 2"));
			// The event music stops within four seconds, and field music returns about six seconds
			// later.
			Assert.DoesNotContain("music", s.Do("wait 4", "show"));
			s.Do("wait 6");
			Assert.Contains("music bgm_field01", s.Do("show"));

			s.Menu("Volume up");
			Assert.Equal(6, Data.sd.etc[20]);
			s.Menu("Volume down");
			s.Menu("Volume down");
			Assert.Equal(4, Data.sd.etc[20]);
			// The volume step is kept in etc[20]: it starts at 5, one step up gives 6, two steps
			// down give 4, and the BGM source plays at 4 / 10 = 0.4.
			Assert.Equal(0.4f, GameObject.Find("SoundBgm").GetComponent<AudioSource>().volume, 3);

			// the paid heal of the inn, with the cat medal's gold
			s.CatMedals(4);
			s.Do("click Town", "click Inn", "click Yes", "wait 1");
			Assert.Equal(Data.playercontroller.MAXHP, Data.sd.hp);
			s.TapsToField();

			// the Ura: in by its door, a battle scores, out by the exit with the score
			s.Walk("up");
			s.Taps(1);
			s.Walk("right", "up", "up");
			s.Taps(3);
			// Entering through the door puts the hero in the Ura, with etc[1] at 2.
			Assert.Equal(2, Data.sd.etc[1]);
			s.Walk("left");
			s.Fight();
			s.TapsToField();
			Assert.Contains("Message: You found the way out!", s.Walk("left"));
			Assert.Contains("Message: Ura 2 ： ★Score 1", s.Taps(1));
			s.Taps(1);
			Assert.Equal(0, Data.sd.etc[1]);
			// Leaving with a score of 1 clears etc[1] and adds one crystal.
			Assert.Equal(1u, Data.sd.crystal_num);

			s.Walk("down", "down", "left", "down");
			s.Menu("Game speed");
			Assert.Contains("Game speed up", s.Do("wait 0.1", "show"));
			// Game speed sets Time.timeScale to 1.25.
			Assert.Equal(1.25f, Time.timeScale);

			// escape: back to where the last new tile was entered from
			string back = "[tile " + Data.PosX_old + "," + Data.PosY_old + "  FIELD";
			s.Menu("Escape");
			Assert.Contains(back, s.Do("wait 3"));
			s.Walk("down", "down", "down");

			Assert.Contains("Message: Welcome to SelleVia!", s.Menu("New game+") + s.Do("wait 1"));
			// New game+ clears the map flags but keeps items, such as the apple from the chest.
			Assert.Equal(0, Data.GetFlag(6 + 52 * Data.MAP_X));
			Assert.Equal(1, Data.sd.item[435]);
			s.Taps(5);
			s.Menu("Wipe all data");
			Assert.Equal(0, Data.sd.item[435]);
			Assert.Equal(0u, Data.sd.gold);
			s.Taps(5);
			Assert.Contains(">> quit", s.Menu("Switch the language"));
			// Switching the language quits, and the save already holds etc[5] set to 11.
			Assert.Equal(11, Data.load().etc[5]);
			// the choice stays over a start: the next switch goes to Japanese, and the start after speaks it
			using (Session again = new Session(s.Dir)) {
				Assert.Contains("Message: Welcome back", again.Screen);
				again.TapsToField();
				Assert.Contains(">> quit", again.Menu("Switch the language"));
			}
			using (Session again = new Session(s.Dir)) {
				Assert.Contains("Message: おかえり！", again.Screen);
			}
		}
	}

	[Fact]
	public void AScreenshotIsSharedAndTheStorePagesOpen() {
		using (Session s = new Session()) {
			s.Taps(5);
			string share = s.Menu("Share") + s.Do("wait 3");
			Assert.Contains(">> share", share);
			Assert.Contains("https://play.google.com/store/apps/details?id=com.rentatia.soularmorrecollect", share);
			// Sharing writes image.png into the session's own folder.
			Assert.True(System.IO.File.Exists(System.IO.Path.Combine(s.Dir, "image.png")));
			// Rate and More games each print an open command carrying a store link.
			Assert.Contains(">> open https://play.google.com/store/apps/details?id=com.rentatia.Chimera", s.Menu("Rate"));
			Assert.Contains(">> open https://play.google.com/store/apps/developer?id=RentaTia", s.Menu("More games"));
		}
	}

	[Fact]
	public void TheCatMedalShowsAnAdAndTheRescueInnAnInterstitial() {
		using (Session s = new Session()) {
			s.Taps(5);
			s.Do("click Town");
			// Claiming the cat medal shows an ad.
			Assert.Contains(">> ad shown", s.Do("click Quest5"));
			s.Do("click Close");

			// a hero too weak for the field, thirty tiles walked and long since the last stay: the rescue inn
			Data.sd.hp = 2;
			Data.sd.move_num = 30;
			// Sets inn_time to one hour ago, in DateTime ticks, so the rescue inn counts as long
			// since the last stay.
			Data.sd.inn_time = System.DateTime.Now.AddHours(-1).Ticks;
			Assert.Contains("You are too weak to fight.", s.Walk("down", "down"));
			Assert.Contains("Town: bonus", s.Do("show"));
			s.Do("click Town");
			// The rescue inn heals to full and shows an interstitial ad instead of charging gold.
			Assert.Contains(">> interstitial ad shown", s.Do("click Inn", "wait 0.1"));
			Assert.Equal(Data.playercontroller.MAXHP, Data.sd.hp);
		}
	}

	[Fact]
	public void EscapeAsksBeforeQuittingAndTheEndingQuits() {
		using (Session s = new Session()) {
			s.Taps(5);
			Assert.Contains("EndMessage: Quit the game?", s.Do("key Escape"));
			// Answering EndNo keeps the game running.
			Assert.DoesNotContain(">> quit", s.Do("click EndNo", "wait 1"));
			Assert.Contains(">> quit", s.Menu("Ending"));
			// The ending quits the game after setting map flag 8346, which the next start reads.
			Assert.Equal(1, Data.GetFlag(8346));
			using (Session again = new Session(s.Dir)) {
				Assert.Contains("Message: You saw the ending.", again.Screen);
			}
		}
	}

	/// <summary>
	/// Counts the pixels with alpha above 0.5 by reading every column and row of the sprite's whole
	/// texture with GetPixel.
	/// </summary>
	static int Opaque(Sprite sprite) {
		int n = 0;
		for (int x = 0; x < sprite.texture.width; x++) {
			for (int y = 0; y < sprite.texture.height; y++) {
				if (sprite.texture.GetPixel(x, y).a > 0.5f) n++;
			}
		}
		return n;
	}
}
