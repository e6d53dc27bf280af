// TEMPORARY skeletons so the build links; replaced by the real classes
using UnityEngine;
public class UIController : MonoBehaviour {
	public int nestFace; public bool MessageSlow; public int MessColorType; public int MenuNo_next; public int Face;
	public Material material_hutuu; public Material material_kasan; public Sprite[] window_sprites; public Sprite[] ui_sprites;
	public void SetMessage(string text, int icon = -1) {}
	public bool GetMessActhive() { return false; }
	public void SetMessageWidth() {} public void MessageQuake() {} public void CloseWindow() {}
	public void SetUnderMessage(string s) {} public void SetUnderMessage_off() {}
	public void ComboText(string s) {} public void ComboColor(float a) {}
	public void SetCoin() {} public void SetGem() {} public void SetHpBar(int d) {} public void SetSpBar() {} public void ZeroBar(byte slot) {}
	public void SetEquip() {} public void UpdateEquip(int exp) {}
	public void TownOpen() {} public void TownClose() {} public void UpdateListALL() {}
	public void ChackTownAll() {} public int ChackTownOne(int x, int y) { return 0; } public void ChackTownImage() {}
	public void UpDownMenu() {} public void UpDownMenu_out() {} public void CloseEtcMove() {} public void SetLR(bool on) {}
	public void SetArrowImage(int no) {} public void SetEventGraphic(string name) {} public void BackUpDown_Image_Color() {} public void GameEnd() {}
}
