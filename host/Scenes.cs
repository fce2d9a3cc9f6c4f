using System.Collections.Generic;
using System.Linq;
using EngineStandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using TMPro;

namespace Host
{
    /// <summary>
    /// What the build settings, the scene files, the prefabs and the assets would hold: each scene
    /// under SceneManager_Scr's name, with the objects, tags, layers, components and inspector values
    /// that the scripts look up or read. Assets and prefabs are blank placeholders.
    /// </summary>
    public sealed class Scenes
    {
        public const int PlayerLayer = 3, EnemyLayer = 8;
        public const int CellSize = 4;
        public const string DatabasePath = "Scripts/Scriptable Objects/Debug/DefaultItemDatabaseArray";
        public const string OutlinePath = "OutlineData/Default_Interactable_Data";

        static readonly (string name, int value)[] ItemList =
        {
            ("Gold Coin", 5), ("Silver Cup", 25), ("Ruby", 120), ("Old Book", 15), ("Potion", 40), ("Skull", 3), ("Crown", 1500)
        };

        readonly OutlineData _outline;
        readonly GameObject[] _items;
        readonly GameObject _cell, _floor, _door;
        readonly CollectionThemesData[] _themes;
        readonly GameObject[] _mobCollections;

        public Scenes()
        {
            _outline = Engine.Asset(ScriptableObject.CreateInstance<OutlineData>);
            Engine.RegisterResource(OutlinePath, _outline);
            _items = Engine.Asset(() => ItemList.Select((item, id) => Item(id, item.name, item.value)).ToArray());
            var database = Engine.Asset(ScriptableObject.CreateInstance<DefaultItemDatabaseData>);
            database.Set("DefaultItemDatabase", _items.ToList());
            Engine.RegisterResource(DatabasePath, database);
            _cell = Engine.Asset(MazeCellPrefab);
            _floor = Engine.Asset(() => Solid("Floor", new Vector3(0, 0, 0), new Vector3(CellSize, 1, CellSize)));
            _door = Engine.Asset(DoorPrefab);
            _themes = Engine.Asset(Themes);
            var mobData = Engine.Asset(ScriptableObject.CreateInstance<MobData>)
                .Set("_maximumHealth", 30f).Set("_attackRange", 1f).Set("_attackSphereRadius", 0.8f)
                .Set("_attackDamage", 15f).Set("_enemyLayer", (LayerMask)(1 << PlayerLayer));
            _mobCollections = Engine.Asset(() => new[] { MobCollection(mobData, false), MobCollection(mobData, true) });

            Engine.RegisterScene("MainMenu_UI_Scene", MainMenu);
            Engine.RegisterScene("Const Managers", Managers);
            Engine.RegisterScene("Player Mechanics", PlayerMechanics);
            Engine.RegisterScene("Overworld", Overworld);
            Engine.RegisterScene("DungeonGenV2", Dungeon);
        }

        public GameObject[] Items => _items;

        static GameObject Child(string name, Transform parent, Vector3 localPosition)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        /// <summary>An object whose solid box stands on its position.</summary>
        static GameObject Solid(string name, Vector3 center, Vector3 size)
        {
            var go = new GameObject(name);
            var box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            return go;
        }

        static Texture Texture(string name) => new Texture { name = name };

        // ---- scenes ----
        void MainMenu()
        {
            var loading = new GameObject("MenuLoadingScreen");
            loading.AddComponent<Image>();
            Child("SeedPreview", loading.transform, Vector3.zero).AddComponent<SpriteRenderer>();
            new GameObject("MainMenu").AddComponent<MainMenu_UI>().Set("_menuLoadingScreen", loading);
        }

        void Managers()
        {
            var canvasObject = new GameObject("CoinCanvas");
            var coinCanvas = canvasObject.AddComponent<Canvas>();
            coinCanvas.enabled = false;
            new GameObject("CoinText") { tag = "CoinUI" }.AddComponent<TextMeshProUGUI>().transform.SetParent(canvasObject.transform, false);
            new GameObject("NotifyText") { tag = "NotifyUI" }.AddComponent<TextMeshProUGUI>();
            var loadingScreen = new GameObject("LoadingScreen") { tag = "LoadingScreen" };
            loadingScreen.AddComponent<Image>();

            var managers = new GameObject("ManagerObj") { tag = "ManagerObj" };
            managers.AddComponent<SceneManager_Scr>().Set("_loadingScreen", loadingScreen);
            // UI_Manager's Start writes its placeholder text before PlayerCoinManager's Start pushes the balance.
            managers.AddComponent<UI_Manager>();
            managers.AddComponent<PlayerCoinManager>().Set("_Coin_UICanvas", coinCanvas);
            managers.AddComponent<ItemDatabaseManager>().Set("_ItemDatabase", _items)
                .Set("_CommonLootTable", new[] { 0, 3, 5 }).Set("_uncommonLootTable", new[] { 1, 4 }).Set("_rareLootTable", new[] { 2, 6 });
            managers.AddComponent<EditorManager>();
        }

