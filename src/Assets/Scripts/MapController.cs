/*
 * Renders one tile of a pool of recycled tiles. Each instance holds grid x,y and a layer (0 reads
 * mapdata.layer, 1 reads layer2), and jumps to the far side of a window around the camera when it
 * leaves it. It then reloads its chip and chooses the normal or +512 sprite from exploration
 * flags. Every frame it tints itself by distance to the player or camera, easing toward the target
 * colour by Data.parSa. A change in the shared Data.update counter, which updatechip increments,
 * makes each tile re-evaluate its sprite once.
 */
using UnityEngine;

public class MapController : MonoBehaviour {

	public SpriteRenderer mySpriteRenderer;
	public int x;
	public int y;
	public int layer;
	public Color target_color;
	/// <summary>
	/// update caches the last Data.update seen; mapchip is the layer value minus one, so -1 means
	/// empty.
	/// </summary>
	public int update = -1;
	public int mapchip = -1;

	// Use this for initialization
	void Awake() {
		mapchip = -1;
		target_color = Color.white;
	}

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		bool check = false;
		if(mySpriteRenderer.enabled) {
			//固有処理
			if(mapchip==390||mapchip==392) {
				//水面
				target_color = Color.white;
				int ii = 0;
				if(mapchip==390) {
					// Water chips cycle ten frames at ten per second, from eff_sprites 112–121 or
					// 192–201.
					ii = 112+(int)(Data.MainTime*10)%10;
				}
				if(mapchip==392) {
					ii = 192+(int)(Data.MainTime*10)%10;
				}
				mySpriteRenderer.sprite = Data.eff_sprites[ii];
			}else if(layer==1&&mapchip>383) {
				target_color = Color.white;
			}
			mySpriteRenderer.color = target_color;
			if(mySpriteRenderer.enabled) {
				//LightMap系
				Vector3 log;
				if(Data.GetFlag(8393)==1) {
					log = this.transform.position - Camera.main.gameObject.transform.position;
				}else{
					log = this.transform.position - Data.playercontroller.pos;
				}
				// Distance is |dx|+|dy| plus a tenth of the squared distance, capped at 700.
				// Brightness falls linearly from the cap: distance 0 gives 0.5+1.05 = 1.55 outside
				// dungeons or 1.3 inside, and 700 gives 0.5 or 0.25.
				float target = Mathf.Abs(log.x) + Mathf.Abs(log.y) + (log.x*log.x + log.y*log.y)*0.1f;
				float per_max = 700;
				if(target>=per_max) target = per_max;
				// With etc[1] nonzero, base tiles whose flag at MAP_SIZE+index is not 1 get a
				// purple tint and the rest a blue one.
				if(Data.sd.etc[1]!=0) {
					//だんじょん
					if(layer==1&&mapchip>383) {
						//ライトチップ
					}else if(Data.GetFlag(Data.MAP_SIZE+x+y*Data.MAP_X)!=1&&layer==0) {
						target = (per_max-target)*0.0015f + 0.25f;
						target_color = new Color(target,target*0.5f,target);
						// Each frame moves the colour only a fraction parSa toward the target, so
						// changes ease in.
						mySpriteRenderer.color = target_color*Data.parSa + mySpriteRenderer.color*(1.0f-Data.parSa);
					}else{
						target = (per_max-target)*0.0015f + 0.25f;
						target_color = new Color(target*0.5f,target*0.5f,target);
						mySpriteRenderer.color = target_color*Data.parSa + mySpriteRenderer.color*(1.0f-Data.parSa);
					}
				}else{
					if(mapchip==390||mapchip==392) {
						//固有
					}else if(layer==1&&mapchip>383) {
						//ライトチップ
					}else if(mapchip%32>=18) {
						//屋内
						target = (per_max-target)*0.0015f + 0.5f;
						target_color = new Color(target,target,target);
					}else if(Data.GetFlag(x+y*Data.MAP_X)==1) {
						//明るい
						target = (per_max-target)*0.0015f + 0.5f;
						target_color = new Color(target,target,target);
					}else if(Data.mapdata.layer2.Get(x,y)==0&&mapchip%32<14) {
						//洞窟内（外以外）
						target = (per_max-target)*0.0015f + 0.5f;
						target_color = new Color(target*0.4f,target*0.4f,target*0.4f);
					}else{
						target = (per_max-target)*0.0015f + 0.5f;
						target_color = new Color(target,target,target);
					}
					mySpriteRenderer.color = target_color*Data.parSa + mySpriteRenderer.color*(1.0f-Data.parSa);
				}
			}
		}
		//横移動
		if(x<Data.camPosX-5) {
			check = true;
			x+=Data.MAP_NUM_X;
		}
		if(x>Data.camPosX+5) {
			check = true;
			x-=Data.MAP_NUM_X;
		}
		//縦移動
		if(y<-Data.camPosY-7) {
			check = true;
			y+=Data.MAP_NUM_Y;
		}
		if(y>-Data.camPosY+7) {
			check = true;
			y-=Data.MAP_NUM_Y;
		}
		if(check) {
			this.transform.position = new Vector3(x*16,-y*16,0);//移動完了
			if(layer==0) {
				mapchip = Data.mapdata.layer.Get(x,y)-1;
			}
			if(layer==1) {
				mapchip = Data.mapdata.layer2.Get(x,y)-1;
			}
			if(mapchip>=320&&mapchip<324&&Data.sd.etc[1] == 0&&Data.ui.ChackTownOne(x, y)==1) {
				mapchip+=4;//依頼中の場合は足場表示する
			}
			// Layer 1 chips above 447 are hidden; chips 390/392 get scale 25 and a single effect
			// sprite in place of scale 2.
			if(mapchip<=-1||(layer == 1&&(mapchip==-1||mapchip>447))) {
				mySpriteRenderer.enabled = false;
			}else{
				mySpriteRenderer.enabled = true;
			}
			if(mapchip>-1) {
				mySpriteRenderer.sprite = Data.map_sprites[mapchip];
				//屋内
				if(mapchip%32>=18&&layer == 0) {
					CheckNearOpen();
				}else{
					target_color = Color.white;
					if(Data.sd.etc[1]!=0) {
						if(Data.GetFlag(Data.MAP_SIZE+x+y*Data.MAP_X)!=1&&layer==0) {
							// The +512 sprite is used wherever the tile's exploration flag is not
							// 1.
							mySpriteRenderer.sprite = Data.map_sprites[mapchip+512];
						}else{
							mySpriteRenderer.sprite = Data.map_sprites[mapchip];
						}
					}else if(Data.GetFlag(x+y*Data.MAP_X)==1) {
						//マップ探索済み
					}else{
						if(layer == 0) {
							mySpriteRenderer.sprite = Data.map_sprites[mapchip+512];
						}else if(mapchip>=320&&mapchip<=336) {
							mySpriteRenderer.sprite = Data.map_sprites[mapchip+512];
						}
						target_color = new Color(0.8f,0.8f,0.8f);
					}
				}
			}
			if(mapchip==390) {
				this.gameObject.transform.localScale = new Vector3(25,25,1);
				mySpriteRenderer.sprite = Data.eff_sprites[111];
			}else if(mapchip==392) {
				this.gameObject.transform.localScale = new Vector3(25,25,1);
				mySpriteRenderer.sprite = Data.eff_sprites[191];
			}else{
				this.gameObject.transform.localScale = new Vector3(2,2,1);
			}
		}else if(update!=Data.update&&mapchip>-1) {
			update = Data.update;
			if(mapchip%32>=18&&layer == 0) {
				CheckNearOpen();
			}else{
				target_color = Color.white;
				if(Data.sd.etc[1]!=0) {
					if(Data.GetFlag(Data.MAP_SIZE+x+y*Data.MAP_X)!=1&&layer==0) {
						mySpriteRenderer.sprite = Data.map_sprites[mapchip+512];
					}else{
						mySpriteRenderer.sprite = Data.map_sprites[mapchip];
					}
				}else if(Data.GetFlag(x+y*Data.MAP_X)==1) {
					if(layer == 0) {
						mapchip = Data.mapdata.layer.Get(x,y)-1;
						mySpriteRenderer.sprite = Data.map_sprites[mapchip];
					}else if(mapchip>=320&&mapchip<=336) {
						mySpriteRenderer.sprite = Data.map_sprites[mapchip];
					}
				}else{
					if(layer == 0) {
						mySpriteRenderer.sprite = Data.map_sprites[mapchip+512];
					}else if(mapchip>=320&&mapchip<=336) {
						mySpriteRenderer.sprite = Data.map_sprites[mapchip+512];
					}
					target_color = new Color(0.8f,0.8f,0.8f);
				}
			}
		}
	}

	/// <summary>
	/// An interior tile is drawn bright only when explored tiles in the 5×5 square score at least
	/// 4, each adding 4 minus its Manhattan distance. A single flagged neighbour at distance 1 adds
	/// 3 and is not enough, while the tile itself flagged adds 4 and is.
	/// </summary>
	private void CheckNearOpen() {
		int num = 0;
		int size = 2;
		if(layer == 0) {
			mapchip = Data.mapdata.layer.Get(x,y)-1;
		}
		if(layer == 1) {
			mapchip = Data.mapdata.layer2.Get(x,y)-1;
		}
		for(int ii=x-size;ii<=x+size;ii++) {
			for(int jj=y-size;jj<=y+size;jj++) {
				if(ii>=0&&ii<Data.MAP_X&&jj>=0&&jj<Data.MAP_Y) {
					if(Data.GetFlag(ii+jj*Data.MAP_X)==1) {
						num+= (size+size-(Mathf.Abs(x-ii)+Mathf.Abs(y-jj)));
					}
				}
			}
		}
		if(num<4) {
			mySpriteRenderer.sprite = Data.map_sprites[mapchip+512];
		}else{
			mySpriteRenderer.sprite = Data.map_sprites[mapchip];
		}
		target_color = Color.white;
	}

	/// <summary>
	/// Reloads the chip unconditionally, unlike Update, which waits for a wrap or an update change.
	/// It then increments Data.update, so every tile refreshes on its next Update.
	/// </summary>
	public void updatechip() {
		if(layer == 0) {
			mapchip = Data.mapdata.layer.Get(x,y)-1;
		}
		if(layer == 1) {
			mapchip = Data.mapdata.layer2.Get(x,y)-1;
		}
		if(mapchip>=320&&mapchip<324&&Data.sd.etc[1] == 0&&Data.ui.ChackTownOne(x, y)==1) {
			mapchip+=4;//依頼中の場合は足場表示する
		}
		if(mapchip==-1||mapchip>447) {
			mySpriteRenderer.enabled = false;
		}else{
			mySpriteRenderer.enabled = true;
		}
		if(mapchip>-1) {
			mySpriteRenderer.sprite = Data.map_sprites[mapchip];
		}
		//固有処理
		if(mapchip==390) {
			//水面
			this.gameObject.transform.localScale = new Vector3(25,25,1);
			mySpriteRenderer.sprite = Data.eff_sprites[111];
		}else if(mapchip==392) {
			//水面
			this.gameObject.transform.localScale = new Vector3(25,25,1);
			mySpriteRenderer.sprite = Data.eff_sprites[191];
		}else{
			this.gameObject.transform.localScale = new Vector3(2,2,1);
		}
		//屋内
		if(mapchip%32>=18) {
			CheckNearOpen();
		}else{
			target_color = Color.white;
		}
		Data.update++;
	}
}
