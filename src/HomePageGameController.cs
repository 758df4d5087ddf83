/*
 * On start, increments AppConfigs.levelCount and plays the home-and-map background music.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class HomePageGameController : MonoBehaviour {

    private Transform bgCover;

    void Start () {
        AppConfigs.levelCount++;
        AudioManager.Instance.PlayBgMusic("sounds/bg/home+map");
    }
	
	void Update () {
		
	}
}
