// The game's prefabs as blank placeholders (assets made with Engine.CreateAsset): characters from the store
// catalogue, bats, balls, projectiles, effects; and the sound and music clips registered in Resources.
using System.Collections.Generic;
using UnityEngine;
using ElneRex.Store;

namespace Host
{
    static class Prefabs
    {
        // ------------------------------------------------------------ characters

        /// <summary>
        /// The character roster: every good of the store's "Characters" category, in catalogue order (the rookie,
        /// "character_default", first); the set characters get their set's theme.
        /// </summary>
        public static cCharacterManager.cCharacterItem[] Characters(Material lockedMaterial)
        {
            List<cCharacterManager.cCharacterItem> items = new List<cCharacterManager.cCharacterItem>();
            foreach (string id in FatStore.CHARACTERS_CATEGORY.GoodItemIds)
            {
                Material material = Build.Material(id);
                cCharacterManager.cCharacterItem item = new cCharacterManager.cCharacterItem();
                item.m_SoomlaID = id;
                item.m_CharacterPrefab = Character(id, material);
                item.m_Material = material;
                item.m_LockedMaterial = lockedMaterial;
                item.m_Theme = ThemeOf(id);
                items.Add(item);
            }
            return items.ToArray();
        }

        /// <summary>The three characters of each collection set, in left, mid, right order.</summary>
        public static readonly Dictionary<cCollectionSetManager.eCollectionSet, string[]> SetCharacters = new Dictionary<cCollectionSetManager.eCollectionSet, string[]>
        {
            { cCollectionSetManager.eCollectionSet.DEFAULT, new[] { "", FatStore.CHARACTER_ROOKIE_ITEM_ID, "" } },
            { cCollectionSetManager.eCollectionSet.JUNGLE, new[] { FatStore.CHARACTER_DARWIN_ITEM_ID, FatStore.CHARACTER_LOSTBOY_ITEM_ID, FatStore.CHARACTER_PERCY_ITEM_ID } },
            { cCollectionSetManager.eCollectionSet.SNOW, new[] { FatStore.CHARACTER_RAGNAR_ITEM_ID, FatStore.CHARACTER_ABOMINABLE_ITEM_ID, FatStore.CHARACTER_KNUT_ITEM_ID } },
            { cCollectionSetManager.eCollectionSet.CANDY, new[] { FatStore.CHARACTER_GINGER_ITEM_ID, FatStore.CHARACTER_GUMMY_ITEM_ID, FatStore.CHARACTER_VIOLET_ITEM_ID } },
            { cCollectionSetManager.eCollectionSet.SPACE, new[] { FatStore.CHARACTER_NEIL_ITEM_ID, FatStore.CHARACTER_ZEEBO_ITEM_ID, FatStore.CHARACTER_ROBBIE_ITEM_ID } },
            { cCollectionSetManager.eCollectionSet.VOLCANIC, new[] { FatStore.CHARACTER_EMBER_ITEM_ID, FatStore.CHARACTER_DJINN_ITEM_ID, FatStore.CHARACTER_SCORCH_ITEM_ID } },
            { cCollectionSetManager.eCollectionSet.BEACH, new[] { FatStore.CHARACTER_MAKO_ITEM_ID, FatStore.CHARACTER_HARTLEY_ITEM_ID, FatStore.CHARACTER_KAIMANA_ITEM_ID } },
        };

        static cCollectionSetManager.eCollectionSet ThemeOf(string id)
        {
            foreach (KeyValuePair<cCollectionSetManager.eCollectionSet, string[]> set in SetCharacters)
            {
                if (set.Key != cCollectionSetManager.eCollectionSet.DEFAULT && System.Array.IndexOf(set.Value, id) >= 0)
                {
                    return set.Key;
                }
            }
            return cCollectionSetManager.eCollectionSet.DEFAULT;
        }

        /// <summary>The triggers (and states) the code sets on a character's animator.</summary>
        static readonly string[] CharacterTriggers =
        {
            "Intro_Idle", "Batting_Idle", "Hit", "Miss_1",
            "Disappointed_Bat_Whack", "Disappointed_Sit_Down", "Disappointed_fallover",
            "Celebrate_Jump_Airpunch", "Celebrate_Throw_Bat", "Celebrate_Guitar_Dance", "Celebrate_flip", "Celebrate_runaround",
            "Intro_Fidget_Robot", "Intro_Fidget_Pogoing", "Intro_Fidget_Hammer_Time", "Intro_Fidget_Exercise",
            "Character_Select_Idle", "Character_Select_Fidget_1", "Character_Select_Fidget_2", "Character_Select_Fidget_3",
            "Character_Unlock_Regular", "Character_Unlock_Special", "Purchase_Idle",
            "Collection_Screen_Left_Idle", "Collection_Screen_Mid_Idle", "Collection_Screen_Right_Idle",
            "Collection_Screen_Left_Fidget", "Collection_Screen_Mid_Fidget", "Collection_Screen_Right_Fidget",
        };

