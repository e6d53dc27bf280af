//one row of each CSV table, as Data.LoadEff_CSV reads it

//event_table
public struct CSV_EV {
	public char TYPE;
	public int X_CHIP;
	public byte Y_PER;
	public byte SET_FLAG;
	public byte GET_FLAG;
	/// <summary>
	/// SUB and ZOOM are signed bytes, so unlike the byte columns around them they can hold -128 to
	/// 127.
	/// </summary>
	public sbyte SUB;
	public sbyte ZOOM;
	public short NO;
	public string mess;
	/// <summary>
	/// OBJ has no fixed length here; in a default CSV_EV both it and mess stay null until the
	/// reader sets them.
	/// </summary>
	public int[] OBJ;
}

//item_table
public struct CSV_ITEM {
	public short ICON;
	public byte TYPE;
	/// <summary>
	/// The stats are bytes, so each holds 0 to 255 and a larger value does not fit.
	/// </summary>
	public byte STR;
	public byte INT;
	public byte DEF;
	public byte SPD;
	public byte HP;
	public byte MP;
	public byte SUB_0;
	public int ETC;
	public byte SUB_1;
	public byte SUB_2;
	public byte SUB_3;
	public byte SUB_4;
	/// <summary>
	/// GOLD is unsigned, so a price can never be negative.
	/// </summary>
	public uint GOLD;
	public string NAME;
}

//one move of an enemy_table row (12 columns)
public struct iEnemyMove {
	public byte type;
	public byte speed;
	public byte maxtime;
	public byte waittime;
	public byte conditions;
	public int e_type;
	public byte e_num;
	public byte e_rot;
	public byte e_int;
	public byte e_timing;
	public byte sub2;
	public byte sub3;
}

//enemy_table
public struct CSV_EN {
	public string NAME;
	public short ID;
	public short FLAG;
	public short ANIME;
	public short sub1;
	public byte LV;
	public byte STR;
	public byte DEF;
	public byte SIZE;
	/// <summary>
	/// MV holds the enemy's moves, one iEnemyMove each; it is null in a default CSV_EN.
	/// </summary>
	public iEnemyMove[] MV;
}

//effect_table
public struct CSV_EF {
	/// <summary>
	/// Most effect columns are floats, while chip_S, chip_E and the special fields stay whole
	/// numbers.
	/// </summary>
	public float rX;
	public float rXR;
	public float rX_m;
	public float rXR_m;
	public float sX;
	public float sY;
	public float sX_m;
	public float sY_m;
	public float pX_m;
	public float pXR_m;
	public float accele;
	public float pR;
	public float lifetime;
	public float endtime;
	public float starttime;
	public short chip_S;
	public short chip_E;
	public float alpha;
	public float XXX;
	public float m1;
	public float m2;
	public float m3;
	public float m4;
	public short special_01;
	public short special_02;
	public short special_03;
	public short special_04;
	public EffFlag effflag;
	public string NAME;
	/// <summary>
	/// mp, interval, damage and lvUpType are bytes, so each holds 0 to 255.
	/// </summary>
	public byte mp;
	public byte interval;
	public byte damage;
	public byte lvUpType;
}