        void PlayerMechanics()
        {
            var player = new GameObject("Player") { tag = "Player", layer = PlayerLayer };
            var controller = player.AddComponent<CharacterController>();
            controller.center = new Vector3(0, 1, 0);
            controller.radius = 0.4f;
            var rig = Child("CameraRig", player.transform, new Vector3(0, 1.6f, 0));
            var camera = Child("Camera", rig.transform, Vector3.zero);
            var arms = Child("Arms", camera.transform, new Vector3(0, -0.3f, 0.4f)).AddComponent<Animator>();
            arms.AddState("AttackAnim1", "Attack", 0.8f);
            arms.AddState("DoorBarge", "DoorBarged", 0.6f);

            var movement = player.AddComponent<FirstPersonPlayerMovement>().Set("_playerCamera", camera.transform);
            player.AddComponent<CameraActions>();
            var anim = player.AddComponent<PlayerScr_AnimController>().Set("playerMovementController", movement).Set("_armsAnimator", arms);
            player.AddComponent<PlayerScr_CombatController>().Set("_AnimController", anim).Set("_enemyLayer", (LayerMask)(1 << EnemyLayer));
            player.AddComponent<PlayerScr_HealthController>();
            player.AddComponent<InteractionsController>().Set("_camera", camera.AddComponent<Camera>());

            new GameObject("Skybox").AddComponent<RotateSkybox>();
            RenderSettings.skybox = new Material { name = "Skybox" };
        }

        /// <summary>The player starts facing the shop; the portal is a quarter turn to the right.</summary>
        void Overworld()
        {
            var ground = Solid("Ground", Vector3.zero, new Vector3(200, 1, 200));
            ground.transform.position = new Vector3(0, -0.5f, 0);

            var shop = Solid("LevelUpShop", new Vector3(0, 1.5f, 0), new Vector3(3, 3, 2));
            shop.transform.position = new Vector3(0, 0, 4.5f);
            shop.AddComponent<PlayerLevelUp_Shop>().Set("_outlineData", _outline);

            var portal = Solid("DungeonPortal", new Vector3(0, 1.5f, 0), new Vector3(1, 3, 3));
            portal.transform.position = new Vector3(5, 0, 0);
            portal.AddComponent<DungeonTeleport>().Set("_dungeonGenName", "DungeonGenV2").Set("_overworldName", "Overworld")
                .Set("_outlineData", _outline);
        }

        void Dungeon()
        {
            RenderSettings.fog = true;
            RenderSettings.fogEndDistance = 8f;

            var generator = new GameObject("MazeGenerator") { tag = "MazeGenerator" };
            generator.AddComponent<MazeGenerator>()
                .Set("_mazeCellPrefabs", new[] { _cell.GetComponent<MazeCell>() }).Set("_mazeFloorPrefabs", new[] { _floor })
                .Set("_mazeWidth", 10).Set("_mazeDepth", 10).Set("_cellSize", CellSize)
                .Set("_maxRoomWidth", 4).Set("_maxRoomDepth", 4).Set("_minRoomWidth", 3).Set("_minRoomDepth", 3)
                .Set("_roomSizeFactor", 25).Set("_collectionThemes", _themes)
                .Set("_doorChance", 3).Set("_doorCountMax", 2).Set("_dungeonDoorPrefabs", new[] { _door })
                .Set("_objectSpawnChancePercent", 50).Set("_monsterSpawnChancePercent", 10)
                .Set("_dungeonMobCollectionsPrefabs", _mobCollections).Set("_navMeshLayers", (LayerMask)1);

            var exit = Solid("DungeonExit", new Vector3(0, 1.5f, 0), new Vector3(1, 3, 1));
            exit.transform.position = new Vector3(-1.2f, 0, -1.2f);
            exit.AddComponent<DungeonExitInteraction>().Set("_outlineData", _outline);
        }