        static RuntimeAnimatorController s_CharacterController;

        /// <summary>One controller for every character: each trigger plays its one-second state; Miss_1 is the miss clip.</summary>
        public static RuntimeAnimatorController CharacterController
        {
            get
            {
                if (s_CharacterController == null)
                {
                    s_CharacterController = Build.TriggerStates("Intro_Idle", 1f, CharacterTriggers);
                }
                return s_CharacterController;
            }
        }

        /// <summary>A character rig: cCharacterSetup with its animator, skinned renderer and bat holder, and the
        /// fire effect's bone path.</summary>
        static GameObject Character(string id, Material material)
        {
            return Engine.CreateAsset(() =>
            {
                GameObject root = new GameObject(id);
                Animator animator = Build.Animator(root, CharacterController);
                Transform bone = Build.Go("rootbone", root.transform).transform;
                bone = Build.Go("character_dummy", bone).transform;
                bone = Build.Go("body_dummy", bone).transform;
                Build.Go("lower_body_bone", bone);
                SkinnedMeshRenderer body = Build.Go("body", root.transform).AddComponent<SkinnedMeshRenderer>();
                body.sharedMaterial = material;
                cCharacterSetup setup = root.AddComponent<cCharacterSetup>();
                setup.m_Animator = animator;
                setup.m_Renderer = body;
                setup.m_BatHolder = Build.Go("bat_holder", root.transform);
                return root;
            });
        }

        // ------------------------------------------------------------ bats and balls

        /// <summary>
        /// The bats: the default bat, the two doubler bats sold in the store ("#Karat" doubles coins, "#Freedom"
        /// stars; their names are what the results screen offers them by), a coin bat, and one bat per set.
        /// </summary>
        public static cCollectionSetManager.cBatBall[] Bats()
        {
            List<cCollectionSetManager.cBatBall> bats = new List<cCollectionSetManager.cBatBall>();
            bats.Add(BatBall("#Wooden", Bat("#Wooden"), cCollectionSetManager.eCollectionSet.DEFAULT, false, false));
            bats.Add(BatBall("#Karat", Bat("#Karat"), cCollectionSetManager.eCollectionSet.DEFAULT, true, false));
            bats.Add(BatBall("#Freedom", Bat("#Freedom"), cCollectionSetManager.eCollectionSet.DEFAULT, false, true));
            bats.Add(BatBall("#Metal", Bat("#Metal"), cCollectionSetManager.eCollectionSet.DEFAULT, false, false));
            for (cCollectionSetManager.eCollectionSet set = cCollectionSetManager.eCollectionSet.JUNGLE; set < cCollectionSetManager.eCollectionSet.NOT_SET; ++set)
            {
                string name = "#" + set + "Bat";
                bats.Add(BatBall(name, Bat(name), set, false, false));
            }
            return bats.ToArray();
        }

        /// <summary>The set bats follow the first four bats, in set order.</summary>
        public static int SetBat(cCollectionSetManager.eCollectionSet set)
        {
            return set == cCollectionSetManager.eCollectionSet.DEFAULT ? 0 : 3 + (int)set;
        }

        /// <summary>The balls: the default ball, a coin ball, and two balls per set.</summary>
        public static cCollectionSetManager.cBatBall[] Balls()
        {
            List<cCollectionSetManager.cBatBall> balls = new List<cCollectionSetManager.cBatBall>();
            balls.Add(BatBall("#Baseball", Projectile("#Baseball", cPitchManager.eProjectileTypes.BALL), cCollectionSetManager.eCollectionSet.DEFAULT, false, false));
            balls.Add(BatBall("#Softball", Projectile("#Softball", cPitchManager.eProjectileTypes.BALL), cCollectionSetManager.eCollectionSet.DEFAULT, false, false));
            for (cCollectionSetManager.eCollectionSet set = cCollectionSetManager.eCollectionSet.JUNGLE; set < cCollectionSetManager.eCollectionSet.NOT_SET; ++set)
            {
                for (int i = 1; i <= 2; ++i)
                {
                    string name = "#" + set + "Ball" + i;
                    balls.Add(BatBall(name, Projectile(name, cPitchManager.eProjectileTypes.BALL), set, false, false));
                }
            }
            return balls.ToArray();
        }

