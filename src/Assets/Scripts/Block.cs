//the blocks an enemy is built of
public class Block {

	//position in the enemy's sprite
	public struct iPosition {
		public int x;
		public int y;
	}

	//kind: the index into Data.sprites; DAMAGE_04 to DAMAGE_01 grow harder
	public enum TYPE {
		ROOT = 0,
		FLAT,
		WAKEPOINT,
		NOBREAK,
		BOM,
		COIN,
		DAMAGE_04,
		DAMAGE_03,
		DAMAGE_02,
		DAMAGE_01,
	}

	//step
	public enum STEP {
		NOACTIVE = 0,
		/// <summary>
		/// StartID sets every new block to DELAY; the break routines only act on blocks in WAIT.
		/// </summary>
		DELAY,
		AWAKE,
		HIDE,
		SHOW,
		WAIT,
		DAMAGE,
		DEAD,
		PLAYER,
		PLAYER2,
		DEADEND,
	}
}
