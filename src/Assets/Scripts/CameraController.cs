using UnityEngine;

//the main camera follows the hero on the world map, at DEF_CAM_Y / DEF_CAM_Z from it
public class CameraController : MonoBehaviour {

	void Update () {
		if(Data.is_state == STATE.FIELD || (Data.is_state == STATE.EVENT_1 && Data.eventroot.battle_num == 0)) {
			Vector3 target = Data.player.transform.position;
			target.y += Data.DEF_CAM_Y;
			target.z = Data.DEF_CAM_Z;
			transform.position += (target - transform.position) * Mathf.Min(1f, 5f * Time.deltaTime);
		}
	}
}
