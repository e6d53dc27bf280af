/*
 * Drives the on-screen interface: the message window with its yes/no answer, the HP, MP, SP and
 * gold figures, the three equipment slots, the town and equipment menus, and the quit window.
 * Awake looks up each part by child name once and wires the buttons, so every named child must
 * already exist under this object when it runs. The public methods are called from game code and
 * read the game state straight from Data (sd, csv_item, csv_ev, eventroot, playercontroller)
 * instead of keeping copies. Menu rows are instantiated from prefabs each time a menu opens and
 * destroyed by CloseMenus, and opening or closing a menu moves Data.is_state between FIELD and
 * MENU_1.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIController : MonoBehaviour {

	/// <summary>
	/// Read by SetIcon when the icon is 0: a value above 0 shows as "face N", and 0 or less leaves
	/// the icon text empty.
	/// </summary>
	public int nestFace = 0;	//face of the next message
	public int Face = -2;		//face shown now (-2 none)
	public bool MessageSlow = false;
	public int MessColorType = 0;	//0 normal, 1 hero's view
	public int MenuNo_next = -2;
	public Sprite[] window_sprites;
	public Sprite[] ui_sprites;
	public Material material_hutuu;	//normal
	public Material material_kasan;	//additive

	//message window
	GameObject o_message;
	Text t_message;
	Text t_icon;
	Image i_icon;
	GameObject o_yes;
	GameObject o_no;
	//figures
	Text t_under;
	Text t_combo;
	Text t_gold;
	Text t_hp;
	Text t_mp;
	Text t_sp;
	Image i_hp;
	Image i_mp;
	Image i_sp;
	/// <summary>
	/// Seconds left before the HP text goes back to white; SetHpBar sets it to 0.5 and Update
	/// counts it down.
	/// </summary>
	float hp_flash = 0;
	//equipment panel
	static readonly string[] slot_text = {"Body","Arms","Parts"};
	GameObject o_panel;
	/// <summary>
	/// Indexed by slot: 0 Body, 1 Arms, 2 Parts, the same order as slot_text and the first index of
	/// Data.sd.equip.
	/// </summary>
	ItemController[] equip_item = new ItemController[3];
	Text[] t_equip = new Text[3];
	//town and menus
	GameObject o_town;
	Text t_town;
	GameObject o_town_menu;
	Text t_town_menu;
	GameObject o_inn;
	Text t_inn;
	GameObject o_equip_menu;
	Text t_equip_menu;
	GameObject o_close;
	/// <summary>
	/// Every row made by NewRow is kept here so CloseMenus can destroy them all; shop_rows holds
	/// only the shop rows, which UpdateListALL refreshes after a purchase.
	/// </summary>
	List<GameObject> rows = new List<GameObject>();
	List<ListController> shop_rows = new List<ListController>();
	//the rest
	GameObject o_lr;
	Image i_arrow;
	GameObject o_picture;
	Image i_picture;
	GameObject o_end;

	void Awake () {
		// Materials are only created when none were assigned before Awake.
		if(material_hutuu == null) material_hutuu = new Material(Shader.Find("Sprites/Default"));
		if(material_kasan == null) material_kasan = new Material(Shader.Find("Particles/Additive"));
		//window and ui sprites from the item sheet (placeholders)
		Sprite[] sheet = Resources.LoadAll<Sprite>("item");
		window_sprites = new Sprite[2];
		ui_sprites = new Sprite[8];
		// Both arrays take sprites from the start of the sheet; if the sheet holds fewer, the
		// remaining entries stay null.
		for(int i = 0;i < window_sprites.Length && i < sheet.Length;i++) {
			window_sprites[i] = sheet[i];
		}
		for(int i = 0;i < ui_sprites.Length && i < sheet.Length;i++) {
			ui_sprites[i] = sheet[i];
		}

		o_message = transform.FindChild("MessageWindow").gameObject;
		t_message = o_message.transform.FindChild("Message").GetComponent<Text>();
		t_icon = o_message.transform.FindChild("Icon").GetComponent<Text>();
		i_icon = o_message.transform.FindChild("IconImage").GetComponent<Image>();
		o_yes = o_message.transform.FindChild("Yes").gameObject;
		o_no = o_message.transform.FindChild("No").gameObject;

		t_under = transform.FindChild("UnderMessage").GetComponent<Text>();
		t_combo = transform.FindChild("Combo").GetComponent<Text>();
		t_gold = transform.FindChild("Gold").GetComponent<Text>();
		t_hp = transform.FindChild("HP").GetComponent<Text>();
		t_mp = transform.FindChild("MP").GetComponent<Text>();
		t_sp = transform.FindChild("SP").GetComponent<Text>();
		i_hp = transform.FindChild("HPBar").GetComponent<Image>();
		i_mp = transform.FindChild("MPBar").GetComponent<Image>();
		i_sp = transform.FindChild("SPBar").GetComponent<Image>();

		o_panel = transform.FindChild("Panel").gameObject;
		for(int i = 0;i < 3;i++) {
			// The index is copied into a fresh local so each listener keeps its own slot; a lambda
			// capturing i would see 3 by the time it runs.
			int slot = i;
			GameObject obj = o_panel.transform.FindChild("Equip"+i).gameObject;
			equip_item[i] = obj.GetComponent<ItemController>();
			obj.GetComponent<Button>().onClick.AddListener(() => OpenEquip(slot));
			t_equip[i] = o_panel.transform.FindChild(slot_text[i]).GetComponent<Text>();
		}

		o_town = transform.FindChild("Town").gameObject;
		t_town = o_town.GetComponent<Text>();
		o_town.GetComponent<Button>().onClick.AddListener(TownButton);
		o_town_menu = transform.FindChild("TownMenu").gameObject;
		t_town_menu = o_town_menu.GetComponent<Text>();
		o_inn = o_town_menu.transform.FindChild("Inn").gameObject;
		t_inn = o_inn.GetComponent<Text>();
		o_equip_menu = transform.FindChild("EquipMenu").gameObject;
		t_equip_menu = o_equip_menu.GetComponent<Text>();
		o_close = transform.FindChild("Close").gameObject;
		o_close.GetComponent<Button>().onClick.AddListener(CloseWindow);

		o_lr = transform.FindChild("Arrows").gameObject;
		i_arrow = transform.FindChild("ArrowImage").GetComponent<Image>();
		o_picture = transform.FindChild("Picture").gameObject;
		i_picture = transform.FindChild("PictureImage").GetComponent<Image>();

		o_end = transform.FindChild("EndWindow").gameObject;
		// EndYes quits the application; EndNo only hides the window again.
		o_end.transform.FindChild("EndYes").GetComponent<Button>().onClick.AddListener(Application.Quit);
		o_end.transform.FindChild("EndNo").GetComponent<Button>().onClick.AddListener(() => o_end.SetActive(false));

		// Everything but the figures and the equipment panel starts hidden until SetMessage,
		// TownOpen, the menus, SetLR, SetEventGraphic, GameEnd or SetUnderMessage shows it.
		o_message.SetActive(false);
		o_town.SetActive(false);
		o_town_menu.SetActive(false);
		o_equip_menu.SetActive(false);
		o_close.SetActive(false);
		o_lr.SetActive(false);
		o_picture.SetActive(false);
		i_picture.gameObject.SetActive(false);
		o_end.SetActive(false);
		t_under.gameObject.SetActive(false);
	}

	void Update () {
		//hp flash
		if(hp_flash > 0) {
			hp_flash -= Time.deltaTime;
			if(hp_flash <= 0) {
				t_hp.color = Color.white;
			}
		}
		//the event picture ends with the event
		if(o_picture.activeSelf && Data.is_state == STATE.FIELD) {
			o_picture.SetActive(false);
			i_picture.gameObject.SetActive(false);
		}
	}

	//---------- message window ----------

	//null or -1000 closes; icon: item id, 0 face nestFace, negative a frame
	public void SetMessage(string text,int icon = -1) {
		if(text == null || icon == -1000) {
			o_message.SetActive(false);
			return;
		}
		// Carriage returns are dropped so text with Windows line ends neither shows them nor hides
		// a closing question mark from the check below.
		text = text.Replace("\r","");
		o_message.SetActive(true);
		t_message.text = text;
		if(MessColorType == 1) {
			t_message.color = new Color(0.7f,0.9f,1f,1f);
		}else{
			t_message.color = Color.white;
		}
		SetIcon(icon);
		//shown: a tap goes on (next_ok); a question waits for yes/no
		bool question = text.TrimEnd().EndsWith("?") || text.TrimEnd().EndsWith("？");
		o_yes.SetActive(question);
		o_no.SetActive(question);
		if(Data.eventroot != null) {
			Data.eventroot.next_ok = !question;
		}
	}

	void SetIcon(int icon) {
		// Cleared first so an item sprite from the previous message does not stay behind a face or
		// frame icon.
		i_icon.sprite = null;
		if(icon == 0) {
			Face = nestFace;
			t_icon.text = (nestFace > 0) ? "face "+nestFace : "";
		}else if(icon > 0) {
			if(icon < Data.csv_item.Length && !string.IsNullOrEmpty(Data.csv_item[icon].NAME)) {
				t_icon.text = "item "+Data.csv_item[icon].NAME.Replace("==","\n").Split('\n')[0];
			}else{
				t_icon.text = "icon "+icon;
			}
			// Ids above 1000 index item_sprites by icon minus 1000 (1005 uses item_sprites[5]);
			// smaller ids index item_equip directly.
			if(icon > 1000) {
				if(icon-1000 < Data.item_sprites.Length) i_icon.sprite = Data.item_sprites[icon-1000];
			}else if(icon < Data.item_equip.Length) {
				i_icon.sprite = Data.item_equip[icon];
			}
		}else{
			// Frames are picked by -icon: -1 system, -2 thought up to -6 score; the default icon
			// of -1 therefore shows "system", and -7 or lower shows "frame -7".
			string[] frame = {"","system","thought","notice","signboard","UFO","score"};
			if(-icon < frame.Length) {
				t_icon.text = frame[-icon];
			}else{
				t_icon.text = "frame "+icon;
			}
		}
	}

	public bool GetMessActhive() {
		return o_message.activeSelf;
	}

	//English layout
	public void SetMessageWidth() {
		t_message.fontSize = 12;
	}

	public void MessageQuake() {
		iTween.ShakePosition(o_message,iTween.Hash("x",8f,"time",0.5f));
	}

	public void SetUnderMessage(string text) {
		t_under.gameObject.SetActive(true);
		t_under.text = text;
	}

	public void SetUnderMessage_off() {
		t_under.gameObject.SetActive(false);
	}

	public void ComboText(string text) {
		t_combo.text = text;
	}

	public void ComboColor(float alpha) {
		Color c = t_combo.color;
		c.a = alpha;
		t_combo.color = c;
	}

	//---------- figures ----------

	public void SetCoin() {
		t_gold.text = Data.sd.gold.ToString();
	}

	public void SetGem() {
		int max = Data.playercontroller.MAXMP;
		t_mp.text = Data.sd.mp+"/"+max;
		// A max of 0 gives an empty bar instead of a division by zero.
		i_mp.fillAmount = (max > 0) ? (float)Data.sd.mp/max : 0;
	}

	/// <summary>
	/// num is the change in HP: negative flashes red, positive green, and 0 only redraws the
	/// figures.
	/// </summary>
	public void SetHpBar(int num) {
		int max = Data.playercontroller.MAXHP;
		t_hp.text = Data.sd.hp+"/"+max;
		i_hp.fillAmount = (max > 0) ? (float)Data.sd.hp/max : 0;
		//flash on a change
		if(num < 0) {
			t_hp.color = Color.red;
			hp_flash = 0.5f;
		}else if(num > 0) {
			t_hp.color = new Color(0.5f,1f,0.5f,1f);
			hp_flash = 0.5f;
		}
	}

	public void SetSpBar() {
		// sp_skill counts hundredths of a percent, 10000 being full: 4550 shows "45%" and fills
		// the bar to 0.455; TownButton needs the full 10000 for a power-up.
		t_sp.text = (Data.sd.sp_skill/100)+"%";
		i_sp.fillAmount = Data.sd.sp_skill/10000f;
	}

	//bar of a slot after its level-up
	public void ZeroBar(byte slot) {
		// The byte cannot be negative, so only the upper bound is checked.
		if(slot < 3) {
			SetEquipSlot(slot);
		}
	}

	//---------- equipment ----------

	public void SetEquip() {
		for(int i = 0;i < 3;i++) {
			SetEquipSlot(i);
		}
	}

	void SetEquipSlot(int i) {
		int id = Data.sd.equip[i,0];
		equip_item[i].SetItem(id,0);
		t_equip[i].text = ItemText(id);
	}

	string ItemText(int id) {
		// EQ_EXP2[rank] is the exp the item needs to leave that rank; at MAX_EQUIP_RANK there is
		// no next threshold, so no exp is shown.
		int rank = Data.sd.item_Rank[id];
		string s = Data.csv_item[id].NAME+", rank "+rank;
		if(rank < Data.MAX_EQUIP_RANK) {
			s += ", exp "+Data.sd.item[id]+"/"+Data.EQ_EXP2[rank];
		}else{
			s += " (max)";
		}
		return s;
	}

	//equipped items gain exp; e0: <100 changed, 100 next rank, 255 unchanged
	public void UpdateEquip(int exp) {
		for(int i = 0;i < 3;i++) {
			int id = Data.sd.equip[i,0];
			int rank = Data.sd.item_Rank[id];
			int old = Data.sd.item[id];
			// sd.item keeps the item's total exp, capped at 99 so it fits the byte, and is not
			// reset by a rank up.
			int now = old+exp;
			if(now > 99) {
				now = 99;
			}
			Data.sd.item[id] = (byte)now;
			// Starts as unchanged; an item whose exp is already at 99 keeps 255.
			Data.e0[i] = 255;
			// One call raises the rank by one at most, even if the new total passes several
			// thresholds.
			if(rank < Data.MAX_EQUIP_RANK && now >= Data.EQ_EXP2[rank]) {
				//rank up
				Data.sd.item_Rank[id]++;
				Data.e0[i] = 100;
			}else if(now != old) {
				int per = 99;
				if(rank < Data.MAX_EQUIP_RANK) {
					int low = (rank == 0) ? 0 : Data.EQ_EXP2[rank-1];
					// Progress within the rank: with EQ_EXP2[rank-1] at 20 and EQ_EXP2[rank] at
					// 50, a total of 35 gives (35-20)*100/30 = 50.
					per = (now-low)*100/(Data.EQ_EXP2[rank]-low);
				}
				if(per < 0) per = 0;
				if(per > 99) per = 99;
				Data.e0[i] = (byte)per;
			}
		}
		SetEquip();
	}

	//slot button: the equipment menu on the field
	void OpenEquip(int slot) {
		// Slot buttons do nothing in battles or events; they only open the menu on the field or
		// switch it while a menu is open.
		if(Data.is_state != STATE.FIELD && Data.is_state != STATE.MENU_1) {
			return;
		}
		ShowEquip(slot);
		Data.is_state = STATE.MENU_1;
	}

	//owned items of a slot to wear
	void ShowEquip(int slot) {
		CloseMenus();
		t_equip_menu.text = slot_text[slot];
		int n = 0;
		// Each slot owns 144 consecutive item ids (slot 0 ids 0 to 143, slot 1 144 to 287, slot 2
		// 288 to 431), and an id is listed only while its sd.item exp is non-zero.
		for(int id = slot*144;id < slot*144+144;id++) {
			if(Data.sd.item[id] == 0) {
				continue;
			}
			GameObject row = NewRow("Prefabs/EquipRow",o_equip_menu,"Wear"+n);
			string s = ItemText(id);
			if(Data.sd.equip[slot,0] == id) {
				s += " (worn)";
			}
			row.GetComponent<Text>().text = s;
			int item = id;
			row.GetComponent<Button>().onClick.AddListener(() => Wear(item));
			n++;
		}
		o_equip_menu.SetActive(true);
		o_close.SetActive(true);
	}

	void Wear(int id) {
		// The figures are redrawn after equipping because the bars read MAXHP and MAXMP from the
		// player controller; the choice is saved before the menu closes.
		Data.playercontroller.Equip(id);
		SetEquip();
		SetHpBar(0);
		SetGem();
		Data.save();
		CloseWindow();
	}

	//---------- town ----------

	public void TownOpen() {
		o_town.SetActive(true);
		ChackTownImage();
	}

	public void TownClose() {
		o_town.SetActive(false);
		if(o_town_menu.activeSelf) {
			CloseWindow();
		}
	}

	//the town button: the town menu, or the power-up in battle
	void TownButton() {
		// In battle the button is the power-up: it needs full SP and no type-4 power-up already
		// running, spends all SP for 10 seconds and hides itself; elsewhere it toggles the town
		// menu.
		if(Data.is_state == STATE.BATTLE || Data.is_state == STATE.BATTLE_START) {
			if(Data.sd.sp_skill >= 10000 && Data.playercontroller.PowUpType != 4) {
				Data.playercontroller.PowUpType = 4;
				Data.playercontroller.PowUpTime = 10f;
				Data.sd.sp_skill = 0;
				SetSpBar();
				Sound.PlaySe("powup");
				o_town.SetActive(false);
			}
		}else if(o_town_menu.activeSelf) {
			CloseWindow();
		}else if(Data.is_state == STATE.FIELD || Data.is_state == STATE.MENU_1) {
			OpenTown();
		}
	}

	void OpenTown() {
		CloseMenus();
		bool town = Data.is_shop || Data.is_quest;
		int ev = Data.eventroot.GetTownEvent(0);
		// The heading is the town event's message with "==" turned into spaces, or "town" or
		// "bonus" when there is no town event.
		t_town_menu.text = (ev >= 0) ? Data.csv_ev[ev].mess.Replace("=="," ").Replace("\r","") : (town ? "town" : "bonus");
		t_inn.text = (Data.is_bonus != 0) ? "bonus" : "inn";
		//shop: the items of this town's 'S' row
		if(ev >= 0 && Data.csv_ev[ev].OBJ != null) {
			// town_no is the number of 'S' rows before this event, the town's index, capped at 63;
			// SetTown gets it with k, the item's place in OBJ.
			int town_no = 0;
			for(int i = 0;i < ev;i++) {
				if(Data.csv_ev[i].TYPE == 'S') town_no++;
			}
			if(town_no > 63) town_no = 63;
			int n = 0;
			for(int k = 0;k < Data.csv_ev[ev].OBJ.Length && k < 6;k++) {
				int id = Data.csv_ev[ev].OBJ[k];
				// Invalid ids are skipped without freeing their place: k still counts them, and
				// only the first six entries of OBJ are read.
				if(id <= 0 || id >= Data.csv_item.Length) continue;
				ListController list = NewList("Shop"+n);
				list.SetTown(town_no,k);
				list.SetList(id,0);
				NameTexts(list,"Shop"+n);
				shop_rows.Add(list);
				n++;
			}
		}
		if(town) {
			//counted quests
			for(int q = 0;q < 6;q++) {
				ListController list = NewList("Quest"+q);
				list.SetList(q,2);
				NameTexts(list,"Quest"+q);
			}
			//sub-quests and options here, signboards read
			int sub = 0;
			int sign = 0;
			for(int i = 0;i < Data.csv_ev.Length;i++) {
				if(Data.eventroot.GetTalkEvent(i)) {
					ListController list = NewList("Sub"+sub);
					list.SetList(i,1);
					NameTexts(list,"Sub"+sub);
					sub++;
				}else if(Data.eventroot.GetKanbanEvent(i)) {
					ListController list = NewList("Sign"+sign);
					list.SetList(i,3);
					NameTexts(list,"Sign"+sign);
					sign++;
				}
			}
		}
		o_town_menu.SetActive(true);
		o_close.SetActive(true);
		Data.is_state = STATE.MENU_1;
	}

	GameObject NewRow(string prefab,GameObject parent,string name) {
		GameObject row = Object.Instantiate(Resources.Load(prefab)) as GameObject;
		row.name = name;
		row.transform.SetParent(parent.transform,false);
		rows.Add(row);
		return row;
	}

	ListController NewList(string name) {
		return NewRow("Prefabs/ListRow",o_town_menu,name).GetComponent<ListController>();
	}

	//readable names for the row's texts
	void NameTexts(ListController list,string name) {
		list.transform.FindChild("Text1").gameObject.name = name+"Text";
		list.transform.FindChild("Text2").gameObject.name = name+"Info";
	}

	//after a purchase
	public void UpdateListALL() {
		foreach(ListController list in shop_rows) {
			list.UpdateItem();
		}
	}

	//Town_Check[n]: the n-th 'S' town has an open request
	public void ChackTownAll() {
		int n = 0;
		// Town_Check follows the order of the 'S' rows; rows beyond its length are left out.
		for(int i = 0;i < Data.csv_ev.Length && n < Data.Town_Check.Length;i++) {
			if(Data.csv_ev[i].TYPE == 'S') {
				Data.Town_Check[n] = (byte)ChackTownOne(Data.csv_ev[i].X_CHIP,Data.csv_ev[i].Y_PER);
				n++;
			}
		}
	}

	//1 while an open request ('Q' row, options aside) is at this tile
	public int ChackTownOne(int x,int y) {
		for(int i = 0;i < Data.csv_ev.Length;i++) {
			if(Data.csv_ev[i].TYPE != 'Q' || Data.csv_ev[i].X_CHIP != x || Data.csv_ev[i].Y_PER != y) {
				continue;
			}
			if(Data.eventroot.CheckFlag(i)) {
				continue;
			}
			// A 'Q' row whose next row has X_CHIP -1 and Y_PER of 100 or more does not count as
			// open.
			if(i+1 < Data.csv_ev.Length && Data.csv_ev[i+1].X_CHIP == -1 && Data.csv_ev[i+1].Y_PER >= 100) {
				continue;
			}
			return 1;
		}
		return 0;
	}

	//label of the town button
	public void ChackTownImage() {
		// Town_Check is refreshed first, each time the button is shown or relabelled.
		ChackTownAll();
		if(Data.is_state == STATE.BATTLE || Data.is_state == STATE.BATTLE_START) {
			t_town.text = "power up";
		}else if(!Data.is_shop && !Data.is_quest) {
			t_town.text = "bonus";
		}else if(ChackTownOne(Data.PosX,Data.PosY) == 1) {
			t_town.text = "town menu (request open)";
		}else{
			t_town.text = "town menu";
		}
		t_inn.text = (Data.is_bonus != 0) ? "bonus" : "inn";
	}

	//---------- menus and the rest ----------

	//event steps 40/41: the menu up (equipment list) and down
	public void UpDownMenu() {
		ShowEquip(0);
	}

	public void UpDownMenu_out() {
		CloseWindow();
	}

	void CloseMenus() {
		foreach(GameObject row in rows) {
			// Rows are deactivated first because Destroy only takes effect at the end of the
			// frame; this way they vanish at once.
			row.SetActive(false);
			Object.Destroy(row);
		}
		rows.Clear();
		shop_rows.Clear();
		o_town_menu.SetActive(false);
		o_equip_menu.SetActive(false);
		o_close.SetActive(false);
	}

	public void CloseEtcMove() {
		CloseMenus();
	}

	public void CloseWindow() {
		CloseMenus();
		// Only MENU_1 returns to FIELD, so closing during a battle or event leaves the state
		// alone.
		if(Data.is_state == STATE.MENU_1) {
			Data.is_state = STATE.FIELD;
		}
	}

	//arrow tiles
	public void SetLR(bool on) {
		o_lr.SetActive(on);
	}

	//3 field, 7 battle
	public void SetArrowImage(int no) {
		if(no < ui_sprites.Length) {
			i_arrow.sprite = ui_sprites[no];
		}
	}

	public void SetEventGraphic(string name) {
		o_picture.GetComponent<Text>().text = name;
		i_picture.sprite = Resources.Load<Sprite>(name);
		// Update hides the picture again as soon as the state is back to FIELD.
		o_picture.SetActive(true);
		i_picture.gameObject.SetActive(true);
	}

	public void BackUpDown_Image_Color() {
		o_panel.GetComponent<Image>().color = Color.white;
	}

	//Escape: ask, then quit
	public void GameEnd() {
		o_end.SetActive(true);
	}
}
