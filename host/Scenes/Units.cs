// The unit, skill and effect prefabs (Elena, her sword, the skills, the enemies and their bullets,
// the shared bars, shadow and effects) and the sounds, built with blank art. Prefabs are assets:
// made once, kept across scenes.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using static Belviria.Host.Build;

namespace Belviria.Host {
	public static class Units {
		// Elena's and her sword's clips: the attack steps 5-7 play as special1-3; every frame the
		// code tests exists (attack3 hits on 5, special3 on 15, run steps on 5, cast_finish casts on 2).
		static readonly string[] ElenaClips = { "idle:8:loop", "run:8:loop", "attack1:6", "attack2:6", "attack3:8", "attack4:6",
			"special1:8", "special2:8", "special3:16", "flinch:4", "dead:6", "skill:4", "cast:4:loop", "cast_finish:4" };
		// What every enemy plays; a class's own clips are added or replace these.
		static readonly string[] EnemyClips = { "idle:8:loop", "run:8:loop", "attack1:8", "flinch:4", "dead:6", "skill:8" };

		public static void Fill(BelviriaResource res) {
			Sounds(res);
			res.E_Freeze = Effect("E_Freeze", "freeze:4", "break:4");
			res.E_Stun = Effect("E_Stun", "anim:6:loop");
			foreach(FieldInfo f in typeof(BelviriaResource).GetFields())
				if(f.FieldType == typeof(BelviriaEffect) && f.GetValue(res) == null) f.SetValue(res, Effect(f.Name));
			res.E_WorldMapParticle = Prefab("E_WorldMapParticle", go => go.AddComponent<ParticleSystem>());
			res.unitShadow = Prefab("shadow", go => go.AddComponent<tk2dSprite>());
			res.castBar = Prefab("castBar", go => go.AddComponent<BelviriaCastManager>().bar = Go("bar", go).transform);
			res.hpBar = Prefab("hpBar", go => {
				BelviriaHPBar bar = go.AddComponent<BelviriaHPBar>();
				bar.bg = SpriteR("bg", go);
				bar.hpBar = SpriteR("hp", go);
			});
			res.sword = Prefab("sword", go => SwordNames(Animator(go, 3, 3, ElenaClips).Library));
			res.elenaPrefab = Prefab<BelviriaElena>("elena", e => {
				Animator(e.gameObject, 3, 6, ElenaClips);
				Audio(e.gameObject);
				Go("target", e.gameObject, 0, 3);
				e.castImg = SpriteR("castImg", e.gameObject);
				e.castBG = SpriteR("castBG", e.gameObject);
				e.swordSlash = Add<BelviriaSwordSlash>("swordSlash", e.gameObject);
				e.swordSlash.slash = Animator(Go("slash", e.swordSlash.gameObject), 4, 4, "slash1:8", "slash2:8", "slash3:8", "slash4:8", "slash5:8", "slash6:8", "slash7:16", "slash8:8");
				e.swordSlash.particles = new[] { Go("particle1", e.swordSlash.gameObject, false), Go("particle2", e.swordSlash.gameObject, false), Go("particle3", e.swordSlash.gameObject, false) };
				Sounds(e);
				for(int i = 1; i <= 8; i++) { e.attackSounds.Add(Clip("swing" + i)); e.voiceSounds.Add(Clip("voice" + i)); }
			});
			res.allSkills = new List<BelviriaSkill> {
				Skill<BelviriaFireBall>("fireBall"), Skill<BelviriaFrostVortex>("frostVortex"), Skill<BelviriaHurricane>("hurricane"),
				Skill<BelviriaSeismicStrain>("seismicStrain"), Skill<BelviriaWindCutter>("windCutter"), Skill<BelviriaPowerThrust>("powerThrust"),
				Skill<BelviriaIronBody>("ironBody"), SevenSword(), Skill<BelviriaBowlingBash>("bowlingBash"), Skill<BelviriaCleavySlash>("cleavySlash"),
				Skill<BelviriaTripleStrike>("tripleStrike"), Skill<BelviriaSwordMastery>("swordMastery"), Skill<BelviriaForceMastery>("forceMastery") };
			foreach(BelviriaSkill s in res.allSkills) Resources.Register("Skill/" + s.name, s.gameObject);
		}

		/// <summary>Every AudioClip field left empty gets a blank clip named after it.</summary>
		public static void Sounds(object o) {
			foreach(FieldInfo f in o.GetType().GetFields())
				if(f.FieldType == typeof(AudioClip) && f.GetValue(o) == null) f.SetValue(o, Clip(f.Name));
		}

