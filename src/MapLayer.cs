/*
 * Starts the map music, an occasional rate prompt and module entry, then drifts each cloud across
 * the screen forever at random heights, directions and speeds.
 */
using UnityEngine;
using DG.Tweening;

public class MapLayer : BaseLayer {
	public Transform[] clouds = null;

	protected override void Start()
	{
		base.Start();
		AudioManager.Instance.PlayBgMusic("sounds/bg/home+map", true,true);

		if (AppConfigs.levelCount % 4 == 0 && PlayerPrefs.GetInt("isClickRateUs", 0) == 0)
		{
			RateUsWhy.ShowRateUsWhy(GameObject.Find("Canvas").transform);
		}
		ModuleManager.Instance.EnterModule("salon2.0_map", BaseSceneManager.prevSceneName.Equals("HomePage") == false);
	}

	protected override void OnLoadedComplete()
	{
		base.OnLoadedComplete();
		foreach (var cloud in clouds)
		{
			makeRamdom(cloud);
		}

	}

	private void makeRamdom(Transform cloud)
	{
		float y = Random.Range(-4f, 3.0f);
		// Integer Random.Range excludes its maximum, so index is 1 or 2. Index 1 starts at x 6 and
		// moves -12 to end at -6; index 2 starts at -6 and moves +12.
		int index = Random.Range(1, 3);
		float duration = Random.Range(20f, 30f);

		float start = -6f;
		float end = 12f;

		if (index == 1)
		{
			start = 6f;
			end = -12f;
		}

		cloud.position = new Vector2(start, y);

		cloud.DOBlendableMoveBy(new Vector2(end, 0), duration).OnComplete(delegate
		{
			makeRamdom(cloud);
		});
	}
}
