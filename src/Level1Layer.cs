/*
 * On start, enters the potion mini-game module with the second argument false.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level1Layer : LevelLayer
{
    protected override void Start()
    {
        base.Start();
        ModuleManager.Instance.EnterModule("salon2.0_minigame_potion", false);
    }
}
