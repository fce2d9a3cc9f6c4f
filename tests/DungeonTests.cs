/*
 * Plays the game through typed commands ("look", "press", "wait", "walk", "hold") and checks the
 * portal, the generated maze, room fog, doors, chests, items, spawners and mobs against the text
 * that Run returns and the screen log. Private fields of the game scripts are read and written by
 * name with Get and Set, and scene-style objects are built with Placed. Tests that need a dungeon
 * with a certain feature reset the engine and enter dungeons seed by seed until one has it. Most
 * tests start with Play or EnterDungeon, and the helpers assume that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EngineStandIn;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The portal, the generated maze and what plays in it, driven by typed commands.</summary>
    public class DungeonTests : GameTest
    {
        /// <summary>
        /// Maze spacing in world units: cell [i, j] sits at (i * Cell, j * Cell), which CellAt
        /// turns back into indices by rounding.
        /// </summary>
        const int Cell = Scenes.CellSize;
        /// <summary>
        /// Looked up afresh on every use, so after Engine.Reset and a new EnterDungeon it refers to
        /// the current dungeon's generator.
        /// </summary>
        MazeGenerator Generator => Object.FindObjectOfType<MazeGenerator>();
        /// <summary>
        /// The generator's private grid; J11 expects 100 cells, so a 10 by 10 grid.
        /// </summary>
        MazeCell[,] Grid => (MazeCell[,])Generator.Get("_mazeGrid");
        static Transform Player => GameHost.Player.transform;

        /// <summary>
        /// Turns to the portal, uses it and waits 4 seconds, the same steps J10 checks, so the
        /// dungeon scene is loaded when this returns.
        /// </summary>
        string EnterDungeon(int seed = 1)
        {
            Play(seed);
            return Run("look 45 0", "press F", "wait 4");
        }

        /// <summary>Enters dungeons until one holds what the test needs.</summary>
        T EnterDungeonWith<T>(Func<T> find) where T : class
        {
            // Each attempt starts with Engine.Reset so the previous dungeon is gone before the
            // next seed is played; after seed 39 the test fails with an exception instead of
            // looping on.
            for (int seed = 1; seed < 40; seed++)
            {
                Engine.Reset();
                EnterDungeon(seed);
                var found = find();
                if (found != null) return found;
            }
            throw new InvalidOperationException("no dungeon held it");
        }

        void Teleport(Vector3 position, float yaw)
        {
            var controller = Player.GetComponent<CharacterController>();
            // The controller is off only while the position is written and is back on before Face
            // runs a frame.
            controller.enabled = false;
            Player.position = position;
            controller.enabled = true;
            Face(yaw);
        }

        void Face(float yaw)
        {
            // Writes the yaw that the movement script keeps, then runs one frame so the new facing
            // is in place before the caller sends more commands.
            Player.GetComponent<FirstPersonPlayerMovement>().Set("_currentYRotation", yaw);
            Game.Frames(1);
        }

        /// <summary>
        /// Yaw in degrees measured from +z toward +x: from the origin to (1, 0, 1) gives 45, to
        /// (-1, 0, 0) gives -90.
        /// </summary>
        static float YawTo(Vector3 from, Vector3 to) => MathF.Atan2(to.x - from.x, to.z - from.z) * Mathf.Rad2Deg;

        /// <summary>
        /// A point within half a cell of a cell centre maps to that cell, for example x = 2.4 *
        /// Cell rounds to index 2; a point off the 10 by 10 grid throws.
        /// </summary>
        MazeCell CellAt(Vector3 p) => Grid[(int)MathF.Round(p.x / Cell), (int)MathF.Round(p.z / Cell)];

        static List<T> All<T>() where T : Component => Engine.Live<T>();

        /// <summary>
        /// Reads the private _currentHealth field, which both mobs and the player's health
        /// controller keep as a float.
        /// </summary>
        static float Health(object o) => (float)o.Get("_currentHealth");

        /// <summary>An object with the component and its inspector values, placed live as a scene would.</summary>
        static T Placed<T>(string name, Vector3 at, params (string field, object value)[] fields) where T : Component
        {
            var go = new GameObject(name);
            // The object stays inactive while the component is added and its fields are set, so
            // the values are in place before SetActive(true) brings it to life, as when a scene
            // loads it.
            go.SetActive(false);
            go.transform.position = at;
            var component = go.AddComponent<T>();
            foreach (var (field, value) in fields) component.Set(field, value);
            go.SetActive(true);
            return component;
        }

        [Fact]
        public void ChestItemDoorAndMobWithoutOutlineDataTakeTheDefault()
        {
            Play();
            // Only screen text written after this length is checked, so errors from start-up
            // before the pieces exist are ignored.
            int mark = Screen.ToString().Length;
            // Far from the player, so nothing outlines these pieces by being looked at; each one
            // must still have an Outline component, left disabled.
            var far = new Vector3(100, 0, 100);
            var pieces = new Component[]
            {
                Placed<CanLoot>("Chest", far),
                Placed<ItemClass>("Item", far, ("_itemID", 0), ("_itemName", "Gold Coin"), ("_itemValue", 5),
                    ("_itemTextures", new[] { new Texture() }), ("_isInteractableItem", true)),
                Placed<DungeonDoor_Open>("Door", far, ("_isInteractableItem", true)),
                Placed<Mob_EntityClass>("Mob", far, ("_thisMobsData", ScriptableObject.CreateInstance<MobData>())),
            };
            // One short wait lets the pieces run their start-up with no outline data set.
            Run("wait 0.1");
            Assert.DoesNotContain("[Error]", Screen.ToString().Substring(mark));
            Assert.All(pieces, p => Assert.False(p.GetComponent<Outline>().enabled));
        }

        [Fact]
        public void J10_PortalShowsLoadingThenSwapsTheOverworldForTheDungeon()
        {
            Play();
            // The loading screen is already shown straight after the key press, before the wait
            // lets the scene swap finish.
            var shown = Run("look 45 0", "press F");
            Assert.Contains("loading screen: shown", shown);
            shown = Run("wait 4");
            Assert.Contains("Scene: DungeonGenV2 has been LOADED", shown);
            // The overworld is replaced by the dungeon while the manager and player scenes stay
            // loaded.
            Assert.Contains("scenes: Const Managers, Player Mechanics, DungeonGenV2", shown);
            Assert.Contains("loading screen: hidden", shown);
            Assert.DoesNotContain("[Error]", shown);
        }

        [Fact]
        public void J11_MazeIsBuiltWithRoomsDoorsNavmeshAndThePlayerPlaced()
        {
            // Seed 3 puts a room over [0,0]: the corridors must still be carved.
            EnterDungeon(3);
            var grid = Grid;
            Assert.Equal(100, grid.Length);
            Assert.Equal(MazeCell.CellType.Room, grid[0, 0].cellType);
            // Every cell, including the room cells around [0, 0], is marked visited.
            Assert.All(grid.Cast<MazeCell>(), c => Assert.True(c.IsVisited));
            var rooms = (List<List<Vector3>>)Generator.Get("_roomCellPositions");
            Assert.NotEmpty(rooms);
            Assert.NotEmpty(All<DungeonDoor_Open>());
            Assert.Equal(2 * 12 * 12, Engine.LiveObjects().Count(g => g.name == "Floor(Clone)"));
            var surface = Object.FindObjectOfType<Unity.AI.Navigation.NavMeshSurface>();
            Assert.True(surface.HasData);
            Assert.All(All<Mob_EntityClass>(), m => Assert.True((bool)m.Get("_genNavMeshCompleted")));
            // Cell centres run from 0 to 9 * Cell, so these bounds are the grid's outer edges half
            // a cell beyond them: the player starts inside the maze.
            Assert.InRange(Player.position.x, -Cell / 2f, 9.5f * Cell);
            Assert.InRange(Player.position.z, -Cell / 2f, 9.5f * Cell);
            // isGrounded changes only inside CharacterController.Move, so this also shows the
            // movement script has moved the player onto a solid floor.
            Assert.True(Player.GetComponent<CharacterController>().isGrounded);
            // Each room's banners carry one theme's texture.
            foreach (var room in rooms)
            {
                // Room positions map to grid cells; a room without banners yields no names and
                // passes too.
                var textures = room.Select(CellAt).Where(c => c.IsBannerCell())
                    .SelectMany(c => c.GetCellsBanners()).Select(b => b.GetComponent<Renderer>().material.mainTexture.name).Distinct().ToList();
                Assert.True(textures.Count <= 1);
            }
            Assert.True(RenderSettings.fog);
        }

        [Fact]
        public void MazeRules_RoomsApartDoorsWithinLimitsPropsOffDoorsMobsInCorridors()
        {
            for (int seed = 1; seed <= 6; seed++)
            {
                Engine.Reset();
                EnterDungeon(seed);
                var rooms = (List<List<Vector3>>)Generator.Get("_roomCellPositions");
                var all = rooms.SelectMany(r => r).ToList();
                // Rooms are apart: no cell position belongs to two rooms, compared by exact
                // Vector3 equality.
                Assert.Equal(all.Count, all.Distinct().Count());
                // Each room whose edge list is not empty has one or two door cells on it.
                foreach (var edges in (List<List<MazeCell>>)Generator.Get("_RoomsEdgesArray"))
                    if (edges.Count > 0)
                        Assert.InRange(edges.Count(c => c.cellType == MazeCell.CellType.Door), 1, 2);
                int doors = Grid.Cast<MazeCell>().Count(c => c.cellType == MazeCell.CellType.Door);
                // One door object stands for every door cell in the grid.
                Assert.Equal(doors, All<DungeonDoor_Open>().Count);
                foreach (var set in Engine.LiveObjects().Where(g => g.name.StartsWith("ObjectSet_")))
                    Assert.NotEqual(MazeCell.CellType.Door, CellAt(set.transform.position).cellType);
                foreach (var mob in Engine.LiveObjects().Where(g => g.name.StartsWith("MobCollection_")))
                    Assert.Equal(MazeCell.CellType.Maze, CellAt(mob.transform.position).cellType);
            }
        }

        [Fact]
        public void J12_RoomFogEasesOutOnEnterAndBackOnLeave()
        {
            EnterDungeon();
            var corridor = Grid.Cast<MazeCell>().First(c => c.cellType == MazeCell.CellType.Maze);
            // After 6 seconds in a corridor the fog distance has settled at the corridor value of
            // 8.
            Teleport(corridor.transform.position, 0);
            Run("wait 6");
            Assert.Equal(8f, RenderSettings.fogEndDistance);
            var rooms = (List<List<Vector3>>)Generator.Get("_roomCellPositions");
            var room = rooms[0];
            Teleport(room[0], 0);
            Run("wait 1");
            float midway = RenderSettings.fogEndDistance;
            // Room fog is the room's cell count plus 2, for example 11 for a 9-cell room; one
            // second after entering, the distance is still easing between 8 and that value, and
            // after two more it has reached it.
            float roomFog = room.Count + 2;
            Assert.InRange(midway, 8.01f, roomFog - 0.01f);
            Run("wait 2");
            Assert.Equal(roomFog, RenderSettings.fogEndDistance);
            Teleport(corridor.transform.position, 0);
            Run("wait 2");
            // Two seconds after leaving, the fog is still on its way back; four more bring it to
            // 8.
            Assert.InRange(RenderSettings.fogEndDistance, 8.01f, roomFog - 0.01f);
            Run("wait 4");
            Assert.Equal(8f, RenderSettings.fogEndDistance);
            // Into another room while the first room's exit lerp still runs: the new room's fog holds.
            var other = rooms[1];
            Teleport(room[0], 0);
            Run("wait 4");
            Teleport(corridor.transform.position, 0);
            Run("wait 1");
            Teleport(other[0], 0);
            // The wait is longer than either easing took above, so a leftover exit lerp would have
            // left 8 here instead of the second room's value.
            Run("wait 8");
            Assert.Equal(other.Count + 2f, RenderSettings.fogEndDistance);
        }

        /// <summary>The door's panel centre; its hinge is the door's own position.</summary>
        static Vector3 Panel(DungeonDoor_Open door) => door.transform.position + door.transform.rotation * new Vector3(0, 0, Cell / 2f);

        [Fact]
        public void J13_FOpensTheDoorAwayFromThePlayerAndClosesIt()
        {
            EnterDungeon();
            var door = All<DungeonDoor_Open>().First();
            // The door's parent is its cell, so the parent's position is the cell centre the
            // player stands on.
            var cellCentre = door.transform.parent.position;
            Teleport(cellCentre, YawTo(cellCentre, Panel(door)));
            Assert.Contains("outlined: Door", Run("wait 0.1"));
            var hinge = door.transform.position;
            // The hinge-to-player direction; a negative dot product with the hinge-to-panel
            // direction after opening means the panel swung to the far side.
            Vector3 towardPlayer = cellCentre - hinge;
            Run("press F", "wait 2.5");
            Assert.NotEqual(0f, door.transform.localEulerAngles.y);
            Assert.True(Vector3.Dot(Panel(door) - hinge, towardPlayer) < 0);
            // The panel has moved, so the player turns to its new centre before pressing F again.
            Face(YawTo(Player.position, Panel(door)));
            Run("press F", "wait 1.5");
            // Precision 1 compares the angle rounded to one decimal place, so the door must be
            // back to within about 0.05 degrees of shut.
            Assert.Equal(0f, door.transform.localEulerAngles.y, 1);
        }

        [Fact]
        public void J13_SprintingIntoAClosedDoorBargesItOpenWithAShake()
        {
            EnterDungeon();
            var door = All<DungeonDoor_Open>().First();
            var cellCentre = door.transform.parent.position;
            // One unit from the cell centre on the side opposite the panel, so a run forward goes
            // through the doorway.
            var away = cellCentre + (cellCentre - Panel(door)).normalized * 1f;
            Teleport(new Vector3(away.x, 0, away.z), YawTo(away, Panel(door)));
            var rig = Player.Find("CameraRig");
            var arms = rig.GetChild(0).GetChild(0).GetComponent<Animator>();
            // A plain walk toward the door leaves it shut.
            Run("walk 0 1 0.4");
            Assert.Equal(0f, door.transform.localEulerAngles.y, 1);
            Teleport(new Vector3(away.x, 0, away.z), YawTo(away, Panel(door)));
            Run("hold LeftShift");
            bool shook = false, barged = false;
            // With LeftShift held and the Vertical axis at 1, the player sprints forward one frame
            // at a time so the rig offset and the arms' animator state can be sampled each frame.
            Input.SetAxis("Vertical", 1);
            for (int i = 0; i < 20; i++)
            {
                Game.Frames(1);
                // The rig rests at (0, 1.6, 0); any frame more than 0.05 away from that counts as
                // a shake.
                shook |= Vector3.Distance(rig.localPosition, new Vector3(0, 1.6f, 0)) > 0.05f;
                barged |= arms.GetCurrentAnimatorStateInfo(0).IsName("DoorBarge");
            }
            Input.SetAxis("Vertical", 0);
            Run("release LeftShift", "wait 1");
            Assert.True(shook);
            Assert.True(barged);
            // Precision 0 rounds to whole degrees, so the door must have turned at least half a
            // degree; the rig must also be back at rest after the wait.
            Assert.NotEqual(0f, door.transform.localEulerAngles.y, 0);
            Assert.Equal(new Vector3(0, 1.6f, 0), rig.localPosition);
        }

        /// <summary>Stands 1.5 units in front of the first chest, facing it, and opens it.</summary>
        (CanLoot chest, ItemClass loot) OpenChest(Func<CanLoot, bool> which)
        {
            var chest = EnterDungeonWith(() => All<CanLoot>().FirstOrDefault(which));
            var at = chest.transform.position;
            Teleport(new Vector3(at.x, 0, at.z - 1.5f), 0);
            Assert.Contains("outlined: Chest", Run("wait 0.1"));
            // The items present before the press; Single then demands exactly one new item, the
            // chest's loot, and throws if there are none or several.
            var before = All<ItemClass>().ToHashSet();
            Run("press F");
            // False once the chest has been destroyed, through Object's conversion to bool.
            Assert.False(chest);
            return (chest, All<ItemClass>().Single(i => !before.Contains(i)));
        }

        [Fact]
        public void J14_ChestSpawnsItsSetItemAndGoes()
        {
            var (chest, loot) = OpenChest(c => !(bool)c.Get("_isRandomItem"));
            Assert.Equal((int)chest.Get("_lootItemID"), loot.GetItemID());
        }

        [Fact]
        public void J14_RandomChestSpawnsACommonItem()
        {
            var (_, loot) = OpenChest(c => (bool)c.Get("_isRandomItem"));
            // The common items by this test's expectation; J16 expects IDs 1 and 4 for uncommon
            // and Ruby or Crown for rare.
            Assert.Contains(loot.GetItemID(), new[] { 0, 3, 5 });
        }

        [Fact]
        public void J15_FOnAnItemPaysItsValueNotifiesAndRemovesIt()
        {
            var (_, loot) = OpenChest(c => !(bool)c.Get("_isRandomItem"));
            int before = PlayerCoinManager.Instance.GetCurrentCoins();
            // The short wait lets the item in front be looked at before F picks it up.
            var shown = Run("wait 0.1", "press F");
            Assert.Contains($"- {loot.GetItemName()}: +{loot.ItemValue} Coins", shown);
            Assert.Equal(before + loot.ItemValue, PlayerCoinManager.Instance.GetCurrentCoins());
            Assert.False(loot);
        }

        [Fact]
        public void J16_DatabaseLooksUpByIdNameAndGrade()
        {
            Play();
            var db = ItemDatabaseManager.Instance;
            // The database holds IDs 0 to 6: ID 7 gives null and logs the bounds error checked at
            // the end, and name lookup is case-sensitive, so "crown" gives -1.
            Assert.Equal("Ruby", db.GetPrefab_ByID(2).name);
            Assert.Equal(6, db.GetID_ByName("Crown"));
            Assert.Equal(-1, db.GetID_ByName("crown"));
            Assert.Null(db.GetPrefab_ByID(7));
            Assert.Contains(db.GetRandomLootID(LootGrade.uncommon), new[] { 1, 4 });
            Assert.Contains(db.GetRandomLootItem(LootGrade.rare).name, new[] { "Ruby", "Crown" });
            Assert.Contains("[Error] Item ID was outside the bounds", Screen.ToString());
        }

        [Fact]
        public void J16_EmptyDatabaseLoadsTheDefaultAsset()
        {
            var scenes = new Scenes();
            var db = new GameObject("Items").AddComponent<ItemDatabaseManager>();
            // One frame runs the manager's start-up, which fills the empty list with every item in
            // the default asset.
            Engine.Frame();
            Assert.Equal("Gold Coin", db.GetPrefab_ByID(0).name);
            Assert.Equal(scenes.Items.Length, (db.Get("_ItemDatabase") as GameObject[]).Length);
        }

        static Generic_ItemSpawn_OnStart Spawner(int type, Vector3 at)
        {
            var spawner = new GameObject("Spawner").AddComponent<Generic_ItemSpawn_OnStart>();
            spawner.transform.position = at;
            // The field's enum type is read from its current value, and the number is converted to
            // that enum so Set can store it; Set's result is the spawner, which lets the calls
            // chain.
            var field = spawner.Get("_thisSpawnType").GetType();
            return spawner.Set("_thisSpawnType", Enum.ToObject(field, type));
        }

        [Fact]
        public void J17_SpawnersPlaceTheirItemNowOrAfterTheDelayByChance()
        {
            Play();
            // Spawn type 0 is used with _itemID, 1 with _itemID_Array and 2 with _itemPrefab.
            var single = Spawner(0, new Vector3(10, 1, 10)).Set("_itemID", 2);
            var array = Spawner(1, new Vector3(12, 1, 10)).Set("_itemID_Array", new[] { 1, 4 });
            var prefab = Spawner(2, new Vector3(14, 1, 10)).Set("_itemPrefab", Game.Scenes.Items[6]);
            // A chance of 0 must never spawn and 100 must always spawn.
            var never = Spawner(0, new Vector3(16, 1, 10)).Set("_isSpawnBasedOnChance", true).Set("_spawnChance", 0);
            var always = Spawner(0, new Vector3(18, 1, 10)).Set("_isSpawnBasedOnChance", true).Set("_spawnChance", 100);
            var delayed = Spawner(0, new Vector3(20, 1, 10)).Set("_isSpawnDelayed", true).Set("_delayDuration_Seconds", 0.5f);
            Run("wait 0.1");
            // A spawned item becomes the spawner's first child, so a spawner without children has
            // spawned nothing yet.
            ItemClass Spawned(Component s) => s.transform.childCount == 0 ? null : s.transform.GetChild(0).GetComponent<ItemClass>();
            Assert.Equal("Ruby", Spawned(single).GetItemName());
            Assert.Equal(single.transform.position, Spawned(single).transform.position);
            Assert.Contains(Spawned(array).GetItemID(), new[] { 1, 4 });
            Assert.Equal("Crown", Spawned(prefab).GetItemName());
            Assert.Null(Spawned(never));
            Assert.NotNull(Spawned(always));
            Assert.Null(Spawned(delayed));
            Run("press Keypad2", "wait 0.5");
            // 0.6 seconds have passed in all, past the 0.5-second delay, so the delayed item now
            // exists.
            Assert.NotNull(Spawned(delayed));
        }

        [Fact]
        public void J17_RandomRotationTurnsTheChosenAxes()
        {
            Play();
            RandomRotation_OnStart Rotator(bool y, bool quarter, bool additive, Vector3 start)
            {
                var go = new GameObject("Prop");
                go.SetActive(false);
                go.transform.eulerAngles = start;
                var r = go.AddComponent<RandomRotation_OnStart>().Set("_randomize_Y_Rotation", y)
                    .Set("_lockTo90DegreeTurns", quarter).Set("_isAdditive", additive);
                go.SetActive(true);
                return r;
            }
            // Ten tries sample the random turn: y always lands on a multiple of 90 and the x tilt
            // of 30 stays untouched.
            for (int i = 0; i < 10; i++)
            {
                var quarter = Rotator(true, true, false, new Vector3(30, 0, 0));
                Assert.Equal(0f, MathF.Round(quarter.transform.eulerAngles.y) % 90f);
                Assert.Equal(30f, quarter.transform.eulerAngles.x, 2);
            }
            var additive = Rotator(true, true, true, new Vector3(30, 0, 0));
            Assert.Equal(30f, additive.transform.eulerAngles.x, 2);
            Assert.Equal(0f, MathF.Round(additive.transform.eulerAngles.y) % 90f);
            // With no axis chosen the prop is removed and the error is logged.
            var none = Rotator(false, false, false, Vector3.zero);
            Run("wait 0.1");
            Assert.False(none);
            Assert.Contains("[Error] Unneccisary rotation script on Prop", Screen.ToString());
        }

        /// <summary>
        /// A mob that its own agent moves (no Mob_MovementClass), 6 units from the player, in a dungeon
        /// whose navmesh event has come.
        /// </summary>
        Mob_EntityClass MobNearby()
        {
            var mob = EnterDungeonWith(() => All<Mob_EntityClass>().FirstOrDefault(m => m.GetComponent<Mob_MovementClass>() == null));
            var root = mob.transform.parent;
            // Six units along +x from the centre of the cell under the mob's parent; a yaw of -90
            // faces -x, back toward that cell.
            var spot = CellAt(root.position).transform.position + new Vector3(6, 0, 0);
            Teleport(spot, -90);
            return mob;
        }

        [Fact]
        public void J19_MobWakesChasesAndHitsThePlayer()
        {
            var mob = MobNearby();
            var health = Player.GetComponent<PlayerScr_HealthController>();
            // The mob drives its own agent, not one on its parent object.
            Assert.NotSame(mob.transform.parent.GetComponent<UnityEngine.AI.NavMeshAgent>(), mob.Get("_mobNavAgent"));
            float start = Vector3.Distance(mob.transform.position, Player.position);
            Run("wait 0.5");
            Assert.True(Vector3.Distance(mob.transform.position, Player.position) < start - 1);
            Run("wait 3");
            // After the chase the mob stays 1.5 to 2.5 units off instead of walking into the
            // player, and its hits have cost health.
            Assert.InRange(Vector3.Distance(mob.transform.position, Player.position), 1.5f, 2.5f);
            Assert.True(Health(health) < 100f);
        }

        [Fact]
        public void J19_HitStopsTheChaseUntilTheReactionEnds()
        {
            var mob = MobNearby();
            Run("wait 0.3");
            // A hit freezes the mob where it stands for at least 0.3 seconds; one second later it
            // is chasing again and has closed more than one unit.
            mob.ChangeHealth(5);
            var hitAt = mob.transform.position;
            Run("wait 0.3");
            Assert.Equal(hitAt, mob.transform.position);
            Run("wait 1");
            Assert.True(Vector3.Distance(mob.transform.position, Player.position) < Vector3.Distance(hitAt, Player.position) - 1);
        }

        [Fact]
        public void J19_MobNearThePlayerWaitsForItsAgentWithoutErrors()
        {
            Play();
            int mark = Screen.ToString().Length;
            var data = ScriptableObject.CreateInstance<MobData>();
            // Placed 6 units from the player outside a dungeon, where no navmesh event comes; it
            // must turn on without logging errors.
            var mob = Placed<Mob_EntityClass>("Mob", Player.position + new Vector3(-6, 0, 0), ("_thisMobsData", data));
            Run("wait 0.5");
            Assert.DoesNotContain("[Error]", Screen.ToString().Substring(mark));
            Assert.True((bool)mob.Get("_entityIsEnabled"));
        }

        [Fact]
        public void J19_MobBeyondTheActivationRadiusStaysAsleep()
        {
            // Farther than 18 units away, the mob stays disabled and does not move.
            var mob = EnterDungeonWith(() => All<Mob_EntityClass>().FirstOrDefault(m => Vector3.Distance(m.transform.position, Player.position) > 18));
            var at = mob.transform.position;
            Run("wait 1");
            Assert.False((bool)mob.Get("_entityIsEnabled"));
            Assert.Equal(at, mob.transform.position);
        }

        [Fact]
        public void J18_SwingsDamageTheMobOnceEachUntilItDies()
        {
            var mob = MobNearby();
            Run("wait 2");
            Face(YawTo(Player.position, mob.transform.position));
            // Health starts at 30 and each swing takes 10: one swing leaves 20, the second
            // second's wait deals no more, and two more swings bring it to 0 and destroy the mob.
            Assert.Equal(30f, Health(mob));
            var shown = Run("press Mouse0", "wait 0.3");
            Assert.Equal(20f, Health(mob));
            Assert.Contains("outlined: " + mob.name, shown);
            Run("wait 1");
            Assert.Equal(20f, Health(mob));
            // The mob moves between swings, so the player turns to it again before each one.
            Face(YawTo(Player.position, mob.transform.position));
            Run("press Mouse0", "wait 1.2");
            Face(YawTo(Player.position, mob.transform.position));
            Run("press Mouse0", "wait 0.5");
            Assert.False(mob);
        }

        [Fact]
        public void J20_MobHitsLowerThePlayersHealthToZeroAtMost()
        {
            var mob = MobNearby();
            var health = Player.GetComponent<PlayerScr_HealthController>();
            Run("wait 30");
            // Thirty seconds of hits stop at 0 instead of going negative; ChangeHealth(40, false)
            // from 0 then gives exactly 40.
            Assert.Equal(0f, Health(health));
            health.ChangeHealth(40, false);
            Assert.Equal(40f, Health(health));
        }

        [Fact]
        public void J21_ExitLoadsTheOverworldAndUnloadsTheDungeon()
        {
            EnterDungeon();
            // Near the origin facing -z, where the dungeon exit is outlined.
            Teleport(new Vector3(-1.2f, 0, 1.2f), 180);
            Assert.Contains("outlined: DungeonExit", Run("wait 0.1"));
            var shown = Run("press F", "wait 4");
            Assert.Contains("Interacted With", shown);
            Assert.Contains("scenes: Const Managers, Player Mechanics, Overworld", shown);
            // Exactly one Overworld is loaded after the return trip, not a second copy.
            Assert.Equal(1, Enumerable.Range(0, UnityEngine.SceneManagement.SceneManager.sceneCount)
                .Count(i => UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name == "Overworld"));
        }
    }
}