        /// <summary>The set balls (left, right) follow the first two balls, in set order.</summary>
        public static int SetBall(cCollectionSetManager.eCollectionSet set, int side)
        {
            return set == cCollectionSetManager.eCollectionSet.DEFAULT ? (side == 0 ? 0 : -1) : 2 * (int)set + side;
        }

        static cCollectionSetManager.cBatBall BatBall(string name, GameObject prefab, cCollectionSetManager.eCollectionSet theme, bool coinDoubler, bool starDoubler)
        {
            cCollectionSetManager.cBatBall item = new cCollectionSetManager.cBatBall();
            item.m_Name = name;
            item.m_Prefab = prefab;
            item.m_Theme = theme;
            item.m_nPrice = 100;
            item.m_bCoinDoubler = coinDoubler;
            item.m_bStarDoubler = starDoubler;
            return item;
        }

        /// <summary>A bat: a renderer on its root.</summary>
        static GameObject Bat(string name)
        {
            return Engine.CreateAsset(() =>
            {
                GameObject root = new GameObject(name);
                root.AddComponent<MeshFilter>();
                root.AddComponent<MeshRenderer>().sharedMaterial = Build.Material(name);
                return root;
            });
        }

        /// <summary>
        /// A projectile (a ball, bomb, coin or star): a SphereCollider on the root, a "Ball_Mesh" renderer and a
        /// "Ball_Trail" renderer with its cTrail.
        /// </summary>
        public static GameObject Projectile(string name, cPitchManager.eProjectileTypes type)
        {
            return Engine.CreateAsset(() =>
            {
                GameObject root = new GameObject(name);
                root.AddComponent<SphereCollider>().radius = type == cPitchManager.eProjectileTypes.BALL ? 0.1f : 0.12f;
                GameObject mesh = Build.Go("Ball_Mesh", root.transform);
                mesh.AddComponent<MeshFilter>();
                mesh.AddComponent<MeshRenderer>().sharedMaterial = Build.Material(name);
                GameObject trail = Build.Go("Ball_Trail", root.transform);
                trail.AddComponent<MeshFilter>();
                trail.AddComponent<MeshRenderer>().sharedMaterial = Build.Material("Trail");
                trail.AddComponent<cTrail>();
                return root;
            });
        }

        // ------------------------------------------------------------ effects

        /// <summary>A particle effect: a ParticleSystem on its root.</summary>
        public static GameObject Effect(string name)
        {
            return Engine.CreateAsset(() =>
            {
                GameObject root = new GameObject(name);
                root.AddComponent<ParticleSystem>();
                return root;
            });
        }

        /// <summary>The paint splat a bomb leaves on the ground: a renderer with "_Tint" and its particles.</summary>
        public static cPaintBombSplat PaintSplat()
        {
            GameObject go = Engine.CreateAsset(() =>
            {
                GameObject root = new GameObject("PaintBombSplat");
                GameObject decal = Build.Go("Decal", root.transform);
                decal.AddComponent<MeshFilter>();
                decal.AddComponent<MeshRenderer>().sharedMaterial = Build.Material("PaintSplat");
                cPaintBombSplat splat = root.AddComponent<cPaintBombSplat>();
                splat.m_ParticleSystem = Build.Go("Particles", root.transform).AddComponent<ParticleSystem>();
                return root;
            });
            return go.GetComponent<cPaintBombSplat>();
        }

        // ------------------------------------------------------------ audio

        /// <summary>Where the sound clips are registered in Resources (cAudioManager's list entries name them).</summary>
        public static string SoundPath(cAudioManager.eSound sound)
        {
            return "Audio/Sounds/" + sound;
        }

        public static string MusicPath(cAudioManager.eMusic music)
        {
            return "Audio/Music/" + music;
        }

        /// <summary>Blank clips for every sound (one second, the fire loop three) and the music.</summary>
        public static void RegisterAudio()
        {
            for (cAudioManager.eSound s = cAudioManager.eSound.BUTTON_PRESS; s < cAudioManager.eSound.COUNT; ++s)
            {
                Resources.Register(SoundPath(s), Build.Clip(s.ToString(), s == cAudioManager.eSound.ON_FIRE_LOOP ? 3f : 1f));
            }
            for (cAudioManager.eMusic m = cAudioManager.eMusic.MAIN_MENU; m < cAudioManager.eMusic.COUNT; ++m)
            {
                Resources.Register(MusicPath(m), Build.Clip(m.ToString(), 120f));
            }
        }
    }
}
