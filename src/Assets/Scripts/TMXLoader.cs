/*
 * Reads the two tile layers of the field_01 map from an XML resource into grids, then builds the
 * on-screen window of tile objects one index at a time around the camera position. layer holds the
 * lower tiles, layer2 the upper tiles, and layer2_old keeps the upper layer as loaded so a cell
 * can be put back later. CreateMapData must run before mapload, which must be called for indexes 0
 * to 164 before index 165 triggers the final refresh of the stored upper-layer chips.
 */
using System;
using UnityEngine;
using System.Xml;
using System.IO;

public class TMXLoader : MonoBehaviour 
{

	public Layer2D layer;
	public Layer2D layer2;
	public Layer2D layer2_old;

	public void CreateMapData(){
		map_controller_num = 0;
		// One slot for each upper-layer chip that mapload creates for indexes 0 to 164.
		map_controllers = new MapController[165];

		//TMXファイルをロード
		layer = new Layer2D();
		layer2 = new Layer2D();
		layer2_old = new Layer2D();
		int count = 0;

		TextAsset textAsset = Resources.Load("field_01", typeof(TextAsset)) as TextAsset;
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(textAsset.text);

		XmlNodeList list = doc.GetElementsByTagName("map");
		foreach(XmlNode node in list)
		{
			XmlNodeList nodeChild = node.ChildNodes;
			foreach(XmlNode nodeC in nodeChild)
			{
				// Only elements named layer or layer2 count. The first one found fills layer, the
				// second fills both layer2 and layer2_old, and any later ones are parsed but
				// stored nowhere.
				if (!nodeC.Name.Equals("layer2") && !nodeC.Name.Equals("layer")) continue;	//対象外は処理しない
				XmlAttributeCollection attrs = nodeC.Attributes;	//①layer(0)とlayer2(1)の二次元配列をインスタンス
				int w = int.Parse(attrs.GetNamedItem("width").Value);
				int h = int.Parse(attrs.GetNamedItem("height").Value);
				if(count == 0) layer.Create(w, h);
				if(count == 1){layer2.Create(w, h);layer2_old.Create(w, h);}
				//インスタンスした二次元配列にタイルのIDをセット(いつでも参照可能)
				XmlNode dataNode = nodeC.FirstChild;
				// The layer's first child is taken as its data element, whose text holds the
				// comma-separated tile IDs, one row per line.
				XmlNode dataNodeChild = dataNode.FirstChild;
				string dataNodeValue = dataNodeChild.Value;

				// Rows start at -1, which Set ignores, so the text's first line never reaches the
				// grid and the second line becomes row 0.
				int y = -1;
				foreach(string line in dataNodeValue.Split(new char[]{'\n'}))
				{
					int x = 0;
					foreach(string s in line.Split(new char[]{','}))
					{
						short val = 0;
						// Empty or non-numeric pieces, such as the one after a trailing comma, are
						// skipped without advancing x.
						if( !short.TryParse(s, out val) ) continue;
						if(count == 0) layer.Set(x, y, val);
						if(count == 1){layer2.Set (x, y, val);layer2_old.Set (x, y, val);}
						x++;
					}
					y++;
				}

				count++;
			}


		}
		

		Data.map = GameObject.Find ("MapBase");

	}

	private MapController[] map_controllers;
	private int map_controller_num;

