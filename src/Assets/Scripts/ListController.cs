/*
 * Drives one row of a list used for shop goods, event entries, progress quests and reward
 * messages. SetList finds the child components on its first call, fills the row according to the
 * list type and registers ShopListButton or QuestListButton as the click handler. The row's mode
 * lives in Type, which SetList may overwrite and QuestListButton branches on. Shop rows price
 * themselves through CalcGold, which reads the town set by SetTown, so SetTown has to run before
 * SetList. Game state is read from and written to the shared Data statics, and purchases and
 * claimed rewards are saved through Data.save.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ListController : MonoBehaviour {

	Image i_base;
	Image i_coin;
	Text t_text;
	Text t_text2;
	ItemController item_controller;
	Button b_list;
	/// <summary>
	/// No indexes Data.csv_item for shop rows and Data.csv_ev for event rows, and selects one of
	/// six quests (0–5) for type 2; Type starts as the list type and SetList or QuestListButton can
	/// move it to 3 (reward ready) or 4 (inert).
	/// </summary>
	int No;
	int Type;
	/// <summary>
	/// Town index and shop slot together key Data.sd.TownShop, the purchase count at this slot, and
	/// both feed CalcGold's price formula.
	/// </summary>
	int TownNo = 0;
	int TownNum = 0;

	// Use this for initialization
	void Start () {
	}

	public void SetTown(int no,int num) {
		TownNo = no;
		TownNum = num;
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void SetList(int no,int type) {
		No = no;
		Type = type;
		// Lookups happen once, keyed on i_base being null; the font scaling is applied only then,
		// when Data.sd.etc[5] ends in the digit 1.
		if(i_base == null) {
			b_list = this.GetComponent<Button>();
			i_base = this.GetComponent<Image>();
			i_coin = this.transform.FindChild("coin").GetComponent<Image>();
			t_text = this.transform.FindChild("Text1").GetComponent<Text>();
			t_text2 = this.transform.FindChild("Text2").GetComponent<Text>();
			item_controller = this.transform.FindChild("item_list").GetComponent<ItemController>();
			//フォント調整
			if(Data.sd.etc[5]%10==1) {
				t_text.gameObject.transform.localScale = new Vector3(1.7f,2.2f,1f);
				t_text2.gameObject.transform.localScale = new Vector3(1.55f,2.2f,1f);
			}
		}
		//種類ごとの設定
		if(type==0) {
			//ショップ
			string text = "";
			SetShopItemText(No);
			t_text.text = text;
			item_controller.SetItem(No,1);
			b_list.onClick.AddListener(ShopListButton);
			i_coin.gameObject.SetActive(true);
			i_base.sprite = Data.ui.window_sprites[1];
			// UpdateItem writes the final name and stat text, the price or SoldOut label, and the
			// colours for this shop row.
			UpdateItem();
		}else if(type==1) {
			//サブクエスト
			string mes = Data.csv_ev[No].mess;
			// '==' in event text marks a line break; the first line becomes the title and the
			// second, if any, a small grey subtitle in t_text2 pushed down two lines.
			mes = mes.Replace("==","\n");
			string[] s = mes.Split("\n"[0]);
			t_text.text = s[0];
			if(s.Length>=2) {
				t_text.text += "\n";
				t_text2.text = "\n\n"+s[1];
				t_text2.fontSize = 18;
				t_text2.color = new Color(0.7f,0.7f,0.7f,1f);
			}else{
				t_text2.text = "";
			}
			b_list.onClick.AddListener(QuestListButton);
			i_coin.gameObject.SetActive(false);
			i_base.sprite = Data.ui.window_sprites[1];
			Vector3 pos = t_text.gameObject.transform.position;
			pos.x -= 100;
			t_text.gameObject.transform.position = pos;
			item_controller.gameObject.SetActive(false);
			//チェック解除
			if(Data.csv_ev[No+1].X_CHIP==-1&&Data.csv_ev[No+1].Y_PER>=100) {
				if(Data.csv_ev[No+1].Y_PER==100) {
					if(Data.GetFlag(8395)==1) {
						t_text.text = Data.txt[79];
						t_text2.text = "\n\n"+Data.txt[80];
					}else{
						t_text.text = Data.txt[81];
						t_text2.text = "\n\n"+Data.txt[82];
					}
				}else if(Data.csv_ev[No+1].Y_PER==101) {
					if(Data.sd.etc[16]==1) {
						t_text.text = Data.txt[171];
						t_text2.text = "\n\n"+Data.txt[172];
					}else{
						t_text.text = Data.txt[173];
						t_text2.text = "\n\n"+Data.txt[174];
					}
				}else if(Data.csv_ev[No+1].Y_PER==102) {
					if(Data.sd.etc[17]==1) {
						t_text.text = Data.txt[175];
						t_text2.text = "\n\n"+Data.txt[176];
					}else{
						t_text.text = Data.txt[177];
						t_text2.text = "\n\n"+Data.txt[178];
					}
				}
			}
		}else if(type==2) {
			//クエスト
			string text = "";
			if(no==0) {
				//とほ
				int qes = 30+(int)(Mathf.Pow(Data.sd.quest_touha,1.12f)*40);
				if(qes<=Data.sd.move_num) {
					Type = 3;
				}
				if(Type==3) {
					text = Data.txt[83];
				}else{
					text = Data.txt[84]+(qes-Data.sd.move_num)+Data.txt[85];
				}
				item_controller.SetItem(1120,1);
			}else if(no==1) {
				//レベルアップ
				int qes = (Data.sd.quest_lvup+1)*8;
				if(qes<=Data.sd.lvup_num) {
					Type = 3;
				}
				if(Type==3) {
					text = Data.txt[86];
				}else{
					text = Data.txt[87]+(qes-Data.sd.lvup_num)+Data.txt[88];
				}
				item_controller.SetItem(1122,1);
			}else if(no==2) {
				//ダンジョン
				int qes = 1+Data.sd.quest_dungeon*5;
				if(qes<=Data.sd.dungeon_num) {
					Type = 3;
				}
				if(Type==3) {
					text = Data.txt[89];
				}else{
					text = Data.txt[90]+(qes-Data.sd.dungeon_num)+Data.txt[91];
				}
				item_controller.SetItem(1130,1);
			}else if(no==3) {
				//バトル
				int qes = 5+(int)(Mathf.Pow(Data.sd.quest_batlle,1.5f)*30);
				if(qes<=Data.sd.break_num) {
					Type = 3;
				}
				if(Type==3) {
					text = Data.txt[92];
				}else{
					text = Data.txt[93]+(qes-Data.sd.break_num)+Data.txt[94];
				}
				item_controller.SetItem(1131,1);
			}else if(no==4) {
				//クリスタル
				int qes = (Data.sd.quest_crystal+1)*10-9;
				if(qes<=Data.sd.crystal_num) {
					Type = 3;
				}
				if(Type==3) {
					text = Data.txt[95];
				}else{
					text = Data.txt[96]+(qes-Data.sd.crystal_num)+Data.txt[97];
				}
				item_controller.SetItem(1116,1);
			}else if(no==5) {
				//ねこメダル
				Data.sd.etc[3]++;
				Data.sd.etc_int[1] = 12;
				if(Data.sd.etc[3]%2==1) {
					text = Data.txt[99];
				}else{
					text = Data.txt[100];
				}
				Type = 3;//受け取り
				item_controller.SetItem(1116,1);
			}
			// The row text is pink for the medal bonus, white when a reward is ready, and
			// blue-grey while the quest is still in progress.
			if(no==5) {
				t_text.color = new Color(1f,0.75f,0.75f,1f);
			}else if(Type==3) {
				t_text.color = Color.white;
			}else{
				t_text.color = new Color(0.4f,0.7f,0.8f,1f);
			}
			//------
			t_text.text = text;
			t_text2.text = "";
			b_list.onClick.AddListener(QuestListButton);
			i_coin.gameObject.SetActive(false);
			i_base.sprite = Data.ui.window_sprites[0];
		}else if(type==3) {
			//ごほうび
			Type = 4;
			string mes = Data.csv_ev[No].mess;
			mes = mes.Replace("==","\n");
			string[] s = mes.Split("\n"[0]);
			t_text.text = s[0];
			if(s.Length>=2) {
				t_text.text += "\n\n";
				t_text2.text = "\n\n"+s[1];
				if(s.Length>=3) {
					t_text2.text += "\n"+s[2];
				}
				t_text2.fontSize = 18;
				t_text2.color = new Color(0.7f,0.7f,0.7f,1f);
			}else{
				t_text2.text = "";
			}
			b_list.onClick.AddListener(QuestListButton);
			i_coin.gameObject.SetActive(false);
			i_base.sprite = Data.ui.window_sprites[1];
			Vector3 pos = t_text.gameObject.transform.position;
			pos.x -= 100;
			t_text.gameObject.transform.position = pos;
			item_controller.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The limit per town slot is 3 for TYPE 100 and above, or 0 once 99 are held at rank 10 or
	/// more; other items may be bought only while none is owned. The slot count is checked against
	/// this limit and gold against the price before anything is charged.
	/// </summary>
	public void ShopListButton() {
		uint price = CalcGold();
		int max_count = 1;
		if(Data.csv_item[No].TYPE>=100) {
			//うお
			if(Data.sd.item[No]>=99&&Data.sd.item_Rank[No]>=10) {
				max_count = 0;
			}else{
				max_count = 3;
			}
		}else{
			//其の他の装備
			if(Data.sd.item[No]!=0) {
				max_count = 0;
			}
		}
		if(Data.sd.TownShop[TownNo,TownNum]>=max_count) {
			//すでにる
			if(max_count==0) {
				Data.ui.SetMessage(Data.txt[105]);
			}else{
				Data.ui.SetMessage(Data.txt[106]);
			}
		}else if(Data.sd.gold<price) {
			//買えない
			Sound.PlaySe("no");
			Data.ui.SetMessage(Data.txt[107]);
		}else{
			//買う
			Sound.PlaySe("bye");
			Data.sd.gold-=price;
			Data.ui.SetCoin();
			if(Data.csv_item[No].TYPE<30&&Data.sd.item[No]>0) {
				Data.sd.item_Rank[No]++;//同じ装備を買うほど、もらえるランクアップが高くなる～！
			}
			Data.GetItem(No);
			// The per-slot count drives both the SoldOut state and the price rise in CalcGold.
			Data.sd.TownShop[TownNo,TownNum]++;
			Data.ui.SetMessage(Data.txt[108]);
			Data.save();
			Data.ui.ChackTownImage();
			Data.ui.SetEquip();
			Data.mapdata.update_chip();
		}
		// Every row is refreshed even when the purchase is refused, so price colours and labels
		// follow the new gold and counts.
		Data.ui.UpdateListALL();
	}

	/// <summary>
	/// Type 4 does nothing and Type 3 pays quest No's reward, then locks the row. Type 2 shows a
	/// not-yet message, and any other Type (event rows) toggles a setting or starts the next event.
	/// </summary>
	public void QuestListButton() {
		if(Type==4) {
			//消える際
		}else if(Type==3) {
			//受け取る
			if(No==0) {
				//とほ
				int no = 448+Data.sd.quest_touha%8;
				Data.sd.quest_touha++;
				Data.GetItem(no);
				t_text.text = Data.ItemGetMess(no);
				item_controller.SetItem(no,1);
			}else if(No==1) {
				//レベアップ
				Data.sd.quest_lvup++;
				int gold = Data.sd.quest_lvup;
				// Gold is computed from the new claim count: count 1 gives (40+4+(int)2^2.4)*3 =
				// (44+5)*3 = 147.
				gold = (40+gold*4+(int)Mathf.Pow(1+gold,2.4f))*3;
				Data.sd.gold += (uint)gold;
				Data.ui.SetCoin();
				t_text.text = Data.txt[109]+gold+Data.txt[110];
			}else if(No==2) {
				//ダンジョン踏破
				int no = 456+Data.sd.quest_dungeon%4;
				Data.sd.quest_dungeon++;
				Data.GetItem(no);
				t_text.text = Data.ItemGetMess(no);
				item_controller.SetItem(no,1);
			}else if(No==3) {
				//バトル突破
				Data.sd.quest_batlle++;
				int gold = Data.sd.quest_batlle;
				// Count 1 gives (15+4+(int)2^2.3)*3 = (19+4)*3 = 69.
				gold = (15+gold*4+(int)Mathf.Pow(1+gold,2.3f))*3;
				Data.sd.gold += (uint)gold;
				Data.ui.SetCoin();
				t_text.text = Data.txt[111]+gold+Data.txt[112];
			}else if(No==4) {
				//クリスタル
				int no = 472+Data.sd.quest_crystal%8;
				Data.sd.quest_crystal++;
				Data.GetItem(no);
				t_text.text = Data.ItemGetMess(no);
				item_controller.SetItem(no,1);
			}else if(No==5) {
				//ねこメダルボーナス
				if(Data.sd.etc[24]!=1) {
					// An ad is shown before the bonus unless etc[24] is 1.
					Data.unityads.ShowUnityAds();
				}
				if(Data.sd.etc[3]%2==1) {
					//うお
					int no = UnityEngine.Random.Range(472,480);
					Data.GetItem(no);
					t_text.text = Data.ItemGetMess(no);
					item_controller.SetItem(no,1);
					Sound.PlaySe("cat1");
				}else{
					//リボンがかかった封筒
					int money = Data.eventroot.GoldRate()*600/100;
					Data.sd.gold += (uint)money;
					Data.ui.SetCoin();
					Sound.PlaySe("money");
					t_text.text = Data.txt[113]+money+Data.txt[114];
					Sound.PlaySe("cat2");
				}
				// etc_int[1], set to 12 when the row was built, is cleared once the bonus is
				// claimed.
				Data.sd.etc_int[1] = 0;
			}
			if(Type!=4) {
				iTween.ShakeScale(this.gameObject,iTween.Hash("x",0.5f,"y",0.5f,"time",0.25f));
				Data.ui.SetMessage(Data.txt[115]);
				Sound.PlaySe("item_get");
				Data.save();
				Data.ui.ChackTownImage();
				t_text.color = new Color(0.75f,1f,1f,1f);
			}
			// Type 4 makes later clicks do nothing until SetList rebuilds the row.
			Type = 4;
		}else if(Type==2) {
			//クエスト
			Data.ui.SetMessage(Data.txt[116]);
		}else if(Data.csv_ev[No+1].X_CHIP==-1) {
			//次のイベントがあるか・後処理の場合は
			if(Data.csv_ev[No+1].Y_PER>=100) {
				if(Data.csv_ev[No+1].Y_PER==100) {
					//チェック解除
					if(Data.GetFlag(8395)==0) {
						t_text.text = Data.txt[117];
						t_text2.text = "\n\n"+Data.txt[118];
						Data.ScreenCheck = true;
						Data.SetFlag(8395);
					}else{
						t_text.text = Data.txt[119];
						t_text2.text = "\n\n"+Data.txt[120];
						Data.ScreenCheck = true;
						Data.ResetFlag(8395);
					}
				}else if(Data.csv_ev[No+1].Y_PER==101) {
					//おいしさ
					if(Data.sd.etc[16]==0) {
						t_text.text = Data.txt[171];
						t_text2.text = "\n\n"+Data.txt[172];
						Data.sd.etc[16] = 1;
					}else{
						t_text.text = Data.txt[173];
						t_text2.text = "\n\n"+Data.txt[174];
						Data.sd.etc[16] = 0;
					}
				}else if(Data.csv_ev[No+1].Y_PER==102) {
					//・おいしそう
					if(Data.sd.etc[17]==0) {
						t_text.text = Data.txt[175];
						t_text2.text = "\n\n"+Data.txt[176];
						Data.sd.etc[17] = 1;
					}else{
						t_text.text = Data.txt[177];
						t_text2.text = "\n\n"+Data.txt[178];
						Data.sd.etc[17] = 0;
					}
				}
			}else{
				Data.eventroot.NextEvent(No);
			}
		}
	}

	/// <summary>
	/// Recomputes the shop row's display from current state, using the same purchase limit as
	/// ShopListButton. Sold-out rows turn grey, a red price means gold is short, and white means
	/// the item can be bought.
	/// </summary>
	public void UpdateItem() {
		uint price = CalcGold();
		int max_count = 1;
		t_text.text = SetShopItemText(No);
		if(Data.csv_item[No].TYPE>=100) {
			//うお
			max_count = (Data.sd.item[No]>=99&&Data.sd.item_Rank[No]>=10) ? 0 : 3;
		}else{
			//其の他の装備
			if(Data.sd.item[No]!=0) {
				max_count = 0;
			}
		}
		if(Data.sd.TownShop[TownNo,TownNum]>=max_count) {
			t_text2.text = "SoldOut";
		}else{
			t_text2.text = price.ToString();
		}
		if(Data.sd.TownShop[TownNo,TownNum]>=max_count) {
			t_text2.color = Color.gray;
			t_text.color = Color.gray;
		}else if(Data.sd.gold<price) {
			t_text2.color = Color.red;
			t_text.color = Color.gray;
		}else{
			t_text2.color = Color.white;
			t_text.color = new Color(0.9f,0.9f,0.9f);
		}
		// For items 336 and up that are still buyable, frame sprite 20+n shows the purchases left,
		// so a limit of 3 with one bought gives 22. Otherwise a plain frame is used when sold out
		// or when TYPE is below 100.
		if(Data.sd.TownShop[TownNo,TownNum]<max_count&&No>=336) {
			//なんばい
			int num = max_count-Data.sd.TownShop[TownNo,TownNum];
			item_controller.SetBaseSprite(20+num);
		}else{
			if(Data.sd.TownShop[TownNo,TownNum]>=max_count) {
				item_controller.SetBaseSprite(0);
			}
			if(Data.csv_item[No].TYPE<100) {
				item_controller.SetBaseSprite(0);
			}
		}
		i_coin.sprite = Data.ui.ui_sprites[0];
	}
	/// <summary>
	/// For equipment (TYPE below 100) the CSV GOLD is replaced by (uint)(3+TownNo+rank)^1.6*10,
	/// times purchases+1. Town 0 at rank 0 gives 3^1.6 = 5.80 → 5 → 50.
	/// </summary>
	public uint CalcGold() {
		uint price = Data.csv_item[No].GOLD;
		if(Data.csv_item[No].TYPE<100) {
			//其の他の装備品
			price = (uint)Mathf.Pow(3.0f+TownNo+Data.sd.item_Rank[No],1.6f)*10;
			if(Data.sd.TownShop[TownNo,TownNum]>0) {
				price *= Data.sd.TownShop[TownNo,TownNum]+1u;
			}
		}else{
			//『うお』
			price = (uint)Mathf.Pow(3.0f+TownNo+Data.sd.etc[0]*15,1.5f)*5;
			if(Data.sd.TownShop[TownNo,TownNum]>0) {
				price = (uint)Mathf.Pow(3.0f+TownNo+Data.sd.etc[0]*15+(Data.sd.TownShop[TownNo,TownNum]*2),1.5f)*5;
			}
			if(TownNo==47&&TownNum==4) {
				//センの山
				price = (uint)((float)price*0.9f);
			}else if(TownNo==49&&TownNum==3) {
				//脳筋町
				price = ((uint)((float)price*1.0f)*5);
			}else if(TownNum<2) {
				price = (uint)((float)price*1.1f);
			}else if(TownNum<4) {
				price = (uint)((float)price*0.9f);
			}else if(TownNum==4) {
				price = ((uint)((float)price*1.0f)*4);
			}else{
				//セール
				price = ((uint)((float)price*1.0f)*10);
			}
			if(Data.sd.etc[0]!=0) {
				price *= 2;
			}
		}
		// Prices above 100 keep two significant figures (12345 → 12000), and prices from 11 to 100
		// round down to tens (27 → 20). The ×4 for towns 49 and up is applied after rounding.
		if(price>100000) {
			price = (price/10000)*10000;
		}else if(price>10000) {
			price = (price/1000)*1000;
		}else if(price>1000) {
			price = (price/100)*100;
		}else if(price>100) {
			price = (price/10)*10;
		}else if(price>10) {
			price = (price/10)*10;
		}
		if(TownNo>=49) {
			price*= 4;
		}
		return price;
	}
	/// <summary>
	/// Equipment (TYPE below 30) gets a Body/Arms/Parts label for TYPE 0/10/20, its name, and each
	/// nonzero stat at five times its CSV value (STR 3 shows STR:15). Other items show only the
	/// name, with '==' turned into line breaks; the parameter shadows the No field.
	/// </summary>
	public string SetShopItemText(int No) {
		string t = "";
		if(Data.csv_item[No].TYPE==0) {
			t = "Body:";
		}else if(Data.csv_item[No].TYPE==10) {
			t = "Arms:";
		}else if(Data.csv_item[No].TYPE==20) {
			t = "Parts:";
		}else{
			t = "";
		}
		if(Data.csv_item[No].TYPE<30) {
			t += Data.csv_item[No].NAME;
			t += "\n";
			if(Data.csv_item[No].STR!=0) {
				t+="STR:"+Data.csv_item[No].STR*5+"  ";
			}
			if(Data.csv_item[No].INT!=0) {
				t+="INT:"+Data.csv_item[No].INT*5+"  ";
			}
			if(Data.csv_item[No].DEF!=0) {
				t+="DEF:"+Data.csv_item[No].DEF*5+"  ";
			}
			if(Data.csv_item[No].SPD!=0) {
				t+="SPD:"+Data.csv_item[No].SPD*5+"  ";
			}
		}else{
			t += Data.csv_item[No].NAME;
			t = t.Replace("==","\n");
		}
		return t;
	}

}