        // ---- prefabs and assets ----
        GameObject Item(int id, string itemName, int value)
        {
            var item = Solid(itemName, Vector3.zero, new Vector3(1, 1.2f, 1));
            item.AddComponent<Outline>();
            item.AddComponent<ItemClass>().Set("_itemID", id).Set("_itemName", itemName).Set("_itemValue", value)
                .Set("_itemTextures", new[] { Texture(itemName) }).Set("_isInteractableItem", true).Set("_outlineData", _outline);
            return item;
        }

        static GameObject MazeCellPrefab()
        {
            var cell = new GameObject("MazeCell");
            GameObject Wall(string name, float x, float z, float sizeX, float sizeZ)
            {
                var wall = Child(name, cell.transform, new Vector3(x, 0, z));
                var box = wall.AddComponent<BoxCollider>();
                box.center = new Vector3(0, 1.5f, 0);
                box.size = new Vector3(sizeX, 3, sizeZ);
                return wall;
            }
            float h = CellSize / 2f;
            var block = Child("UnvisitedBlock", cell.transform, Vector3.zero).AddComponent<BoxCollider>();
            block.center = new Vector3(0, 1.5f, 0);
            block.size = new Vector3(CellSize - 0.4f, 3, CellSize - 0.4f);
            var banners = new List<GameObject>();
            foreach (var x in new[] { -h + 0.15f, h - 0.15f })
            {
                var banner = Child("Banner", cell.transform, new Vector3(x, 2, 0));
                banner.AddComponent<ItemClass>().Set("_itemID", 0).Set("_itemName", "Banner").Set("_itemValue", 0)
                    .Set("_itemTextures", new[] { Texture("PrisonBanner"), Texture("StudyBanner"), Texture("StorageBanner") });
                banners.Add(banner);
            }
            cell.AddComponent<MazeCell>()
                .Set("_leftWall", Wall("LeftWall", -h, 0, 0.2f, CellSize)).Set("_rightWall", Wall("RightWall", h, 0, 0.2f, CellSize))
                .Set("_frontWall", Wall("FrontWall", 0, h, CellSize, 0.2f)).Set("_backWall", Wall("BackWall", 0, -h, CellSize, 0.2f))
                .Set("_unvisitedBlock", block.gameObject).Set("_lightSconce", Child("LightSconce", cell.transform, new Vector3(0, 2.5f, 0)))
                .Set("_cellBanners", banners);
            return cell;
        }

        /// <summary>The frame takes the cell's rotation; the hinged panel sits in the cell's left wall.</summary>
        GameObject DoorPrefab()
        {
            var frame = new GameObject("DoorFrame");
            var door = Child("Door", frame.transform, new Vector3(-CellSize / 2f, 0, -CellSize / 2f));
            var panel = door.AddComponent<BoxCollider>();
            panel.center = new Vector3(0, 1.5f, CellSize / 2f);
            panel.size = new Vector3(0.2f, 3, CellSize);
            var trigger = door.AddComponent<BoxCollider>();
            trigger.center = panel.center;
            trigger.size = new Vector3(2.5f, 3, CellSize);
            trigger.isTrigger = true;
            door.AddComponent<DungeonDoor_Open>().Set("_isInteractableItem", true).Set("_outlineData", _outline);
            return frame;
        }

        /// <summary>A chest whose lid, where the loot appears, is at eye height.</summary>
        GameObject Chest(Transform parent, int itemId, bool random)
        {
            var chest = Child("Chest", parent, new Vector3(0, 1.2f, 0));
            var box = chest.AddComponent<BoxCollider>();
            box.center = new Vector3(0, -0.2f, 0);
            box.size = new Vector3(1.2f, 2, 1.2f);
            chest.AddComponent<CanLoot>().Set("_outlineData", _outline).Set("_lootItemID", itemId).Set("_isRandomItem", random);
            return chest;
        }

        static void Prop(Transform parent, bool x, bool y, bool z, bool quarterTurns, bool additive) =>
            Child("Prop", parent, new Vector3(1.2f, 0, -1.2f)).AddComponent<RandomRotation_OnStart>()
                .Set("_randomize_X_Rotation", x).Set("_randomize_Y_Rotation", y).Set("_randomize_Z_Rotation", z)
                .Set("_lockTo90DegreeTurns", quarterTurns).Set("_isAdditive", additive);

