// Rules that need no scene: unlocks, map progress, the notification hub, collider lookup.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UnlockRulesTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this constructor wipes saved progress and
        /// the game's statics before each test; without it, unlock flags saved by one test would
        /// leak into the next.
        /// </summary>
        public UnlockRulesTests() => TestHost.Fresh();

        /// <summary>
        /// Builds a bare object carrying a ScrollViewItem. Its name is what the unlock checks key
        /// on: the video test later writes the pref "lip_3" for the item named "lip".
        /// </summary>
        static ScrollViewItem Item(string name) => new GameObject(name).AddComponent<ScrollViewItem>();

        [Fact]
        public void FullVersionNeedsAllContentAndAllLevels()
        {
            // The full version must stay locked with only all-content saved, and open once
            // all-level is saved too.
            var unlock = UnlockManager.instance;
            unlock.SaveUnlockAllContent();
            Assert.False(unlock.GetUnlockFullVersion());
            unlock.SaveUnlockAllLevel();
            Assert.True(unlock.GetUnlockFullVersion());
        }

        [Fact]
        public void VideoUnlockOfAToolHoldsForItsLevelOnlyAndFor24Hours()
        {
            var lip = Item("lip");
            // The video unlock is saved while level 2 is current, so it belongs to level 2.
            // Switching to level 3 must read as locked again.
            AppConfigs.levelNum = 2;
            Assert.False(UnlockManager.GetToolUnlockStatus(lip));
            UnlockManager.instance.SaveToolUnlock(lip);
            Assert.True(UnlockManager.GetToolUnlockStatus(lip));
            AppConfigs.levelNum = 3;
            Assert.False(UnlockManager.GetToolUnlockStatus(lip));
            // A save time 25 hours old, written under the item's name and the current level 3,
            // must still read as locked. So an unlock older than 24 hours no longer counts.
            PlayerPrefs.SetString("lip_3", DateTime.Now.AddHours(-25).Ticks.ToString());
            Assert.False(UnlockManager.GetToolUnlockStatus(lip));
        }

        [Fact]
        public void DecorationsFollowAllContentAndToolsAllLevel()
        {
            var item = Item("hair");
            // All-content alone opens decorations but not tools. Tools open only after all-level
            // is saved.
            UnlockManager.instance.SaveUnlockAllContent();
            Assert.True(UnlockManager.GetDecorationUnlockStatus(item));
            Assert.False(UnlockManager.GetToolUnlockStatus(item));
            UnlockManager.instance.SaveUnlockAllLevel();
            Assert.True(UnlockManager.GetToolUnlockStatus(item));
        }

        [Fact]
        public void ResetMapLevelSavesLevelOneThroughARestart()
        {
            // Init loads the saved level 4. Reset, then a second Init reads the prefs again, so
            // the reset must be saved and not only put into the static.
            PlayerPrefs.SetInt("CurrentLv", 4);
            UnlockManager.instance.Init();
            UnlockManager.instance.ResetMapLevel();
            UnlockManager.instance.Init();
            Assert.Equal(1, UnlockManager.currentLv);
        }

        [Fact]
        public void JudgeMapLockStepsOnlyWhenThePickedLevelIsTheUnlockedOne()
        {
            // After a fresh start the lock number is 1. Picking level 2 leaves it at 1, while
            // picking level 1, the unlocked one, steps it to 2.
            AppConfigs.levelNum = 2;
            AppConfigs.judgeMapLock();
            Assert.Equal(1, AppConfigs.getLevelLockNum());
            AppConfigs.levelNum = 1;
            AppConfigs.judgeMapLock();
            Assert.Equal(2, AppConfigs.getLevelLockNum());
        }
    }

    public class NotificationCenterTests
    {
        public NotificationCenterTests() => TestHost.Fresh();

        [Fact]
        public void PairsAreAddedOnceAndRemovedOneOrAllUnderAName()
        {
            var hub = new NotificationCenter();
            var calls = new List<string>();
            NotificationCenter.NotificationDelegate a = n => calls.Add("a");
            NotificationCenter.NotificationDelegate b = n => calls.Add("b");
            // Each second add of the same name and handler pair is ignored, so posting calls a and
            // b once each, in the order they were added.
            hub.AddNotificationEvent("e", a);
            hub.AddNotificationEvent("e", a);
            hub.AddNotificationEvent("e", b);
            hub.AddNotificationEvent("e", b);
            hub.postNotificationEvent("e");
            Assert.Equal(new[] { "a", "b" }, calls);

            // A handler already under one name, added under a name another handler uses.
            hub.AddNotificationEvent("f", b);
            // Under "f", b was added before a, so the order is b then a. The order is kept per
            // name, not taken from "e".
            hub.AddNotificationEvent("f", a);
            calls.Clear();
            hub.postNotificationEvent("f");
            Assert.Equal(new[] { "b", "a" }, calls);

            // Removing one pair leaves the other handlers under that name in place.
            hub.RemoveNotificationEvent("e", a);
            calls.Clear();
            hub.postNotificationEvent("e");
            Assert.Equal(new[] { "b" }, calls);

            hub.AddNotificationEvent("e", a);
            // Removing by name alone drops every handler under it, so the name no longer counts as
            // registered.
            hub.RemoveNotificationEvent("e");
            Assert.False(hub.isHaveNotification("e"));
        }

        [Fact]
        public void PostingRunsOverACopySoHandlersMayRemoveOthers()
        {
            var hub = new NotificationCenter();
            var calls = new List<string>();
            NotificationCenter.NotificationDelegate second = n => calls.Add("second");
            NotificationCenter.NotificationDelegate first = n =>
            {
                calls.Add("first");
                // This runs while "e" is being posted. Second still runs in this same post, but
                // not in the next one.
                hub.RemoveNotificationEvent("e", second);
            };
            hub.AddNotificationEvent("e", first);
            hub.AddNotificationEvent("e", second);
            // The payload list is ignored by both handlers. Posting with a notification must take
            // the same course as posting without one.
            hub.postNotificationEvent("e", new Notification(null, new List<object> { 1 }));
            Assert.Equal(new[] { "first", "second" }, calls);
            calls.Clear();
            hub.postNotificationEvent("e");
            Assert.Equal(new[] { "first" }, calls);
        }
    }

    public class GameHelperTests
    {
        [Fact]
        public void AnglesAreTakenAroundTheCentre()
        {
            var helper = new GameHelper();
            var centre = new Vector2(100, 100);
            // Seen from the centre, the points lie at (100,0) and (0,100), a right angle. The test
            // takes the absolute value, so the sign of the result is not checked, and compares to
            // two decimal places.
            Assert.Equal(90, Math.Abs(helper.getRealAngel(new Vector2(200, 100), new Vector2(100, 200), centre)), 2);
        }
    }

    public class CollisionManagerTests
    {
        public CollisionManagerTests() => TestHost.Fresh();

        [Fact]
        public void NamesMatchBySubstringAndTheIndexFollowsTheFirstUnderscore()
        {
            var manager = new CollisionManager();
            // Before setData, a lookup gives null rather than an empty list.
            Assert.Null(manager.getCollidersByName("box"));
            var box = new GameObject("box_12").AddComponent<BoxCollider2D>();
            var lip = new GameObject("lip_1").AddComponent<BoxCollider2D>();
            manager.setData(new Collider2D[] { box, lip });
            // "box" matches "box_12" by substring, and the index 12 is read from the text after
            // the first underscore.
            Assert.Equal(new Collider2D[] { box }, manager.getCollidersByName("box"));
            Assert.Equal(12, manager.getColliderIndex(box));
            manager.removeCollider(box);
            // After removal, the lookup gives an empty list, not null.
            Assert.Empty(manager.getCollidersByName("box"));
            // The text after the first underscore in "a_b_3" is not a number, so parsing it
            // throws.
            Assert.Throws<FormatException>(() => manager.getColliderIndex("a_b_3"));
        }
    }
}
