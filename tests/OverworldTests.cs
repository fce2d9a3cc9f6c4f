/*
 * Drives the game end to end through the host's typed commands. Each test boots from the menu,
 * mostly through Play, which waits out the loading screen, presses play and leaves the player
 * facing the shop. The test then issues walk, look, hold, press, release and wait commands and
 * checks the printed screen text or the engine state. Some tests skip the command parser, set
 * Input axes or keys directly and step Game.Frames one frame at a time to sample values per frame.
 * All tests share the static engine that the base constructor resets.
 */
using System;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>The menu, the managers, the player and the overworld, driven by typed commands.</summary>
    public class OverworldTests : GameTest
    {
        static float Distance(Vector3 a, Vector3 b) => Vector3.Distance(a, b);

        [Fact]
        public void J1_MenuLoadsTheManagersAndFadesTheLoadingScreen()
        {
            Start();
            // One second in, the menu and manager scenes are loaded but the loading screen has not
            // faded yet. About 4.5 seconds in, it has faded, and the menu's private
            // _buttonsEnabled flag, read through Get, is set.
            var early = Run("wait 1");
            Assert.Contains("scenes: MainMenu_UI_Scene, Const Managers", early);
            Assert.DoesNotContain("loading screen: hidden", early);
            Assert.Contains("loading screen: hidden", Run("wait 3.5"));
            Assert.True((bool)UnityEngine.Object.FindObjectOfType<MainMenu_UI>().Get("_buttonsEnabled"));
        }

        [Fact]
        public void J2_PlayButtonIgnoredUntilTheManagersAreFound()
        {
            Start();
            // A play press at 0.5 seconds comes before the managers are found and loads nothing. A
            // press after three more seconds is accepted and adds the overworld and player scenes,
            // and the coin text starts at 0.
            Run("wait 0.5", "play", "wait 1");
            Assert.False(SceneManager.GetSceneByName("Overworld").IsValid());
            var shown = Run("wait 3", "play", "wait 1");
            Assert.Contains("scenes: Const Managers, Overworld, Player Mechanics", shown);
            Assert.Contains("coins: Coins: 0", shown);
        }

        [Fact]
        public void J2_PlayPressedTwiceLoadsEachSceneOnce()
        {
            Start();
            // The trailing newline proves the scene list ends at Player Mechanics, so the second
            // press in the same frame did not add a duplicate scene.
            Assert.Contains("scenes: Const Managers, Overworld, Player Mechanics\n", Run("wait 3", "play", "play", "wait 1"));
        }

        [Fact]
        public void J3_MouseLookWalkSprintAndGravity()
        {
            Play();
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            var player = GameHost.Player.transform;
            // A horizontal look of 90 leaves the yaw at 180 degrees, so forward points along
            // negative z, which the check on z below relies on.
            Run("look 90 0");
            Assert.Equal(180f, player.eulerAngles.y, 1);
            var start = player.position;
            // One second of forward walking covers about 6 units. The sprint run must cover 1.4 to
            // 1.6 times that distance, and y staying near 0 shows gravity keeps the player on the
            // ground.
            Run("walk 0 1 1");
            float walked = Distance(start, player.position);
            Assert.InRange(walked, 5.5f, 6.5f);
            Assert.True(player.position.z < start.z);
            start = player.position;
            Run("hold LeftShift", "walk 0 1 1", "release LeftShift");
            Assert.InRange(Distance(start, player.position), walked * 1.4f, walked * 1.6f);
            Assert.InRange(player.position.y, -0.01f, 0.05f);
            var camera = player.Find("CameraRig").GetChild(0);
            // A large upward mouse move is clamped, so the camera pitch settles at 60 degrees
            // rather than following the full input.
            Run("look 0 -100", "wait 1");
            Assert.Equal(60f, camera.localEulerAngles.x, 0);
            // The same mouse move turns as far whatever the frame time (here slowed by the time scale).
            Run("press Keypad2", "look 45 0", "press Keypad8");
            // With the time scale at 0.1, a horizontal look of 45 still adds 90 degrees of yaw,
            // taking it from 180 to 270.
            Assert.Equal(270f, player.eulerAngles.y, 1);
        }

        [Fact]
        public void J3_MalformedWalkOrLookLeavesThePlayerStill()
        {
            Play();
            var player = GameHost.Player.transform;
            var start = player.position;
            float yaw = player.eulerAngles.y;
            // Walk and look with too few arguments are reported as bad commands, and position and
            // yaw stay exactly equal to their values before.
            var shown = Run("walk 1", "look 5", "wait 1");
            Assert.Contains("bad command: walk 1", shown);
            Assert.Contains("bad command: look 5", shown);
            Assert.Equal(start, player.position);
            Assert.Equal(yaw, player.eulerAngles.y);
        }

        [Fact]
        public void J3_PlayerFallsUntilGrounded()
        {
            Play();
            var player = GameHost.Player;
            var controller = player.GetComponent<CharacterController>();
            // The controller is turned off around the move to y = 3. After 0.3 seconds the player
            // is still airborne, and within 2.3 seconds it has landed back near y = 0.
            controller.enabled = false;
            player.transform.position = new Vector3(0, 3, -5);
            controller.enabled = true;
            Run("wait 0.3");
            Assert.False(controller.isGrounded);
            Run("wait 2");
            Assert.True(controller.isGrounded);
            Assert.InRange(player.transform.position.y, -0.01f, 0.05f);
        }

        [Fact]
        public void J3_HeadBobsOnlyWhileMoving()
        {
            Play();
            var camera = GameHost.Player.transform.Find("CameraRig").GetChild(0);
            Run("look 90 0");
            // Forward is held for 100 single frames while the camera's local height is tracked. It
            // must swing by more than 0.03, and after the axis is released and two seconds pass it
            // must settle at 0 to three decimals.
            Input.SetAxis("Vertical", 1);
            float low = float.MaxValue, high = float.MinValue;
            for (int i = 0; i < 100; i++)
            {
                Game.Frames(1);
                low = Math.Min(low, camera.localPosition.y);
                high = Math.Max(high, camera.localPosition.y);
            }
            Assert.True(high - low > 0.03f);
            Input.SetAxis("Vertical", 0);
            Run("wait 2");
            Assert.Equal(0f, camera.localPosition.y, 3);
        }

        [Fact]
        public void J4_ArmBlendEasesToIdleWalkAndSprint()
        {
            Play();
            // The arm Animator is the first child of the camera, and "PlayerSpead" is its blend
            // parameter as spelled there. After each 30-frame phase the value is near 0.5 when
            // walking, near 1 when sprinting and near 0 when idle.
            var arms = GameHost.Player.transform.Find("CameraRig").GetChild(0).GetChild(0).GetComponent<Animator>();
            Run("look 90 0");
            Input.SetAxis("Vertical", 1);
            Game.Frames(30);
            Assert.InRange(arms.GetFloat("PlayerSpead"), 0.47f, 0.53f);
            Input.SetKey(KeyCode.LeftShift, true);
            Game.Frames(30);
            Assert.InRange(arms.GetFloat("PlayerSpead"), 0.97f, 1f);
            Input.SetKey(KeyCode.LeftShift, false);
            Input.SetAxis("Vertical", 0);
            Game.Frames(30);
            Assert.InRange(arms.GetFloat("PlayerSpead"), 0f, 0.03f);
        }

        [Fact]
        public void J5_CentreRayOutlinesInReachAndFReleaseInteracts()
        {
            // In reach of the shop at the start, a turn of 45 outlines the portal, a second turn
            // of 45 outlines nothing, and turning back 90 faces the shop again. Holding F prints
            // nothing, and the shop answers only on release.
            Assert.Contains("outlined: LevelUpShop", Play());
            Assert.Contains("outlined: DungeonPortal", Run("look 45 0"));
            Assert.Contains("outlined: none", Run("look 45 0"));
            Run("look -90 0");
            Run("hold F");
            Assert.DoesNotContain("level up", Run("wait 0.2"));
            Assert.Contains("You cant level up yet!", Run("release F"));
        }

        [Fact]
        public void J5_OutOfReachIsNotOutlined()
        {
            Play();
            // Backing off for half a second leaves reach. A 0.1-second step forward prints no
            // outline line at all, and 0.3 seconds more brings the shop back into the outline.
            Assert.Contains("outlined: none", Run("walk 0 -1 0.5"));
            Assert.DoesNotContain("outlined", Run("walk 0 1 0.1"));
            Assert.Contains("outlined: LevelUpShop", Run("walk 0 1 0.3"));
        }

        [Fact]
        public void J6_ShopLevelsUpWhenEnoughCoinsElseTellsTheShortfall()
        {
            Play();
            // With no coins at level 1 the shortfall is 10. After KeypadMultiply adds 10000,
            // leveling spends 10, leaving 9990, which is shown as 9.99K, and the next target
            // becomes 8.
            var shown = Run("press F");
            Assert.Contains("You cant level up yet! | Coins untill next level: 10", shown);
            Run("press KeypadMultiply");
            shown = Run("press F");
            Assert.Contains("Player Has Leveled Up!", shown);
            Assert.Contains("coins: Coins: 9.99K", shown);
            Assert.Equal(8, PlayerCoinManager.Instance.GetCoinsForNextlevel());
        }

        [Fact]
        public void J7_KeypadMultiplyAddsTenThousandCoins()
        {
            Play();
            // 10000 coins is shown in compact form as 10K.
            Assert.Contains("coins: Coins: 10K", Run("press KeypadMultiply"));
            Assert.Equal(10000, PlayerCoinManager.Instance.GetCurrentCoins());
        }

        [Fact]
        public void J8_NotificationsQueueShowTogetherAndExpire()
        {
            Play();
            // The two F presses are one second apart, and both messages are shown together in
            // order. At 2.1 seconds the trailing newline shows one entry is left. At 3.1 seconds
            // none remain.
            Run("press F", "wait 1");
            var shown = Run("press F");
            Assert.Contains("notifications: -> You cant level up yet! | Coins untill next level: 10 | -> You cant level up yet!", shown);
            Assert.Contains("notifications: -> You cant level up yet! | Coins untill next level: 10\n", Run("wait 1.1"));
            Assert.Contains("notifications: (none)", Run("wait 1"));
        }

        [Fact]
        public void J9_SkyTurnsOnlyWhileTheOverworldIsLoaded()
        {
            Play();
            // While the overworld is loaded, the skybox _Rotation rises by about 1 per second.
            // After the overworld is unloaded and 0.1 seconds pass, the value no longer changes.
            float before = RenderSettings.skybox.GetFloat("_Rotation");
            Run("wait 1");
            float after = RenderSettings.skybox.GetFloat("_Rotation");
            Assert.Equal(1f, after - before, 1);
            SceneManager_Scr.Instance.SceneManagerLoad(SceneName.TheOverworld, loadState.UNLOAD, LoadSceneMode.Additive);
            Run("wait 0.1");
            float stopped = RenderSettings.skybox.GetFloat("_Rotation");
            Run("wait 1");
            Assert.Equal(stopped, RenderSettings.skybox.GetFloat("_Rotation"));
        }

        [Fact]
        public void J22_KeypadTwoSlowsTimeAndKeypadEightRestoresIt()
        {
            Play();
            Run("press Keypad2");
            Assert.Equal(0.1f, Time.timeScale);
            Run("press Keypad8");
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void J23_SceneNamesAndPlayerPosition()
        {
            Play();
            var scenes = SceneManager_Scr.Instance;
            // Each known enum value maps to its scene name, and the menu scene, not loaded at this
            // point, gives an invalid Scene. An out-of-range value of 99 returns null and logs the
            // error line.
            Assert.Equal("Const Managers", scenes.SceneNameToString(SceneName.ManagerMaster));
            Assert.Equal("DungeonGenV2", scenes.SceneNameToString(SceneName.DungeonGenV2));
            Assert.Equal("Player Mechanics", scenes.ReturnSceneName(SceneName.PlayerScene));
            Assert.Equal("MainMenu_UI_Scene", scenes.ReturnSceneName(SceneName.MainMenu_UI));
            Assert.Equal("Overworld", scenes.SceneNameToScene(SceneName.TheOverworld).name);
            Assert.False(scenes.SceneNameToScene(SceneName.MainMenu_UI).IsValid());
            Assert.Null(scenes.SceneNameToString((SceneName)99));
            Assert.Contains("[Error] Invalid SceneName Given To Scene Manager", Screen.ToString());
            // After the player turns and walks, GetPlayerPosition matches the player's transform
            // exactly.
            Run("look 90 0", "walk 0 1 0.5");
            Assert.Equal(GameHost.Player.transform.position, scenes.GetPlayerPosition());
        }

        [Fact]
        public void J23_LoadingFlowsShowTheScreenUntilTheLoadIsDone()
        {
            Play();
            var scenes = SceneManager_Scr.Instance;
            // WaitWhileLoad reloads the overworld behind the loading screen. The screen is still
            // shown after one second, and by 3.5 seconds the load is reported and the screen is
            // hidden.
            scenes.SceneManagerLoad(SceneName.TheOverworld, loadState.UNLOAD, LoadSceneMode.Additive);
            scenes.WaitWhileLoad(SceneName.TheOverworld, LoadSceneMode.Additive);
            var shown = Run("wait 1");
            Assert.Contains("loading screen: shown", shown);
            shown = Run("wait 2.5");
            Assert.Contains("Scene: Overworld has been LOADED", shown);
            Assert.Contains("loading screen: hidden", shown);
            scenes.ManagerMasterScene(loadState.UNLOAD);
            // Unloading the manager scene leaves the player scene and the reloaded overworld,
            // listed in that order.
            Assert.Contains("scenes: Player Mechanics, Overworld", Run("wait 0.1"));
        }

        [Fact]
        public void J23_WaitWhileLoadTakesTheMenuScene()
        {
            Play();
            // WaitWhileLoad also works on the menu scene: the load is reported, and no error is
            // printed.
            SceneManager_Scr.Instance.WaitWhileLoad(SceneName.MainMenu_UI, LoadSceneMode.Additive);
            var shown = Run("wait 3.5");
            Assert.Contains("Scene: MainMenu_UI_Scene has been LOADED", shown);
            Assert.DoesNotContain("[Error]", shown);
        }
    }
}
