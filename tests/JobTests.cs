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
			Assert.Contains("[tile 6,56  FIELD]", s.Do("show"));
			Assert.Contains(">> quit", s.Do("key Escape", "click EndYes"));

			using (Session again = new Session(s.Dir)) {
				Assert.Contains("Message: Welcome back to SelleVia.", again.Screen);
				Assert.Contains("[tile 6,56", again.Screen);
				Assert.Equal(1u, Data.sd.move_num);
			}
		}
	}

	[Fact]
	public void WalkingTakesOneTileAStepRefusesWallsCountsNewTilesScrollsAndSaves() {
		using (Session s = new Session()) {
			s.Taps(5);
			float camera = Camera.main.transform.position.x;
			s.Walk("down");
			Assert.Equal(0u, Data.sd.move_num);
			Assert.Contains("[tile 7,56  FIELD]", s.Walk("right", "right"));
			Assert.Equal(2u, Data.sd.move_num);
			Assert.Equal(1, Data.GetFlag(7 + 56 * 64));
			s.Walk("up");
			Assert.Contains("[tile 7,56  FIELD]", s.Do("show"));
			Assert.True(Camera.main.transform.position.x > camera + 24);
			Assert.Equal(7, Data.camPosX);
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
			Assert.Contains("Message: 【Food：Golden Apple", chest);
			Assert.Equal(1, Data.sd.item[435]);
			s.Taps(1);
			Assert.Contains("Arrows: < left or right >", s.Walk("right"));
			Assert.Contains("Message: The door leads to a hidden world.", s.Walk("up", "up"));
			s.Taps(3);
			Assert.Equal(2, Data.sd.etc[1]);
		}
		using (Session s = new Session()) {
			s.Taps(5);
			string poster = s.Walk("down", "left", "left", "down", "down", "right", "right");
			Assert.Contains("[tile 5,58  FIELD]", poster);
			Assert.Contains("Message: " + Data.txt[54].Replace("\n", " / "), poster);
		}
	}
}