		/// <summary>A tk2d sprite with a renderer, as tk2d sprites always have.</summary>
		public static tk2dSprite SpriteR(string name, GameObject parent, float w = 1, float h = 1) {
			tk2dSprite s = Add<tk2dSprite>(name, parent);
			s.gameObject.AddComponent<Renderer>().size = new Vector3(w, h, 1);
			return s;
		}

		/// <summary>A pooled effect: one clip, played once (the freeze and stun effects have their own).</summary>
		public static BelviriaEffect Effect(string name, params string[] clips) {
			return Prefab<BelviriaEffect>(name, e => e.animator = Animator(e.gameObject, 2, 2, clips.Length > 0 ? clips : new[] { "anim:6" }));
		}

		// The sword's frames show sprites named "a_<clip>_<nn>", which Elena renames to her weapon's id.
		static void SwordNames(tk2dSpriteAnimation library) {
			List<tk2dSpriteDefinition> defs = new List<tk2dSpriteDefinition>();
			foreach(tk2dSpriteAnimationClip clip in library.clips)
				for(int i = 0; i < clip.frames.Length; i++) {
					clip.frames[i].spriteId = defs.Count;
					defs.Add(new tk2dSpriteDefinition { name = "a_" + clip.name + "_" + i.ToString("00") });
				}
			library.clips[0].frames[0].spriteCollection.spriteDefinitions = defs.ToArray();
		}

		// A skill prefab (Resources "Skill/<id>"): icon and cover for the wheel, an effect (the
		// seismic strain plays its "anim1"), particles where the class has them.
		static T Skill<T>(string id, System.Action<T> more = null) where T : BelviriaSkill {
			return Prefab<T>(id, s => {
				s.icon = Sprite("icon", s.gameObject);
				s.cover = Sprite("cover", s.gameObject);
				s.effect = Effect(id + "Effect", "anim1:6").gameObject;
				s.effect.transform.SetParent(s.transform, false);
				s.effect.SetActive(false);
				FieldInfo particles = typeof(T).GetField("particlesEdit");
				if(particles != null) {
					ParticleSystem p = Add<ParticleSystem>("particle", s.gameObject);
					p.gameObject.AddComponent<Renderer>();
					particles.SetValue(s, new[] { p });
				}
				Sounds(s);
				if(more != null) more(s);
			});
		}

		static BelviriaSevenSword SevenSword() {
			return Skill<BelviriaSevenSword>("sevenSword", s => {
				s.elenaCG = SpriteR("elenaCG", s.gameObject).gameObject;
				s.appearSword = new tk2dSpriteAnimator[3];
				for(int i = 0; i < 3; i++) s.appearSword[i] = Animator(Go("appearSword" + (i + 1), s.gameObject, false), 1, 4, "show:6", "hide:6");
				s.swordBullet = Prefab<BelviriaSevenSwordBullet>("sevenSwordBullet", b => {
					b.gameObject.AddComponent<tk2dSprite>();
					b.gameObject.AddComponent<Renderer>();
					b.explosion = Effect("sevenSwordExplosion").animator;
				});
			});
		}

		static List<BelviriaEnemy> enemies;

