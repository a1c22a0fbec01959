// The scene's prefabs, built in code: objects the host keeps out of the scene for the game's scripts
// to Instantiate. Art is a blank placeholder (named sprites, clips and materials).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    static partial class Scene
    {
        static GameObject dragnorbPrefab, boostRingPrefab, spawnWarningPrefab, hoopWarningPrefab, attackNodePrefab,
            attackExplosionPrefab, attackColliderPrefab, addTimePrefab, timePointerPrefab, tilePrefab, clusterA, clusterB,
            forwardDragon, followerDragon, bossDragon, bombos, tracker, flower, dragonfly,
            mountainSide, mountainSideBoss, mountainTop, burstPrefab;

        // ---- helpers ----
        static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0, string tag = null, bool active = true, int layer = 0)
        {
            // Parenting keeps local values, then the local position is set from x and y with z at
            // 0. The active flag is applied last, after tag and layer.
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            if (tag != null) go.tag = tag;
            go.layer = layer;
            go.SetActive(active);
            return go;
        }
        static GameObject Ui(string name, GameObject parent = null, bool active = true)
        {
            // Created with a RectTransform from the start, so callers can cast its transform; no
            // position is set.
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }
        static T Add<T>(GameObject go, Action<T> set = null) where T : Component
        {
            // The setter runs right after AddComponent and before the caller adds anything else,
            // so it can create children and read components already on the object.
            var c = go.AddComponent<T>();
            set?.Invoke(c);
            return c;
        }
        static Text Label(string name, GameObject parent, string text = "", bool active = true) => Add<Text>(Ui(name, parent, active), t => t.text = text);
        static Image Img(string name, GameObject parent, bool active = true) => Add<Image>(Ui(name, parent, active));
        static GameObject Btn(string name, GameObject parent, params UnityAction[] onClick)
        {
            var go = Ui(name, parent);
            var b = Add<Button>(go);
            // Listeners are added in argument order and run in that order on each click; with none
            // given, the button does nothing until one is added.
            foreach (var a in onClick) b.onClick.AddListener(a);
            return go;
        }
        static Animator Anim(GameObject go, string defaultState, params (string state, float length)[] states)
        {
            // A null default state is passed through as is.
            var a = Add<Animator>(go, x => x.defaultState = defaultState);
            foreach (var s in states) a.AddState(s.state, s.length);
            return a;
        }
        /// <summary>
        /// The sprite and the material are both made from the one name.
        /// </summary>
        static SpriteRenderer Sprite(GameObject go, string sprite) => Add<SpriteRenderer>(go, r => { r.sprite = new Sprite(sprite); r.sharedMaterial = new Material(sprite); });
        static CircleCollider2D Circle(GameObject go, float r, bool trigger = true) => Add<CircleCollider2D>(go, c => { c.radius = r; c.isTrigger = trigger; });
        static PolygonCollider2D Box(GameObject go, float hw, float hh, bool trigger = true) => Add<PolygonCollider2D>(go, c =>
        {
            // Corners run counterclockwise from the bottom left, with hw and hh as half extents:
            // Box(go, 0.8f, 0.8f) spans -0.8..0.8 on each axis.
            c.points = new[] { new Vector2(-hw, -hh), new Vector2(hw, -hh), new Vector2(hw, hh), new Vector2(-hw, hh) };
            c.isTrigger = trigger;
        });
        /// <summary>
        /// Kinematic, with zero gravity, by default.
        /// </summary>
        static Rigidbody2D Body(GameObject go, bool kinematic = true) => Add<Rigidbody2D>(go, b => { b.isKinematic = kinematic; b.gravityScale = 0; });
        static AudioClip Clip(string name) => new AudioClip(name);
        static GameObject Prefab(GameObject go) => EngineHost.MakePrefab(go);
        /// <summary>A curve through (time, value) pairs with straight segments between them.</summary>
        static AnimationCurve Lin(params float[] tv)
        {
            // The input is flat (time, value) pairs; an odd trailing number is dropped by the
            // integer division.
            int n = tv.Length / 2;
            var keys = new Keyframe[n];
            for (int i = 0; i < n; i++)
            {
                // Each key's in-tangent is the slope of the segment before it and its out-tangent
                // the slope of the segment after; the first in-tangent and last out-tangent are 0.
                // Lin(0, 0, 1, 2, 3, 2) gives keys (0, 0, in 0, out 2), (1, 2, in 2, out 0) and
                // (3, 2, in 0, out 0).
                float inT = i > 0 ? (tv[2 * i + 1] - tv[2 * i - 1]) / (tv[2 * i] - tv[2 * i - 2]) : 0;
                float outT = i < n - 1 ? (tv[2 * i + 3] - tv[2 * i + 1]) / (tv[2 * i + 2] - tv[2 * i]) : 0;
                keys[i] = new Keyframe(tv[2 * i], tv[2 * i + 1], inT, outT);
            }
            return new AnimationCurve(keys);
        }
        static DragnorbsUponDestruction Drops(GameObject go, params int[] timeAndCount)
        {
            // Pairs of time and count become drop entries: Drops(go, 0, 3, 60, 5) gives two
            // entries, 3 at time 0 and 5 at time 60.
            var d = Add<DragnorbsUponDestruction>(go, x => x.dragnorb = dragnorbPrefab);
            d.dropRate = new DragnorbsUponDestruction.DragnorbDropTime[timeAndCount.Length / 2];
            for (int i = 0; i < d.dropRate.Length; i++)
                d.dropRate[i] = new DragnorbsUponDestruction.DragnorbDropTime { time = timeAndCount[2 * i], dragnorbsToDrop = timeAndCount[2 * i + 1] };
            return d;
        }
        static GameObject Enemy(string name, float radius = 0.7f)
        {
            // Every enemy made here is tagged EnemyDragon and gets a trigger circle of the given
            // radius, a "sprite" child named after the enemy, and the same two drop entries.
            var go = Go(name, tag: "EnemyDragon");
            Circle(go, radius);
            Sprite(Go("sprite", go), name);
            Drops(go, 0, 3, 60, 5);
            return go;
        }

        static void Prefabs()
        {
            // Built first among the prefabs, since Drops, the pooler and the collectable manager
            // all refer to dragnorbPrefab.
            dragnorbPrefab = Go("dragnorb", tag: "Collectable");
            Circle(dragnorbPrefab, 0.5f);
            Add<CollectableBehavior>(dragnorbPrefab);
            // TimedDeactivate is attached disabled, with 3 seconds already set.
            Add<TimedDeactivate>(dragnorbPrefab, t => { t.timeUntilDeactivation = 3f; t.enabled = false; });
            var mesh = Go("mesh", dragnorbPrefab);
            Add<MeshRenderer>(mesh, r => r.sharedMaterial = new Material("dragnorb"));
            // The only rotation state loops and is also the default.
            Anim(mesh, "dragnorbRotate").AddState("dragnorbRotate", 1f, true);
            Add<RandomAnimationAtPoint>(mesh);
            Prefab(dragnorbPrefab);

            boostRingPrefab = Go("boostRing", tag: "BoostRing");
            Circle(boostRingPrefab, 0.6f);
            Add<BoostRingBehavior>(boostRingPrefab);
            // The boostRingGet state lasts 0.5 seconds and fires DisableAnimator at its end.
            Anim(boostRingPrefab, "idle", ("idle", 1f), ("hueShift", 1f))
                .AddState("boostRingGet", 0.5f, false, (0.5f, "DisableAnimator"));
            // DirectFollow starts disabled, with "DragonHead" as the name it is given to find.
            Add<DirectFollow>(boostRingPrefab, d => { d.objectToFind = "DragonHead"; d.enabled = false; });
            var ring = Go("ring", boostRingPrefab);
            Sprite(ring, "boostRing");
            // Rotation speed is set on z only.
            Add<Spin>(ring, s => s.rotationSpeed = new Vector3(0, 0, 90));
            Add<ParticleSystem>(Go("sparkles", boostRingPrefab));
            Prefab(boostRingPrefab);

            spawnWarningPrefab = Go("spawnWarning");
            Sprite(spawnWarningPrefab, "warning");
            Add<SpriteRendererBlink>(spawnWarningPrefab);
            // The warning destroys itself after 1 second.
            Add<TimedDestroy>(spawnWarningPrefab, t => t.destroyTime = 1f);
            Prefab(spawnWarningPrefab);
            hoopWarningPrefab = Prefab(Go("hoopSpawnWarning"));

            attackNodePrefab = Go("attackNode", tag: "AttackNode");
            Circle(attackNodePrefab, 0.3f);
            Prefab(attackNodePrefab);
            attackExplosionPrefab = Go("attackExplosion");
            Sprite(attackExplosionPrefab, "explosion");
            Prefab(attackExplosionPrefab);
            // Layer 16 is the number Build registers as "Attack" before Prefabs runs.
            attackColliderPrefab = Go("attackCollider", tag: "AttackRadius", layer: 16);
            Add<PolygonCollider2D>(attackColliderPrefab, p => p.isTrigger = true);
            Body(attackColliderPrefab);
            Add<DragonAttack>(attackColliderPrefab);
            // The attack collider is destroyed 0.15 seconds after it is made.
            Add<TimedDestroy>(attackColliderPrefab, t => t.destroyTime = 0.15f);
            Prefab(attackColliderPrefab);

            // The time pointer is built before addTime, whose behaviour refers to it.
            timePointerPrefab = Go("timePointer");
            Add<ExtraTimePointer>(timePointerPrefab);
            Sprite(Go("arrow", timePointerPrefab), "timeArrow");
            Prefab(timePointerPrefab);
            addTimePrefab = Go("addTime", tag: "AddTime");
            Circle(addTimePrefab, 0.6f);
            Add<AddTimeBehavior>(addTimePrefab, a => a.addTimePointer = timePointerPrefab);
            Sprite(Go("clock", addTimePrefab), "clock");
            Prefab(addTimePrefab);

            clusterA = Go("clusterA");
            Add<DragnorbClusterFiller>(clusterA);
            // Three DragnorbSpawn points along x at 0, 1.5 and 3.
            for (int i = 0; i < 3; i++) Go("spawn" + i, clusterA, i * 1.5f, 0, "DragnorbSpawn");
            Prefab(clusterA);
            clusterB = Go("clusterB");
            Add<DragnorbClusterFiller>(clusterB);
            Go("spawn0", clusterB, 0, 1.5f, "DragnorbSpawn");
            Go("spawn1", clusterB, 0, -1.5f, "DragnorbSpawn");
            // Besides two spawn points above and below, clusterB has one HoopSpawn point at (2,
            // 0).
            Go("hoop", clusterB, 2, 0, "HoopSpawn");
            Prefab(clusterB);
            tilePrefab = Go("tile");
            Add<TextMesh>(Go("label", tilePrefab));
            Prefab(tilePrefab);

            forwardDragon = Enemy("enemyDragon");
            Add<EnemyDragonBehavior>(forwardDragon, e => { e.movementType = EnemyDragonMovementType.Forward; e.moveSpeed = 3f; e.turnSpeed = 60f; e.newGamePlusMovementSpeedMultiplier = 1.5f; });
            // Three patterns of 2 seconds each, facing left, then up while turning clockwise, then
            // right while turning counterclockwise.
            Add<EnemyDragonFlightPattern>(forwardDragon, f => f.patterns = new[]
            {
                new Pattern { directionToFaceAtStart = Direction.Left, turningAtStart = Turning.None, time = 2f },
                new Pattern { directionToFaceAtStart = Direction.Up, turningAtStart = Turning.Clockwise, time = 2f },
                new Pattern { directionToFaceAtStart = Direction.Right, turningAtStart = Turning.CounterClockwise, time = 2f },
            });
            Prefab(forwardDragon);
            followerDragon = Enemy("followerDragon");
            Add<EnemyDragonBehavior>(followerDragon, e => { e.movementType = EnemyDragonMovementType.FollowPlayer; e.moveSpeed = 2.5f; e.newGamePlusMovementSpeedMultiplier = 1.5f; });
            Prefab(followerDragon);
            // The boss uses a larger radius of 1.2 and sets only its movement type.
            bossDragon = Enemy("bossDragon", 1.2f);
            Add<EnemyDragonBehavior>(bossDragon, e => e.movementType = EnemyDragonMovementType.Boss);
            Prefab(bossDragon);

            bombos = Enemy("bombos");
            Add<BombosBehavior>(bombos, b =>
            {
                // The setter runs after Enemy() has added the "sprite" child, so the
                // GetComponentsInChildren call below, which includes inactive children, finds it;
                // the animator is added here inside the setter.
                b.anim = Anim(bombos, "float", ("float", 1f));
                b.spriteRenderers = bombos.GetComponentsInChildren<SpriteRenderer>(true);
                b.getAngryDistance = 5f;
            });
            Prefab(bombos);
            tracker = Enemy("tracker");
            Add<TrackerBehavior>(tracker, t => t.newGamePlusChargeSpeedMultiplier = 1.5f);
            Prefab(tracker);

            // The flower: the main body homes in; its petal flies at the dragon once the body is gone.
            flower = Go("flower", tag: "EnemyDragon");
            Circle(flower, 0.8f);
            Drops(flower, 0, 4);
            var stem = Go("stem", flower);
            // The petal sits under the stem with its own tag, collider, sprite and a single drop.
            var petal = Go("flowerPetal", stem, tag: "EnemyDragon");
            Sprite(petal, "petal");
            Circle(petal, 0.4f);
            Drops(petal, 0, 1);
            Add<FlowerEnemyBehavior>(petal, f => { f.mainBody = false; f.moveSpeed = 2f; f.rotationOffset = new Vector3(0, 0, -90); });
            // The petal's animator is added disabled.
            Anim(petal, "sway", ("sway", 1f)).enabled = false;
            // The main body lists the petal in pedals and moves at half the petal's speed.
            Add<FlowerEnemyBehavior>(flower, f => { f.mainBody = true; f.moveSpeed = 1f; f.newGamePlusSpeedMultiplier = 1.5f; f.pedals = new[] { petal }; });
            Prefab(flower);

            dragonfly = Go("dragonfly", tag: "EnemyDragon");
            Circle(dragonfly, 0.5f);
            Drops(dragonfly, 0, 2);
            Add<DragonflyBehavior>(dragonfly, d => { d.xLimits = new Vector2(-8, 8); d.newGamePlusMovementMultiplier = 1.5f; });
            var body = Go("body", dragonfly);
            Sprite(body, "dragonfly");
            Add<DragonflyBody>(body);
            Prefab(dragonfly);

            burstPrefab = Go("burst");
            // The burst carries only its drop of 6 at time 0, with no collider or sprite.
            Drops(burstPrefab, 0, 6);
            Prefab(burstPrefab);
        }
    }
}