        static Generic_ItemSpawn_OnStart Spawner(Transform parent, Vector3 at) =>
            Child("ItemSpawner", parent, at).AddComponent<Generic_ItemSpawn_OnStart>();

        static void SetSpawn(Generic_ItemSpawn_OnStart spawner, int type) =>
            spawner.Set("_thisSpawnType", System.Enum.ToObject(spawner.Get("_thisSpawnType").GetType(), type));

        CollectionThemesData[] Themes()
        {
            GameObject Collection(string name) => new GameObject(name);

            var prisonChest = Collection("PrisonChest");
            Chest(prisonChest.transform, 2, false).GetComponent<CanLoot>().Set("_randomSpawnRotation", false);
            Prop(prisonChest.transform, false, true, false, true, false);
            var prisonSpawns = Collection("PrisonSpawns");
            var single = Spawner(prisonSpawns.transform, new Vector3(0, 1.2f, 0)).Set("_itemID", 0);
            SetSpawn(single, 0);
            var byChance = Spawner(prisonSpawns.transform, new Vector3(1.2f, 1.2f, 1.2f)).Set("_itemID_Array", new[] { 1, 3, 5 })
                .Set("_isSpawnBasedOnChance", true).Set("_spawnChance", 75);
            SetSpawn(byChance, 1);

            var storageChest = Collection("StorageChest");
            Chest(storageChest.transform, 6, true);
            Prop(storageChest.transform, true, false, true, false, true);
            var storageSpawns = Collection("StorageSpawns");
            var prefab = Spawner(storageSpawns.transform, new Vector3(0, 1.2f, 0)).Set("_itemPrefab", _items[4])
                .Set("_isSpawnDelayed", true).Set("_delayDuration_Seconds", 0.5f);
            SetSpawn(prefab, 2);

            var studyChest = Collection("StudyChest");
            Chest(studyChest.transform, 3, false);
            var studySpawns = Collection("StudySpawns");
            var delayedChance = Spawner(studySpawns.transform, new Vector3(0, 1.2f, 0)).Set("_itemID_Array", new[] { 0, 4 })
                .Set("_isSpawnDelayed", true).Set("_isSpawnBasedOnChance", true).Set("_spawnChance", 50);
            SetSpawn(delayedChance, 1);
            Prop(studySpawns.transform, false, true, false, false, false);

            CollectionThemesData Theme(RoomThemeName theme, params GameObject[] collections) =>
                ScriptableObject.CreateInstance<CollectionThemesData>().Set("ThemeName", theme).Set("_collections", collections);
            return new[]
            {
                Theme(RoomThemeName.PRISON, prisonChest, prisonSpawns),
                Theme(RoomThemeName.STORAGE_ROOM, storageChest, storageSpawns),
                Theme(RoomThemeName.SORCERERS_STUDY, studyChest, studySpawns),
            };
        }

        /// <summary>The collection root carries the mob's nav mesh agent; the mob's own script adds the live one.</summary>
        GameObject MobCollection(MobData data, bool ownMovement)
        {
            var root = new GameObject(ownMovement ? "SkeletonPack" : "GoblinPack");
            var inert = root.AddComponent<NavMeshAgent>();
            inert.enabled = false;
            var mob = Child(ownMovement ? "Skeleton" : "Goblin", root.transform, Vector3.zero);
            mob.layer = EnemyLayer;
            var box = mob.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 1, 0);
            box.size = new Vector3(1, 2, 1);
            var animator = mob.AddComponent<Animator>();
            animator.AddState("AttackAnimation", "Attacked", 1f);
            animator.AddEvent("AttackAnimation", 0.4f, "CastDamageSphere");
            animator.AddEvent("AttackAnimation", 0.7f, "StopDamageSphere");
            animator.AddState("TakeDamage", "TakenDamage", 0.6f);
            var entity = mob.AddComponent<Mob_EntityClass>().Set("_thisMobsData", data).Set("_playerLayer", (LayerMask)(1 << PlayerLayer))
                .Set("_thisMobsAnimator", animator).Set("_navMeshHolder", root).Set("_mobNavAgent", inert).Set("_damageOutlineData", _outline);
            if (ownMovement)
            {
                mob.AddComponent<NavMeshAgent>().speed = 2.5f;
                mob.AddComponent<Mob_MovementClass>().Set("_entityClass", entity);
            }
            return root;
        }
    }
}