		/// <summary>One prefab per enemy class, named as the map data names it.</summary>
		public static List<BelviriaEnemy> Enemies() {
			if(enemies != null) return enemies;
			BelviriaBullet arrow = Bullet<BelviriaBullet>("arrow"), needle = Bullet<BelviriaBullet>("needle"), bomb = Bullet<BelviriaBullet>("bomb");
			BelviriaBullet sting = Bullet<BelviriaBullet>("sting"), poison = Bullet<BelviriaPoisonBullet>("poisonBullet"), blind = Bullet<BelviriaBlindBullet>("blindBullet");
			BelviriaBullet freeze = Bullet<BelviriaFreezeBullet>("freezeBullet"), wave = Bullet<BelviriaSinWaveBullet>("waveBullet"), sand = Bullet<BelviriaBullet>("sandBall");
			BelviriaSoulAbsorb soul = Bullet<BelviriaSoulAbsorb>("soul");
			enemies = new List<BelviriaEnemy> {
				Enemy<BelviriaKelinci>("kelinci"), Enemy<BelviriaKelinci2>("kelinci2"), Enemy<BelviriaKelinci3>("kelinci3"),
				Enemy<BelviriaKelinciBoss>("kelinciBoss", 5), Enemy<BelviriaKelinciBoss2>("kelinciBoss2", 5),
				Enemy<BelviriaAyam>("ayam"), Enemy<BelviriaAyamBoss>("ayamBoss", 5),
				Enemy<BelviriaBat>("bat", 3, e => e.soul = soul), Enemy<BelviriaBatBoss>("batBoss", 5, e => e.soul = soul),
				Enemy<BelviriaBombMan>("bombMan", 5, e => e.bullet = bomb), Enemy<BelviriaBowGoblin>("bowGoblin", 3, e => e.arrow = arrow),
				Enemy<BelviriaCactus>("cactus"), Enemy<BelviriaCactusBoss>("cactusBoss", 5, e => e.bullet = needle),
				Enemy<BelviriaClubGoblin>("clubGoblin"), Enemy<BelviriaDesertGolem>("desertGolem", 6, null, "attack1:12", "skill:14", "skill2:10"),
				Enemy<BelviriaHantu>("hantu", 3, e => e.bullet = blind), Enemy<BelviriaKadal>("kadal"),
				Enemy<BelviriaKalajengkingBoss>("kalajengkingBoss", 5, e => e.bullet = poison, "hide:6", "show:6"),
				Enemy<BelviriaKingGoblin>("kingGoblin", 5, e => { e.bullet = freeze; e.arrow = arrow; }),
				Enemy<BelviriaLebah>("lebah", 3, e => { e.normalBullet = sting; e.poisonBullet = poison; }),
				Enemy<BelviriaLebahBoss>("lebahBoss", 5, e => { e.normalBullet = sting; e.poisonBullet = poison; }),
				Enemy<BelviriaLebahBoss2>("lebahBoss2", 5, e => { e.normalBullet = sting; e.poisonBullet = poison; }),
				Enemy<BelviriaMadGoblin>("madGoblin", 5), Enemy<BelviriaMossGolem>("mossGolem", 6, null, "attack1:12", "skill:14", "skill2:10"),
				Enemy<BelviriaPumpkin>("pumpkin", 6, e => {
					e.bullet = e.normalBullet = wave;
					e.missile = Bullet<BelviriaPumpkinBullet>("pumpkinHand", b => {
						b.animator = b.gameObject.AddComponent<tk2dSpriteAnimator>();
						b.animator.Library = Library("pumpkinHand", "handMissile:4:loop", "handGrab:4", "handLaunch:4");
					});
				}, "cast:4", "castLoop:4:loop"),
				Enemy<BelviriaSandManBoss>("sandManBoss", 5, e => e.bullet = sand, "skill2:14"),
				Enemy<BelviriaSwordGoblin>("swordGoblin"), Enemy<BelviriaWisp>("wisp", 3, e => e.bullet = wave),
				Enemy<BelviriaWispBoss>("wispBoss", 5, e => e.bullet = e.normalBullet = wave),
				Enemy<BelviriaAz>("az", 5, e => { e.bullet = e.normalBullet = wave; e.batEffect = Effect("batEffect"); },
					"idle2:8:loop", "cast:6:loop", "talk:8:loop", "teleport:6", "show:6"),
				Enemy<Hinokalajengking>("hinokalajengking", 3, e => e.bullet = poison) };
			return enemies;
		}

		// An enemy: tag "Enemy", its clips on a sized sprite, a "target" child, an AudioSource and
		// the AI manager whose movement speed the walkers read.
		static BelviriaEnemy Enemy<T>(string id, float size = 3, System.Action<T> more = null, params string[] clips) where T : BelviriaEnemy {
			List<string> all = new List<string>(clips);
			foreach(string c in EnemyClips) if(!all.Exists(x => x.Split(':')[0] == c.Split(':')[0])) all.Add(c);
			return Prefab<T>(id, e => {
				e.tag = "Enemy";
				e.unitID = id == "az" ? "Az" : id;
				Animator(e.gameObject, size, size, all.ToArray());
				Audio(e.gameObject);
				Go("target", e.gameObject, 0, 3);
				e.gameObject.AddComponent<BelviriaAIMgr>().movementSpeed = 4;
				Sounds(e);
				if(more != null) more(e);
			});
		}

		static T Bullet<T>(string name, System.Action<T> more = null) where T : BelviriaBullet {
			return Prefab<T>(name, b => {
				b.gameObject.AddComponent<tk2dSprite>();
				b.gameObject.AddComponent<Renderer>();
				Sounds(b);
				if(more != null) more(b);
			});
		}
	}
}
