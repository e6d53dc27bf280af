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
}
