/*
 * Shows a tile for each school in a JSON array, slides in from the right and reports the picked
 * school to whoever held key input before. Start takes over keyMonitor's receiver and keeps the
 * previous one in caller. init builds tiles school1 to schoolN, whose clicks reach onButton, and
 * onButton maps a tile's name back to its entry in schools. A pick sends that school's fields as
 * strings to caller, hands key input back, then slides the panel out and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 多学校选择: lists the user's schools; the chosen one goes back to the login panel as
/// onSchoolCallbackStage1 (and onSchoolCallbackStage2 with a flag that is neither 在用 nor 过期).
/// An expired school lets nobody in; back is refused until a school is chosen.
/// </summary>
public class PanelSchool : MonoBehaviour {

	public GameObject contentlv1;
	public GameObject upL1;
	public GameObject tileInstantiate;
	public TextMesh tip;

	private float tileHeightlv1 = 0.83f;
	private float titleDownPosY = 3.778f;
	private GameObject caller;
	private bool isChosen = false;
	private List<IDictionary<string, MyJson.IJsonNode>> schools = new List<IDictionary<string, MyJson.IJsonNode>>();

	void Start () {
		upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera;
		setCurrentGO();
	}

	private void setCurrentGO(){
		caller = keyMonitor.getInstance().CurrentReceiver;
		keyMonitor.getInstance().CurrentReceiver = gameObject;
	}

	private void onKeyCode(KeyCode kc){
		if(kc == KeyCode.A || kc == KeyCode.Escape){
			GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("请选择学校",ToastGravity.ToastGravityBottom);
		}
	}

	void init(string json){
		// json must be a JSON array, wrapped here so it can be read as the data entry of an
		// object. An empty array builds no tiles but still slides the panel in.
		MyJson.JsonNode_Object data = MyJson.Parse("{\"data\":" + json + "}") as MyJson.JsonNode_Object;
		IList<MyJson.IJsonNode> list = data["data"].AsList();
		// Counting from 1 names the tiles school1 to schoolN, with tile i stored at schools[i-1];
		// onButton relies on this pairing.
		for(int i = 1; i <= list.Count; i++){
			IDictionary<string, MyJson.IJsonNode> dt = list[i-1].asDict();
			schools.Add(dt);
			GameObject tile = Instantiate(tileInstantiate) as GameObject;
			tile.name = "school" + i;
			tile.transform.parent = contentlv1.transform;
			// Each tile is 0.83 high and the first tile's centre sits at 3.778 - 0.415 = 3.363.
			// Tile 3 therefore sits at 3.363 - 2 × 0.83 = 1.703.
			tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv1 / 2 - (i - 1) * tileHeightlv1, 0);
			tile.transform.FindChild("name").GetComponent<TextMesh>().text = dt[Role.JXName].ToString();
			tile.GetComponent<tk2dUIItem>().OnClickUIItem += onButton;
		}
		// The panel starts 640/100 = 6.4 to the right at z -4 and reaches x 0 in 0.15 s. Its
		// unlockAll releases a lock that init itself never takes.
		transform.localPosition = new Vector3(640f / 100f, 0, -4f);
		transform.DOLocalMoveX(0, 0.15f).OnComplete(() => {
			LockScreen.getInstance().unlockAll();
		});
	}

	void onButton(tk2dUIItem source){
		// isChosen blocks a second pick while the slide-out runs. It is never reset, since the
		// panel is then destroyed.
		if(isChosen){
			return;
		}
		// For example, tile school3 gives 3, which reads schools[2].
		IDictionary<string, MyJson.IJsonNode> dt = schools[int.Parse(source.gameObject.name.Replace("school", string.Empty)) - 1];
		string closeFlag = dt["CloseFlag"].ToString();
		// An expired school only sets the tip, and isChosen stays false, so another school can
		// still be picked.
		if(closeFlag.Equals("过期")){
			tip.text = "应用已过期，请联系续费";
			return;
		}
		isChosen = true;
		Dictionary<string, string> info = new Dictionary<string, string>();
		foreach(KeyValuePair<string, MyJson.IJsonNode> item in dt){
			info.Add(item.Key, item.Value.ToString());
		}
		// Key input goes back to caller before the callbacks run. Stage 2 follows stage 1 for any
		// flag other than 在用, since 过期 has already returned.
		keyMonitor.getInstance().CurrentReceiver = caller;
		caller.SendMessage("onSchoolCallbackStage1", info);
		if(!closeFlag.Equals("在用")){
			caller.SendMessage("onSchoolCallbackStage2", closeFlag);
		}
		// The screen stays locked during the slide-out and is unlocked only just before the panel
		// is destroyed.
		LockScreen.getInstance().lockAll();
		transform.DOLocalMoveX(640f / 100f, 0.15f).OnComplete(() => {
			LockScreen.getInstance().unlockAll();
			Destroy(gameObject);
		});
	}
}
