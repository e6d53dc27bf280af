/*
 * Drives one item button in a UI list. SetItem fills the button's base, icon and gauge images from
 * the global Data tables and the saved experience byte for the item, choosing sprites, tints, fill
 * level and clickability by item range and display type. The Button and the two child images are
 * looked up lazily on the first SetItem call, so Button_Active, the SetGage animations, UpdateBar
 * and UpdateBase expect SetItem to have run first. SetGage tweens the gauge fill through
 * UpdateBar, and GetGageFloat maps experience onto a fill between 0.5 and 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemController : MonoBehaviour {

	private Button b_base;
	private Image i_base;//後に変える場合も
	private Image i_icon;//アイコン
	private Image i_gage;//熟練度ゲージ

	/// <summary>
	/// Index into Data.sd.item and the other per-item tables. SetItem keeps the previous value when
	/// passed -1 and sets it to 0 for material IDs above 1000.
	/// </summary>
	public int item_no;

	void Awake () {
	
	}
	
	void Update () {
	
	}

	//アクティブ設定 (ゲージも影響あり)
	public void Button_Active(bool active){
		// Needs SetItem to have run once, since b_base and the images stay null until then;
		// inactive buttons tint the icon and gauge gray.
		b_base.interactable = active;

		if(active){
			i_icon.color = Color.white;
			i_gage.color = Color.white;
		}else{
			i_icon.color = Color.gray;
			i_gage.color = Color.gray;
		}
	}

	public void SetBaseSprite(int no){
		i_base.sprite = Data.item_sprites[no];
	}
	/// <summary>
	/// Caches components on first use and chooses the icon by ID range. It then styles gauge and
	/// base by item_no: 431 and below go through the rank thresholds, 432 and above use the exp
	/// digits and stored rank. IDs 527 and above 1114 override the result at the end.
	/// </summary>
	public void SetItem(int itemID,int type = 0){
		//type 0 アイテム画面・・・・・ゲージ、every、kakuyaku、排出 表示
		//type 1 魔王・・・・・熟練ゲージ非表示
		//type 2 units・・・・・簡易パーティ画面ゲージON

		if(i_base == null){
			b_base = GetComponent<Button>();
			i_base = GetComponent<Image>();
			i_gage = transform.FindChild("gauge").GetComponent<Image>();
			i_icon = transform.FindChild("icon").GetComponent<Image>();
			item_no = 0;
		}
		i_gage.color = Color.white;
		i_base.color = Color.white;

		if(itemID != -1){
			item_no = itemID;}

		//素材　
		if(itemID > 1000){
			// Material IDs are offset by 1000 into item_sprites, so 1005 shows item_sprites[5];
			// the save data is then read from slot 0.
			i_icon.sprite = Data.item_sprites[itemID - 1000];
			item_no = 0;

		//レシピ
		}else{i_icon.sprite = Data.item_equip[item_no];}

		i_base.sprite = Data.item_sprites[0];

		byte exp = Data.sd.item[item_no];

		if(type == 0 || type == 2){
			int rank = 0;

			i_gage.enabled = true;

			if(item_no <= 431){
				byte before = 0;
				// Walks the cumulative EQ_EXP thresholds, and rank stops at the first band whose
				// running total exceeds exp, or one past it on an exact match. If EQ_EXP began
				// 3,5, exp 4 passes 3 and stops below 8 with rank 1, and exp 3 also ends with rank
				// 1 through the equality branch. The gauge sprite steps up by one from 41 + 2 *
				// stored rank when the computed rank differs from the stored one.
				for(; rank <= 5; rank++){
					before += Data.EQ_EXP[rank];
					if (exp < before) {

						if (rank == Data.sd.item_Rank[item_no]) {
							i_gage.sprite = Data.item_sprites [41 + 2 * Data.sd.item_Rank [item_no]];
						} else {
							i_gage.sprite = Data.item_sprites [42 + 2 * Data.sd.item_Rank [item_no]];
						}
						break;

					} else if (exp == before) {
						if (rank == Data.sd.item_Rank[item_no]) {
							i_gage.sprite = Data.item_sprites [42 + 2 * Data.sd.item_Rank [item_no]];
						} else {
							i_gage.sprite = Data.item_sprites [43 + 2 * Data.sd.item_Rank [item_no]];
						}
						rank++;
						break;
					}
				}
			}else{//鍵
				// Items above 431 use exp directly as the rank.
				rank = exp;
				i_gage.sprite = Data.item_sprites[1];
			}

			//ボタンの表示状態を変更
			if(rank == 0 && Data.sd.item[item_no] != 1){//未使用
				//emptyならば
				if(b_base != null){
					b_base.interactable = false;
				}
				// A zero rank without the exp value 1 counts as never used: the icon is blacked
				// out, the base is dimmed to 60% gray and the gauge is hidden.
				i_icon.color = Color.black;
				i_base.color = new Color(0.6f,0.6f,0.6f);
				i_gage.enabled = false;

				i_icon.gameObject.SetActive(true);//アイコンを表示
				i_gage.gameObject.SetActive(false);

			}else{//初使用以降
				//emptyでないならば
				if(b_base != null){
					b_base.interactable = true;
				}
				i_icon.color = Color.white;
				i_base.color = Color.white;
				i_gage.enabled = true;//もしゲージが存在する場合、常にTrueでいいはず

				i_icon.gameObject.SetActive(true);//アイコンを表示
				i_gage.gameObject.SetActive(true);

			}

			// Rows whose TYPE is 100 stay clickable whatever their rank.
			if(Data.csv_item[item_no].TYPE == 100){
				b_base.interactable = true;
			}

		}


		if(type == 1){//魔王へ
			if(b_base != null){
				b_base.interactable = false;
			}
			i_base.sprite = Data.item_sprites[0];
			i_icon.color = Color.white;
			i_gage.enabled = false;
		}

		// Default fill from the exp bands; both branches below may replace it.
		i_gage.fillAmount = GetGageFloat(exp);

		if(item_no >= 432){

			//武器種はゲージなし
			if(exp == 0){
				i_gage.fillAmount = (0f);
			}else{
				i_gage.fillAmount = (1f);
			}
			i_gage.fillAmount = 0.5f;

			if(type != 1){
			// Base frame 21 to 29 is chosen by exp or its tens digit, so exp 34 has tens digit 3
			// and gets sprite 23. Values of 100 and more match none of these and keep the earlier
			// base.
			if(exp == 1 || exp / 10==1){
				i_base.sprite = Data.item_sprites[ 21];
			}
			if(exp == 2 || exp / 10==2){
				i_base.sprite = Data.item_sprites[ 22];
			}
				if(exp == 3 || exp / 10==3){
					i_base.sprite = Data.item_sprites[ 23];
				}
				if(exp == 4 || exp / 10==4){
					i_base.sprite = Data.item_sprites[ 24];
				}
				if(exp == 5 || exp / 10==5){
					i_base.sprite = Data.item_sprites[ 25];
				}
				if(exp == 6 || exp / 10==6){
					i_base.sprite = Data.item_sprites[ 26];
				}
				if(exp == 7 || exp / 10==7){
					i_base.sprite = Data.item_sprites[ 27];
				}
				if(exp == 8 || exp / 10==8){
					i_base.sprite = Data.item_sprites[ 28];
				}
				if(exp == 9 || exp / 10==9){
					i_base.sprite = Data.item_sprites[ 29];
				}
				if(exp >= 10){
					// From 10 upward the gauge sprite cycles through 6 to 15 with the ones digit:
					// exp 34 gives 6 + 33 % 10 = 9.
					i_gage.sprite = Data.item_sprites[6 + ((exp -1) % 10)];
				}else{
					i_gage.enabled = false;
				}

				float rank = Data.sd.item_Rank[item_no];

				// Stored rank fills the upper half in tenths, so rank 4 gives 0.5 + 0.4 * 0.5 =
				// 0.7.
				i_gage.fillAmount = 0.5f + (( rank )/ 10f) * 0.5f;


				//improve
				if (exp < 10 && rank != 0) {
					i_gage.sprite = Data.item_sprites [17];
					i_gage.enabled = true;
						
				}





			}
			// Sibling index 1 draws the gauge after the first child, while index 0 below puts it
			// first and so underneath.
			i_gage.transform.SetSiblingIndex(1);//後ろに
		}else{

			//武器系
			bool canImprove = false;
			//improve
			if (Data.sd.item [item_no] >= Data.EQ_EXP2 [Data.sd.item_Rank [item_no]]) {
				// The item can be improved once exp reaches the EQ_EXP2 entry for its stored rank.
				canImprove = true;
			}

			//クリア済みの鍵
			if (Data.sd.item [item_no] == 1) {
				// An exp value of exactly 1 shows sprite 19 with a full gauge placed at sibling
				// index 1.
				i_gage.sprite = Data.item_sprites [19];
				i_gage.fillAmount = (1f);
				i_gage.transform.SetSiblingIndex (1);
			}else{
				if(type == 0){
					//装備されているならば
					if (item_no == Data.sd.equip [0, 0] || item_no == Data.sd.equip [1, 0] ||item_no == Data.sd.equip [2, 0])  {
						// An item in any of the three equip slots gets frame 20 and becomes
						// Data.now_item.
						i_base.sprite = Data.item_sprites [20];
						Data.now_item = this;
					}else{
						i_gage.transform.SetSiblingIndex (0);
					}
				}else{
					i_gage.transform.SetSiblingIndex (0);
				}
			}



			if(canImprove == true){

				// Improvable items show a full gauge and frame 16, except equipped ones on the
				// item screen, which keep frame 20.
				i_gage.fillAmount = (1f);

				if(type == 0 && (item_no == Data.sd.equip [0, 0] || item_no == Data.sd.equip [1, 0] ||item_no == Data.sd.equip [2, 0])){
				
				}else{i_base.sprite = Data.item_sprites[16];}

			}
		}


		// These ID checks use the argument, not item_no, and run last so they override everything
		// above; an ID above 1114 is also a material ID.
		if (itemID == 527) {
			i_icon.sprite = Data.item_sprites [143];
			i_base.sprite = Data.item_sprites[ 0];
			i_gage.enabled = false;
		}



		if (itemID > 1114) {
			i_base.sprite = Data.item_sprites[ 81];
		}

	}

	public void SetGage(byte to){
		// Lifts the button 40 units over 0.4 s, tweens the fill from its current value to the
		// level for exp 'to' over 0.8 s via UpdateBar, then lowers the button again from 1.2 s,
		// for 1.6 s in all.
		iTween.MoveAdd(this.gameObject,iTween.Hash("y",40f,"time",0.4f,"easetype",iTween.EaseType.easeInOutQuad));//上へ

		iTween.ValueTo(this.gameObject,iTween.Hash("from",i_gage.fillAmount,"to",GetGageFloat(to),"delay",0.4f,"time",0.8f,
			"onupdate","UpdateBar","easetype",(iTween.EaseType.easeInOutQuad)));

		iTween.MoveAdd(this.gameObject,iTween.Hash("y",-40f,"time",0.4f,"delay",1.2f,"easetype",iTween.EaseType.easeInOutQuad));//zurueck
	}

	public void  SetGage2(){//立ち絵用

		iTween.MoveAdd(this.gameObject,iTween.Hash("y",40f,"time",0.4f,"easetype",iTween.EaseType.easeInOutQuad));//上へ

		// Same sequence as SetGage, but it always fills to 1.
		iTween.ValueTo(this.gameObject,iTween.Hash("from",i_gage.fillAmount,"to",1,"delay",0.4f,"time",0.8f,
			"onupdate","UpdateBar","easetype",(iTween.EaseType.easeInOutQuad)));

		iTween.MoveAdd(this.gameObject,iTween.Hash("y",-40f,"time",0.4f,"delay",1.2f,"easetype",iTween.EaseType.easeInOutQuad));//zurueck
	}

	public void SetGage3(){//ランクアップ用
		//上に上がる
		iTween.PunchPosition(this.gameObject,iTween.Hash("y",50,"time",1f));
	}

	public void SetGage4(){

	}

	public void UpdateBar(float value){
		// Callback target for the ValueTo tweens, named in their onupdate key.
		i_gage.fillAmount = value;
	}

	public void UpdateBase(){
		byte exp = Data.sd.item[item_no];
		byte before = 0;
		// Picks gauge sprite 0 to 3 by the first of four cumulative EQ_EXP bands that exp falls
		// below; past all four, the sprite is left as it was.
		for(int rank = 0; rank < 4; rank++){
			
			before += Data.EQ_EXP[rank];
			if (exp < before) {
				i_gage.sprite = Data.item_sprites [  rank];//１枚目の時だけ対応させればおっけー
				break;
			}
		}
	}

	private float GetGageFloat(byte num){

		// Zero exp gives the half-full base line.
		if (num <= 0) {
			return 0.5f;
		}

		byte sum = 0;
		for (int rank = 0; rank <= 5; rank++) {
			// Progress inside the current band is scaled to 0.5 to 1. If EQ_EXP began 3,5, exp 5
			// lies 2 into the second band and returns 2/5 * 0.5 + 0.5 = 0.7. Exp beyond all six
			// bands returns 0.
			if (num < sum+Data.EQ_EXP [rank]) {
				return ((float)(num- sum) /Data.EQ_EXP [rank] )* 0.5f+0.5f;
			}
			sum += Data.EQ_EXP [rank];
		}
		return 0;
	}

}
