using UnityEngine;
using UnityEngine.UI;

public static partial class Scene {

	// the Canvas with UIController and the children it finds by name, and the rows it instantiates
	static void Canvas() {
		Transform canvas = Object("Canvas", null, typeof(UIController)).transform;

		// figures and lines
		UI("Gold", canvas, typeof(Text));
		UI("HP", canvas, typeof(Text));
		UI("HPBar", canvas, typeof(Image));
		UI("MP", canvas, typeof(Text));
		UI("MPBar", canvas, typeof(Image));
		UI("SP", canvas, typeof(Text));
		UI("SPBar", canvas, typeof(Image));
		UI("Combo", canvas, typeof(Text));
		UI("UnderMessage", canvas, typeof(Text));
		Label(UI("Arrows", canvas, typeof(Text)), "< left or right >");
		UI("ArrowImage", canvas, typeof(Image));
		UI("Picture", canvas, typeof(Text));
		UI("PictureImage", canvas, typeof(Image));

		// equipment panel: three item slots and their names
		Transform panel = UI("Panel", canvas, typeof(Image)).transform;
		string[] slot = { "Body", "Arms", "Parts" };
		for (int i = 0; i < 3; i++) {
			Item("Equip" + i, panel);
			UI(slot[i], panel, typeof(Text));
		}

		// town button, town and equipment menus
		UI("Town", canvas, typeof(Button), typeof(Text));
		Transform town = UI("TownMenu", canvas, typeof(Text)).transform;
		Button inn = UI("Inn", town, typeof(Button), typeof(Text)).GetComponent<Button>();
		inn.onClick.AddListener(() => Data.eventroot.InnEvent());
		UI("EquipMenu", canvas, typeof(Text));
		Label(UI("Close", canvas, typeof(Button), typeof(Text)), "close");

		// message window with the yes/no answer
		Transform window = UI("MessageWindow", canvas, typeof(Image)).transform;
		UI("Icon", window, typeof(Text));
		UI("IconImage", window, typeof(Image));
		UI("Message", window, typeof(Text));
		GameObject yes = Label(UI("Yes", window, typeof(Button), typeof(Text)), "yes");
		GameObject no = Label(UI("No", window, typeof(Button), typeof(Text)), "no");
		yes.GetComponent<Button>().onClick.AddListener(() => Data.eventroot.YESEvent());
		no.GetComponent<Button>().onClick.AddListener(() => Data.eventroot.NOEvent());

		// quit question (Escape)
		Transform end = UI("EndWindow", canvas, typeof(Image)).transform;
		Label(UI("EndMessage", end, typeof(Text)), "Quit the game?");
		Label(UI("EndYes", end, typeof(Button), typeof(Text)), "quit");
		Label(UI("EndNo", end, typeof(Button), typeof(Text)), "back");

		// list row of the town menu (ListController)
		GameObject row = UI("ListRow", null, typeof(Image), typeof(Button), typeof(ListController));
		UI("coin", row.transform, typeof(Image));
		UI("Text1", row.transform, typeof(Text));
		UI("Text2", row.transform, typeof(Text));
		Item("item_list", row.transform);
		Resources.AddPrefab("Prefabs/ListRow", row);

		// row of the equipment menu
		Resources.AddPrefab("Prefabs/EquipRow", UI("EquipRow", null, typeof(Button), typeof(Text)));
	}

	static GameObject UI(string name, Transform parent, params System.Type[] components) {
		GameObject go = Object(name, null, components);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	static GameObject Label(GameObject go, string text) {
		go.GetComponent<Text>().text = text;
		return go;
	}

	// an ItemController slot: Image and Button, children gauge and icon
	static GameObject Item(string name, Transform parent) {
		GameObject go = UI(name, parent, typeof(Image), typeof(Button), typeof(ItemController));
		UI("gauge", go.transform, typeof(Image));
		UI("icon", go.transform, typeof(Image));
		return go;
	}
}
