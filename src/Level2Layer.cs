/*
 * Applies list-view picks to the scene: from Start until OnDestroy it listens for
 * "onListViewClicked", matches the clicked name to one of four renderers or the cream, swaps in
 * the sprite for that index, and plays one of five choice sounds.
 */
using UnityEngine;

public class Level2Layer : LevelLayer
{

	public SpriteRenderer roll;
	public SpriteRenderer sprinkle;
	public SpriteRenderer spoon;
	public SpriteRenderer papper;

	public SpriteRenderer cream;

	private string rollName = "danjuan";
	private string sprinkleName = "peiliao";

	private string spoonName = "shaozi";
	private string papperName = "baozhuang";

	protected override void Start(){
		base.Start ();
		ModuleManager.Instance.EnterModule ("salon2.0_core_date_icecream",false);
		SingleTon<NotificationCenter>.Instance.AddNotificationEvent ("onListViewClicked", OnListViewClicked);

	}
		
	private void OnListViewClicked (Notification no){
		
			// The notification carries a zero-based index that becomes one-based here: index 0
			// with "danjuan" loads "danjuan_1".
			int index =(int)no.getGameDatas()[0]+1;
			string name = (string)no.getGameDatas() [1];
		if (name == rollName) {
				// A renderer stays hidden until its first pick enables it.
				if(roll.enabled == false){
					roll.enabled = true;
				}
				roll.sprite = ResManager.Instance.GetAsset("levels/level2/level2_use.xml",ResManager.AssetPath.StreamingAssets).sprites[name+"_"+index];

		}else if(name == sprinkleName){
			
				if(sprinkle.enabled == false){
					sprinkle.enabled = true;
				}
				sprinkle.sprite = ResManager.Instance.GetAsset("levels/level2/level2_use.xml",ResManager.AssetPath.StreamingAssets).sprites[name+"_"+index];
			
		}else if(name == spoonName){
			
				if(spoon.enabled == false){
					spoon.enabled = true;
				}
				spoon.sprite = ResManager.Instance.GetAsset("levels/level2/level2_use.xml",ResManager.AssetPath.StreamingAssets).sprites[name+"_"+index];
			
		}else if(name == papperName){
			
				if(papper.enabled == false){
					papper.enabled = true;
				}
				papper.sprite = ResManager.Instance.GetAsset("levels/level2/level2_use.xml",ResManager.AssetPath.StreamingAssets).sprites[name+"_"+index];
			
		}else if(name == "guozhi"){
			// The cream is not enabled here, only re-skinned, using the key "cream_" plus the
			// index.
			cream.sprite = ResManager.Instance.GetAsset("levels/level2/level2_use.xml",ResManager.AssetPath.StreamingAssets).sprites["cream_"+index];
		}

			string[] sounds = new string[]{"sounds/levels/level2/choose/1" ,
			"sounds/levels/level2/choose/2",
			"sounds/levels/level2/choose/3",
			"sounds/levels/level2/choose/4",
			"sounds/levels/level2/choose/5"};
			// Plays for every notification, even when the name matches no branch.
			playRandomSound (sounds);

	}


	protected override void OnDestroy(){
		base.OnDestroy ();
		// Unregisters so the notification center stops calling this layer after it is destroyed.
		SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent ("onListViewClicked", OnListViewClicked);
	}
}
