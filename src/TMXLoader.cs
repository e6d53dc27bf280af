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
				if (!nodeC.Name.Equals("layer2") && !nodeC.Name.Equals("layer")) continue;	//対象外は処理しない
				XmlAttributeCollection attrs = nodeC.Attributes;	//①layer(0)とlayer2(1)の二次元配列をインスタンス
				int w = int.Parse(attrs.GetNamedItem("width").Value);
				int h = int.Parse(attrs.GetNamedItem("height").Value);
				if(count == 0) layer.Create(w, h);
				if(count == 1){layer2.Create(w, h);layer2_old.Create(w, h);}
				//インスタンスした二次元配列にタイルのIDをセット(いつでも参照可能)
				XmlNode dataNode = nodeC.FirstChild;
				XmlNode dataNodeChild = dataNode.FirstChild;
				string dataNodeValue = dataNodeChild.Value;

				int y = -1;
				foreach(string line in dataNodeValue.Split(new char[]{'\n'}))
				{
					int x = 0;
					foreach(string s in line.Split(new char[]{','}))
					{
						short val = 0;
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

		if(ij >= 165){
			if(ij == 165){
			Data.eventroot.SetMapChipSUB();

			update_chip();}//最後が読み込まれてから描写。
			return;
		}

		int x = ij % 11;
		int y = (ij / 11) % 15;

		int x1 = x + (Data.camPosX - 5);
		int y1 = y + (Data.camPosY - 7);

		GameObject gameObject1 = Instantiate (Data.MapPrefab) as GameObject;
		MapController mapController1 = gameObject1.GetComponent<MapController> ();
		mapController1.mySpriteRenderer = gameObject1.GetComponent<SpriteRenderer> ();
		mapController1.x = x1;
		mapController1.y = y1;
		gameObject1.transform.position = new Vector3 (x1 * 16, -y1 * 16, 0);
		gameObject1.transform.parent = Data.map.transform;

		mapController1.mapchip = layer.Get (x1, y1) - 1;
		int tid = mapController1.mapchip;
		if (tid > -1) {
			mapController1.mySpriteRenderer.sprite = Data.map_sprites [tid];
		}
		mapController1.mySpriteRenderer.color = Color.gray;

		//デフォ値が０のため、ー１したもの

		//表側レイヤー-下層
		int x2 = x + (Data.camPosX - 5);
		int y2 = y + (Data.camPosY - 7);

		GameObject gameObject = Instantiate (Data.MapPrefab2) as GameObject;
		MapController mapController = gameObject.GetComponent<MapController> ();
		mapController.mySpriteRenderer = gameObject.GetComponent<SpriteRenderer> ();
		mapController.x = x2;
		mapController.y = y2;
		mapController.layer = 1;
		gameObject.transform.position = new Vector3 (x2 * 16, -y2 * 16, 0);
		gameObject.transform.parent = Data.map.transform;

		mapController.mapchip = layer2.Get (x2, y2) - 1;//何も設置されていなかったら
		int tid2 = mapController.mapchip;
		if (tid2 > -1 && tid2 <= 448) {
			mapController.mySpriteRenderer.sprite = Data.map_sprites [tid2];
		}else{mapController.mySpriteRenderer.enabled = false;}
		mapController.mySpriteRenderer.color = Color.gray;
			
		map_controllers [map_controller_num] = mapController;
		map_controller_num++;
	}

	public void update_chip(){

		for(int i = 0; i < map_controller_num; i++){
			map_controllers[ i ].updatechip();
		}
	}

	public void update_chip_this(int x,int y){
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
			if(x < 0) x = 0; if(y < 0) y = 0;
			if(x >= width) x = width-1; if(y >= height) y = height-1;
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
