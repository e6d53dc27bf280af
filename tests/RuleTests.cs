/*
 * Checks in turn, each in a fresh Session, the rules the jobs rest on: map flag bits, the save
 * round trip, table loading, the gold bonus of a win, equipment ranks, shop stock and the bounds
 * of HP. Several tests write Data fields directly and then run frames with "wait", so the game
 * reacts to the new state.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, each checked in a started game.
public class RuleTests {

	[Fact]
	public void MapFlagsSetResetAndReverseOneBitAndIgnorePositionsOutOfRange() {
		using (Session s = new Session()) {
			Data.SetFlag(8400);
			Assert.Equal(1, Data.GetFlag(8400));
			// Setting flag 8400 changes only that bit; its neighbours 8399 and 8401 stay 0.
			Assert.Equal(0, Data.GetFlag(8399));
			Assert.Equal(0, Data.GetFlag(8401));
			Data.ReverseFlag(8400);
			Assert.Equal(0, Data.GetFlag(8400));
			Data.ReverseFlag(8400);
			// The flag is reversed back to 1 first, so that ResetFlag is seen clearing a set bit.
			Data.ResetFlag(8400);
			Assert.Equal(0, Data.GetFlag(8400));

			// A copy of the flag bytes shows that the out-of-range writes below leave every byte
			// unchanged.
			byte[] before = (byte[])Data.sd.map_flag.Clone();
			Data.SetFlag(-1);
			Data.SetFlag(Data.FLAG_MAX);
			Data.ReverseFlag(Data.FLAG_MAX);
			Assert.Equal(before, Data.sd.map_flag);
			// Outside 0 to FLAG_MAX - 1, GetFlag answers 2, which is neither set nor clear.
			Assert.Equal(2, Data.GetFlag(-1));
			Assert.Equal(2, Data.GetFlag(Data.FLAG_MAX));
		}
	}

	[Fact]
	public void TheSaveComesBackWholeAndAMissingSaveIsNull() {
		using (Session s = new Session()) {
			Data.sd.gold = 1234;
			Data.sd.TownShop[3, 2] = 2;
			Data.sd.equip[1, 0] = 146;
			Data.sd.UraWalk[2] = 7;
			Data.SetFlag(100);
			// The round trip covers two-dimensional arrays such as TownShop and equip, as well as
			// the flag bytes.
			Assert.True(FileController.Save<Data.SaveData>("test_save", Data.sd));
			Data.SaveData back = FileController.Load<Data.SaveData>("test_save");
			Assert.Equal(1234u, back.gold);
			Assert.Equal(2, back.TownShop[3, 2]);
			Assert.Equal(146, back.equip[1, 0]);
			Assert.Equal(7, back.UraWalk[2]);
			Assert.Equal(Data.sd.map_flag, back.map_flag);
			Assert.Null(FileController.Load<Data.SaveData>("no_such_save"));
		}
	}

	[Fact]
	public void TheTablesLoadWithoutCommentRowsAndEachEquipmentGetsItsRCopy() {
		using (Session s = new Session()) {
			string[] lines = File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Resources", "event_table_en.csv"));
			// Counts the CSV rows that are neither empty nor start with ';' or '/', and every such
			// row must give one loaded event.
			int rows = lines.Count(l => l.Length > 0 && l[0] != ';' && l[0] != '/');
			Assert.Equal(rows, Data.csv_ev.Count(e => e.TYPE != '\0'));
			Assert.Equal('S', Data.csv_ev[0].TYPE);
			Assert.Equal(new[] { 2, 146, 290, 432, 433, 434 }, Data.csv_ev[0].OBJ);

			Assert.Equal("Cloth BodyR", Data.csv_item[48].NAME);
			Assert.Equal(Data.csv_item[0].STR, Data.csv_item[48].STR);
			// Each equipment entry has an "R" copy 48 entries later with the same STR, as with 0
			// and 48 and with 144 and 192.
			Assert.Equal("Wood StickR", Data.csv_item[144 + 48].NAME);
			// Food at 432 has no copy: entry 480 stays unnamed.
			Assert.Null(Data.csv_item[432 + 48].NAME);
			Assert.Equal("Star Shot", Data.eff[2].NAME);
			Assert.Equal(EffFlag.USE_HIT | EffFlag.USE_HITEND, Data.eff[1].effflag);
			Assert.Equal(3, Data.en[257].MV[0].e_num);
		}
	}

	[Theory]
	[InlineData(0, 10f, 1, "Miss★     Time★     Skill★\n140 G with bonus! (×1.4) ")]
	[InlineData(0, 30f, 0, "Miss★     Time☆     Skill☆\n110 G with bonus! (×1.1) ")]
	[InlineData(2, 30f, 0, "Damage☆     Time☆     Skill☆\n100 G")]
	public void AWinPaysItsGoldWithABonusForEachStar(int damage, float time, int skill, string message) {
		using (Session s = new Session()) {
			s.Taps(5);
			Data.getgold = 1600;
			Data.Bonus_DamageCount = damage;
			Data.Bonus_BattleTime = time;
			Data.Bonus_UseSkill = skill;
			Data.eventroot.step = 1;
			s.Do("wait 4");
			Assert.Equal(message, GameObject.Find("Message").GetComponent<UnityEngine.UI.Text>().text);
			// Reads the number before the first space on the message's second line; the gold must
			// equal it, since the new hero starts with none.
			Assert.Equal((uint)(int.Parse(message.Split('\n')[1].Split(' ')[0])), Data.sd.gold);
		}
	}

	[Fact]
	public void EquipmentRanksUpAtItsThresholdAndReportsEachSlot() {
		using (Session s = new Session()) {
			// Item 0 is one point short of its first threshold, so UpdateEquip(1) lifts it to rank
			// 1.
			Data.sd.item[0] = (byte)(Data.EQ_EXP2[0] - 1);
			Data.sd.item[144] = 20;
			Data.sd.item_Rank[144] = 1;
			Data.sd.item[288] = 99;
			Data.sd.item_Rank[288] = Data.MAX_EQUIP_RANK;
			Data.ui.UpdateEquip(1);
			Assert.Equal(1, Data.sd.item_Rank[0]);
			Assert.Equal(100, Data.e0[0]);
			Assert.Equal(1, Data.sd.item_Rank[144]);
			// Item 144 goes from 20 to 21 at rank 1, and e0 shows its progress as a percentage of
			// the span from EQ_EXP2[0] to EQ_EXP2[1].
			Assert.Equal((21 - Data.EQ_EXP2[0]) * 100 / (Data.EQ_EXP2[1] - Data.EQ_EXP2[0]), Data.e0[1]);
			Assert.Equal(99, Data.sd.item[288]);
			Assert.Equal(Data.MAX_EQUIP_RANK, Data.sd.item_Rank[288]);
			// At MAX_EQUIP_RANK, the count stays at 99 and e0 reads above 100.
			Assert.True(Data.e0[2] > 100);
			Data.ui.UpdateEquip(0);
			Assert.True(Data.e0[0] > 100);
		}
	}

	[Fact]
	public void TheShopRefusesWithoutGoldAndSellsOneOfAnItemAndThreeOfAFood() {
		using (Session s = new Session()) {
			s.Taps(5);
			s.Do("click Town");
			Assert.Contains("Message: You have too little gold.", s.Do("click Shop1"));
			Assert.Equal(0, Data.sd.item[146]);
			Data.sd.gold = 10000;
			Assert.Contains("Message: Thank you!", s.Do("click Shop1"));
			Assert.Contains("Message: You already have this.", s.Do("click Shop1"));
			// Shop1's item is sold only once: the second buy is refused, and the count stays 1.
			Assert.Equal(1, Data.sd.item[146]);
			s.Do("click Shop3", "click Shop3", "click Shop3");
			Assert.Equal(3, Data.sd.item[432]);
			// Food sells up to three; the fourth click is refused as sold out.
			Assert.Contains("Message: Sold out.", s.Do("click Shop3"));
			Assert.Equal(3, Data.sd.item[432]);
		}
	}

	[Fact]
	public void HpStaysWithinItsBoundsAndAtZeroRunsTheGameOverOfTheField() {
		using (Session s = new Session()) {
			s.Taps(5);
			Data.AddHp(9999);
			Assert.Equal(Data.playercontroller.MAXHP, Data.sd.hp);
			Data.AddHp(-9999);
			// AddHp keeps HP between 0 and MAXHP, whatever the amount.
			Assert.Equal(0, Data.sd.hp);
			Assert.Contains("Message: You were beaten!", s.Do("wait 0.1"));
		}
		using (Session s = new Session()) {
			s.Taps(5);
			Data.sd.etc[1] = 2;
			Data.AddHp(-9999);
			// With etc[1] at 2, which marks the hidden world, zero HP shows a different fall
			// message.
			Assert.Contains("Message: You fall in the hidden world...", s.Do("wait 0.1"));
		}
	}
}