	public void mapload(int ij){

		// Index 165 signals that every chip exists, so the event map chips are applied and the
		// stored chips refreshed; anything higher does nothing.
		if(ij >= 165){
			if(ij == 165){
			Data.eventroot.SetMapChipSUB();

			update_chip();}//最後が読み込まれてから描写。
			return;
		}

		// The index walks the view window row by row, and the window is offset so the camera tile
		// sits at column 5, row 7. With MAP_NUM_X of 11, index 23 is window cell (1,2), which for
		// camera (10,10) is tile (6,5).
		int x = ij % Data.MAP_NUM_X;
		int y = (ij / Data.MAP_NUM_X) % Data.MAP_NUM_Y;

		int x1 = x + (Data.camPosX - 5);
		int y1 = y + (Data.camPosY - 7);

		GameObject layerObj = Instantiate (Data.MapPrefab) as GameObject;
		MapController layerChip = layerObj.GetComponent<MapController> ();
		layerChip.mySpriteRenderer = layerObj.GetComponent<SpriteRenderer> ();
		layerChip.x = x1;
		layerChip.y = y1;
		// Tiles are 16 units apart and map rows grow downward, hence the negated y.
		layerObj.transform.position = new Vector3 (x1 * 16, -y1 * 16, 0);
		layerObj.transform.parent = Data.map.transform;

		// Stored IDs count from 1 with 0 for an empty cell, so subtracting 1 gives the sprite
		// index and -1 means nothing to draw.
		layerChip.mapchip = layer.Get (x1, y1) - 1;
		int tid = layerChip.mapchip;
		if (tid > -1) {
			layerChip.mySpriteRenderer.sprite = Data.map_sprites [tid];
		}
		layerChip.mySpriteRenderer.color = Color.gray;

		//デフォ値が０のため、ー１したもの

		//表側レイヤー-下層
		int x2 = x + (Data.camPosX - 5);
		int y2 = y + (Data.camPosY - 7);

		GameObject layer2Obj = Instantiate (Data.MapPrefab2) as GameObject;
		MapController layer2Chip = layer2Obj.GetComponent<MapController> ();
		layer2Chip.mySpriteRenderer = layer2Obj.GetComponent<SpriteRenderer> ();
		layer2Chip.x = x2;
		layer2Chip.y = y2;
		layer2Chip.layer = 1;
		layer2Obj.transform.position = new Vector3 (x2 * 16, -y2 * 16, 0);
		layer2Obj.transform.parent = Data.map.transform;

		layer2Chip.mapchip = layer2.Get (x2, y2) - 1;//何も設置されていなかったら
		int tid2 = layer2Chip.mapchip;
		// Empty cells and upper-layer IDs above 448 hide the renderer instead of drawing.
		if (tid2 > -1 && tid2 <= 448) {
			layer2Chip.mySpriteRenderer.sprite = Data.map_sprites [tid2];
		}else{layer2Chip.mySpriteRenderer.enabled = false;}
		layer2Chip.mySpriteRenderer.color = Color.gray;
			
		// Only upper-layer chips are kept for later refreshes.
		map_controllers [map_controller_num] = layer2Chip;
		map_controller_num++;
	}

	public void update_chip(){

		for(int i = 0; i < map_controller_num; i++){
			map_controllers[ i ].updatechip();
		}
	}

	public void update_chip_this(int x,int y){
		// Puts back the upper-layer tile as loaded, then refreshes every stored chip at that cell.
		// It reads all 165 slots, so all chips must have been created.
		layer2.Set (x, y, layer2_old.Get (x, y));
		for (int i = 0; i < 165; i++) {
			if (map_controllers [i].x == x && map_controllers [i].y == y) {
				map_controllers [i].updatechip();
			}
		}

	}

	public class Layer2D
	{
		public int width;
		public int height;
		private short[] _vals;

			
		public void Create(int width, int height)
		{
			this.width = width;
			this.height = height;
			_vals = new short[width * height];
		}

		public short Get(int x, int y)
		{
			// Out-of-range coordinates are clamped to the edge, so reads past the map repeat the
			// border tile, while Set drops such writes.
			if(x < 0) x = 0; if(y < 0) y = 0;
			if(x >= width) x = width-1; if(y >= height) y = height-1;
			// The grid is stored row-major: with width 20, (3,2) is element 43.
			return _vals[y * width + x];
		}

		public void Set(int x, int y, short val)
		{
			if(x < 0 || x >= width) return;
			if(y < 0 || y >= height) return;
			_vals[y * width + x] = val;
		}

		public void Dump()
		{
			print("[Layer2D] (w,h)=("+width+","+height+")");
			for(int i = 0; i < height; i++){
				string str = string.Empty;
				for(int k = 0; k < width; k++){
					str += Get(k, i) + ",";
				}
				print(str);
			}
		}
	}

}
