/*
 * Trait effects that, once applied, hook game-wide behaviour into the party. Each subclass calls
 * the base ApplyBehaviour, then subscribes to player or manager events, applies status buffs, or
 * starts a repeating coroutine on a host object, and returns itself. RemoveBehaviour calls the
 * base and undoes those steps on the same event sources and hosts, so it expects ApplyBehaviour to
 * have run first against the same player list. Effects fire a SkillStruct through NewAttack or
 * NewAttackCoroutine, or spawn a pooled projectile at a target and initialize it as a single
 * attack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// Has two independent effects. Fire damage may place a clone of the configured marker on the
/// target. Killing an enemy that carries a BurnMarker may spawn the skill's projectile at that
/// enemy.
/// </summary>
[Serializable]
public class FireTraitBehaviour : TraitBehaviour
{
	/// <summary>
	/// Probability passed to Utils.RandomChance once per qualifying kill.
	/// </summary>
	[Range(0f, 1f)]
	public float chance;

	public SkillStruct skill;
	
	/// <summary>
	/// SerializeReference lets a concrete Marker subtype be stored here. It acts only as a template
	/// and is cloned before each application.
	/// </summary>
	[SerializeReference]
	public Marker marker;

	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();
		foreach (var actor in Singleton<PlayersManager>.Instance.playerList)
		{
			// The handler is bound to OnBeforeCauseDamage, so it runs before the hit lands;
			// RemoveBehaviour must detach it from the same event.
			actor.OnBeforeCauseDamage.AddListener(OnBeforeCauseDamage);
		}
		// The kill handler is subscribed once on GameManager rather than per player, so it sees
		// every enemy death, not just kills by one character.
		Singleton<GameManager>.Instance.onBeforeKilledEnemy.AddListener(OnKilledEnemy);
		return this;
	}

	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();
		foreach (var actor in Singleton<PlayersManager>.Instance.playerList)
		{
			actor.OnBeforeCauseDamage.RemoveListener(OnBeforeCauseDamage);
		}
		Singleton<GameManager>.Instance.onBeforeKilledEnemy.RemoveListener(OnKilledEnemy);
	}
	

	/// <summary>
	/// Only enemies with a BurnMarker qualify, and each then gets one roll against chance. For
	/// example, chance 0.25 spawns the projectile on about one in four burning kills. The owner is
	/// a random character, not necessarily the killer.
	/// </summary>
	private void OnKilledEnemy(Actor enemy)
	{
		if (!enemy.HasTypeMarker(typeof(BurnMarker))) return;

		if (Utils.RandomChance(chance))
		{
			var owner = Singleton<PlayersManager>.Instance.GetRandomCharacter();
			// The coroutine is hosted on the chosen owner, so it runs on that character's
			// MonoBehaviour.
			owner.StartCoroutine(SkillCrystal(owner, enemy));
		}
	}

	/// <summary>
	/// Spawns the projectile prefab from the pool at the target's center, using the prefab's own
	/// rotation. It is initialized as one attack at the configured skill level, aimed along the
	/// owner's current aim direction, and the coroutine yields once afterwards.
	/// </summary>
	public IEnumerator SkillCrystal(Actor owner, Actor target)
	{
		var instantiateObj = SimplePool.Spawn(skill.skill.projectilePrefab.gameObject,
			target.center.position,
			skill.skill.projectilePrefab.transform.rotation);

		var projectile = instantiateObj.GetComponent<Projectile>();
		projectile.Initialize(new SkillActivateInfo()
		{
			own = owner,
			dir = owner.aimDir,
			attackIndex = 0,
			skill = skill.skill,
			skillLevel = skill.skillLevel,
			quantity = 1
		});
		yield return null;
	}

	/// <summary>
	/// Acts only on fire hits that have a target. A uniform roll in [0,1) is compared with the
	/// marker's probability at its own level. For Deruto hits that chance is halved: 0.4 becomes
	/// 0.2, so a roll of 0.3 applies the marker for others but not for Deruto.
	/// </summary>
	public void OnBeforeCauseDamage(DamageInfo damageInfo, Projectile projectile)
	{
		if (damageInfo.target == null) return;
		if (damageInfo.element != Element.FIRE) return;

		float probability = UnityEngine.Random.value;
		float markerChance = marker.GetProbability(marker.level);
		if (damageInfo.character == CharacterEnum.Deruto)
		{
			markerChance *= 0.5f;
		}
		if (probability < markerChance)
		{
			// The clone keeps the template field from being attached to any target and gives each
			// target its own marker state.
			Marker marker1 = marker.Clone();
			marker1.ApplyBehaviour(damageInfo.damageOwner, damageInfo.target);
		}
	}
}


/// <summary>
/// Every `time` seconds, each alive player fires the configured skill.
/// </summary>
[Serializable]
public class HunterTraitBehaviour : TraitBehaviour
{
	public float time = 10f;
	public SkillStruct skill;

	private Coroutine corou;

	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();

		// Hosted on PlayersManager rather than on a player, and the handle is kept so
		// RemoveBehaviour can stop this exact loop.
		corou = Singleton<PlayersManager>.Instance.StartCoroutine(Skill());

		return this;
	}

	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();

		if (corou != null)
			Singleton<PlayersManager>.Instance.StopCoroutine(corou);
	}

	public IEnumerator Skill()
	{
		while(true)
		{
			// The first attack comes after a full wait, not at the moment the trait is applied.
			yield return new WaitForSeconds(time);
			// The alive list is queried again on each tick, so players who died since the last
			// tick are skipped.
			var playerList = Singleton<PlayersManager>.Instance.ListAlivePlayers();
			foreach (Player player in playerList)
			{
				player.NewAttack(skill, false);
			}			
		}
	}
}

/// <summary>
/// Applies the same StatusUpgrade to every player on apply and removes it from each player on
/// removal.
/// </summary>
[Serializable]
public class StatusTraitBehaviour : TraitBehaviour
{
	public StatusUpgrade statusUpgrade;

	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();
		
		foreach (Player actor in Singleton<PlayersManager>.Instance.playerList)
		{			
			statusUpgrade.ApplyStatusBuff(actor);
		}

		return this;
	}

	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();
		
		foreach (Player actor in Singleton<PlayersManager>.Instance.playerList)
		{			
			statusUpgrade.Remove(actor);
		}
	}
}

/// <summary>
/// Sets a custom dash height on every player, applies a status buff, and makes each player fire the
/// skill after each of their dashes.
/// </summary>
[Serializable]
public class BouncyTraitBehaviour : TraitBehaviour
{
	public float customDashHeight = 3f;
	[SerializeReference]
	public SkillStruct skill;

	public StatusUpgrade statusUpgrade;

	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();

		foreach (var actor in Singleton<PlayersManager>.Instance.playerList)
		{
			actor.onAfterDash.AddListener(OnAfterDash);
			actor.customDashHeight = customDashHeight;
		}
		foreach (Player actor in Singleton<PlayersManager>.Instance.playerList)
		{
			statusUpgrade.ApplyStatusBuff(actor);
		}

		return this;
	}
	
	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();
		
		foreach (var actor in Singleton<PlayersManager>.Instance.playerList)
		{
			actor.onAfterDash.RemoveListener(OnAfterDash);
			// Removal writes 0 rather than restoring whatever height the player had before.
			actor.customDashHeight = 0f;
		}
		foreach (Player actor in Singleton<PlayersManager>.Instance.playerList)
		{			
			statusUpgrade.Remove(actor);
		}
	}

	/// <summary>
	/// The dash parameters are ignored; the player who dashed fires the skill.
	/// </summary>
	public void OnAfterDash(DashJumpSkillParams dashJumpSkillParams, Player actor)
	{
		actor.NewAttack(skill, false);
	}
}

/// <summary>
/// Spawns a companion prefab at the first player's center and despawns it on removal.
/// </summary>
[Serializable]
public class StyleTraitBehaviour : TraitBehaviour
{
	public string companionName;
	private Companion companion;

	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();
		// companionName is used as a Resources path. playerList must hold at least one player
		// here.
		companion = SimplePool.Spawn(Resources.Load<GameObject>(companionName),
			Singleton<PlayersManager>.Instance.playerList[0].center.position,
			Quaternion.identity).GetComponent<Companion>();

		return this;
	}

	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();
		// Depends on ApplyBehaviour having stored companion.
		SimplePool.Despawn(companion.gameObject);
	}
}

/// <summary>
/// A cooldown gate. Once counter passes cooldown, the next support or main skill used by Sid or
/// Nana spawns hearts and closes the gate again.
/// </summary>
[Serializable]
public class LoversTraitBehaviour : TraitBehaviour
{
	public float cooldown;
	public float counter;
	public bool canUse;
	private Coroutine corou;
	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();
		foreach (Player actor in Singleton<PlayersManager>.Instance.playerList)
		{
			actor.OnStartSupportSkill.AddListener(OnUseSkill);
			actor.OnUseMainSkill.AddListener(OnUseMainSkill);
		}
		corou = Singleton<PlayersManager>.Instance.StartCoroutine(SkillThunder());
		// These resets come after StartCoroutine, which runs the loop's first step at once. Any
		// time added in that step is cleared, so the gate starts closed with a full cooldown
		// ahead.
		canUse = false;
		counter = 0f;

		return this;
	}

	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();
		foreach (Player actor in Singleton<PlayersManager>.Instance.playerList)
		{
			actor.OnStartSupportSkill.RemoveListener(OnUseSkill);
			actor.OnUseMainSkill.RemoveListener(OnUseMainSkill);
		}
		if (corou != null)
		{
			Singleton<PlayersManager>.Instance.StopCoroutine(corou);
			corou = null;
		}
	}
	/// <summary>
	/// Support skills are matched on the support's own character enum.
	/// </summary>
	public void OnUseSkill(Support supp)
	{
		if (!canUse) return;
		List<CharacterEnum> charsList = new List<CharacterEnum>();
		charsList.Add(CharacterEnum.Sid);
		charsList.Add(CharacterEnum.Nana);
		if (charsList.Contains(supp.character.characterEnum))
		{
			supp.StartCoroutine(HeartCorou(supp));
			canUse = false;
			counter = 0f;
		}
	}
	/// <summary>
	/// Main skills are matched on the skill's characterIndex, not on the actor who used it.
	/// </summary>
	public void OnUseMainSkill(SkillStruct skill, Actor act)
	{
		if (!canUse) return;
		List<CharacterEnum> charsList = new List<CharacterEnum>();
		charsList.Add(CharacterEnum.Sid);
		charsList.Add(CharacterEnum.Nana);
		if (charsList.Contains(skill.skill.characterIndex))
		{
			act.StartCoroutine(HeartCorou(act));
			canUse = false;
			counter = 0f;
		}
	}

	/// <summary>
	/// Adds frame time only while the gate is closed, and opens it once counter is strictly above
	/// cooldown. For example, cooldown 5 at 60 fps opens after roughly 300 frames.
	/// </summary>
	public IEnumerator SkillThunder()
	{
		while(true)
		{
			if (!canUse)
			{
				counter += Time.deltaTime;
				if (counter > cooldown)
				{
					canUse = true;
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// The integer Random.Range excludes its upper bound, so this spawns 3 or 4 hearts, 0.1 s
	/// apart. Each heart appears at the actor's center as it is at that moment.
	/// </summary>
	public IEnumerator HeartCorou(Actor actor)
	{
		int quanti = UnityEngine.Random.Range(3, 5);
		
		for (int i = 0; i < quanti; i++)
		{
			yield return new WaitForSeconds(0.1f);
			GameObject instanceObj = SimplePool.Spawn(Resources.Load<GameObject>("Heart"),
				actor.center.position,
				Quaternion.identity);
		}

	}
}

/// <summary>
/// Every `time` seconds, a random character fires the skill, with its level scaled by the current
/// wave.
/// </summary>
[Serializable]
public class SistersTraitBehaviour : TraitBehaviour
{	
	public float time = 10f;
	public int levelByWaves = 3;
	public int currentLevel;
	public SkillStruct skill;

	private Coroutine corou;

	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();

		corou = Singleton<PlayersManager>.Instance.StartCoroutine(Skill());

		return this;
	}

	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();

		if (corou != null)
			Singleton<PlayersManager>.Instance.StopCoroutine(corou);
	}

	public IEnumerator Skill()
	{
		while(true)
		{
			yield return new WaitForSeconds(time);
			var random = Singleton<PlayersManager>.Instance.GetRandomCharacter();
			if (levelByWaves > 0)
			{
				// Integer division: wave 7 with levelByWaves 3 gives level 2, and wave 35 gives
				// 11, which is capped to 10. A levelByWaves of 0 or less skips this block and
				// leaves skillLevel as it is.
				currentLevel = Singleton<GameManager>.Instance.currentWave / levelByWaves;
				if (currentLevel >= 10) currentLevel = 10;
				// The result is written into the shared skill field, so the level persists between
				// ticks.
				skill.skillLevel = currentLevel;
			}
			random.StartCoroutine(random.NewAttackCoroutine(skill, false));			
		}
	}
}


/// <summary>
/// After damage from the listed characters' skills, rolls the marker's chance and applies a clone
/// of it to the target.
/// </summary>
[Serializable]
public class SweetBeakTraitBehaviour : TraitBehaviour
{
	[SerializeReference]
	public Marker marker;

	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();

		foreach (var actor in Singleton<PlayersManager>.Instance.playerList)
		{
			actor.OnAfterCauseDamage.AddListener(OnAfterCauseDamage);
		}

		return this;
	}

	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();

		foreach (var actor in Singleton<PlayersManager>.Instance.playerList)
		{
			actor.OnAfterCauseDamage.RemoveListener(OnAfterCauseDamage);
		}
	}

	public void OnAfterCauseDamage(DamageInfo damageInfo, Projectile projectile)
	{
		if (damageInfo.target == null) return;

		// The match uses the projectile's skill characterIndex, not damageInfo.character.
		if (projectile.skill.characterIndex == CharacterEnum.Deruto || //zeo
				projectile.skill.characterIndex == CharacterEnum.Haus || //zeo
				projectile.skill.characterIndex == CharacterEnum.Slap || //eve
				projectile.skill.characterIndex == CharacterEnum.Edge) //cloud
		{
			Marker marker1 = marker.Clone();
			// The probability is read at level 0, unlike the fire trait, which reads it at the
			// marker's own level.
			if (UnityEngine.Random.value < marker1.GetProbability(0))
			{
				damageInfo.target.HasMarker(marker1);
				marker1.ApplyBehaviour(damageInfo.damageOwner, damageInfo.target);				
			}
		}
	}
}

/// <summary>
/// Every `time` seconds, a random character fires the skill. The loop is hosted on the first
/// player.
/// </summary>
[Serializable]
public class ZenTraitBehaviour : TraitBehaviour
{
	public float time = 10f;

	public SkillStruct skill;

	private Actor actor;

	private Coroutine corou;

	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();

		// The coroutine lives on playerList[0]'s GameObject. The actor is kept so RemoveBehaviour
		// stops it on the same host.
		actor = Singleton<PlayersManager>.Instance.playerList[0];

		corou = actor.StartCoroutine(Skill());
		
		return this;
	}

	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();
		
		if (corou != null)
			actor.StopCoroutine(corou);

		actor = null;
	}

	public IEnumerator Skill()
	{
		while(true)
		{
			yield return new WaitForSeconds(time);
			// The attacker is picked at random on each tick and need not be the host.
			var random = Singleton<PlayersManager>.Instance.GetRandomCharacter();
			random.StartCoroutine(random.NewAttackCoroutine(skill, false));			
		}
	}
}

/// <summary>
/// When Deruto, Slap or Kai uses a main or support skill, the skill timers of the other two of that
/// trio are advanced.
/// </summary>
public class BestFriendsTraitBehaviour : TraitBehaviour
{
	public float cdPercentGain = 0.1f;

	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();
		foreach (Player actor in Singleton<PlayersManager>.Instance.playerList)
		{
			actor.OnUseSupportSkill.AddListener(OnUseSkill);
			actor.OnUseMainSkill.AddListener(OnUseMainSkill);
		}
		return this;
	}

	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();
		foreach (Player actor in Singleton<PlayersManager>.Instance.playerList)
		{
			actor.OnUseSupportSkill.RemoveListener(OnUseSkill);
			actor.OnUseMainSkill.RemoveListener(OnUseMainSkill);
		}
	}
	public void OnUseMainSkill(SkillStruct skill, Actor act) //da x% mais de cdr na supp skill desse cara
	{
		AddCD(skill);
	}
	private void OnUseSkill(SkillStruct skill, Actor actor) //da x% mais de cdr na supp skill desse cara
	{
		AddCD(skill);
	}
	/// <summary>
	/// Adds a share of the used skill's cooldown to timers. For example, cooldown 8 with
	/// cdPercentGain 0.1 adds 0.8 to each matching entry in every player's Skills and
	/// AdquiredSkills. The used character is removed from the list first, so their own skills gain
	/// nothing.
	/// </summary>
	public void AddCD(SkillStruct skill)
	{
		List<CharacterEnum> supps = new List<CharacterEnum>();
		supps.Add(CharacterEnum.Deruto);//zeo
		supps.Add(CharacterEnum.Slap);//eve
		supps.Add(CharacterEnum.Kai);//kai
		// This is computed before the membership check. A skill from any other character leaves
		// all timers untouched.
		float cdGain = skill.Cooldown * cdPercentGain;
		if (supps.Contains(skill.skill.characterIndex))
		{
			supps.Remove(skill.skill.characterIndex);
			foreach (Player actor in Singleton<PlayersManager>.Instance.playerList)
			{
					foreach (SkillStruct stru in actor.Skills)
					{							
						if (supps.Contains(stru.skill.characterIndex))
						{
							stru.timer += cdGain;
						}							
					}
					foreach (SkillStruct stru in actor.AdquiredSkills)
					{							
						if (supps.Contains(stru.skill.characterIndex))
						{
							stru.timer += cdGain;
						}							
					}
			}
		}				
	}
}

/// <summary>
/// Executes a non-boss enemy whose HP alpha is low after a hit, spawning a visual and dealing true
/// damage equal to its remaining HP.
/// </summary>
[Serializable]
public class ColdBloodTraitBehaviour : TraitBehaviour
{
	public GameObject visual;
	/// <summary>
	/// For example, 0.05 executes a target at alpha 0.04 but spares one at 0.06.
	/// </summary>
	public float percentToKill = 0.05f;
	//mata inimigos com x porcentagem de hp

	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();

		foreach (var actor in Singleton<PlayersManager>.Instance.playerList)
		{
			actor.OnAfterCauseDamage.AddListener(OnAfterCauseDamage);
		}

		return this;
	}

	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();

		foreach (var actor in Singleton<PlayersManager>.Instance.playerList)
		{
			actor.OnAfterCauseDamage.RemoveListener(OnAfterCauseDamage);
		}
	}

	public void OnAfterCauseDamage(DamageInfo damageInfo, Projectile projectile)
	{
		if (damageInfo.target == null) return;
		if (damageInfo.target.status.GetHPAlphaValue() <= 0f) return; //se o alpha de hp do inimigo for 0, nao eh preciso kill ele, ele ja vai morrer
		if (damageInfo.target.status.GetHPAlphaValue() > percentToKill) return; //se o alpha de hp do inimigo for maior doq 5%, ele nao mata
		if (damageInfo.target.boss) return; //se o inimigo for boss, nao killa
		SimplePool.Spawn(visual.gameObject, damageInfo.target.center.position, Quaternion.identity);
		// Damage equals currentHp, so the blow removes exactly what is left. It is marked non-crit
		// and attributed to CharacterEnum.Trait.
		var myDamageInfo = new DamageInfo
		{
			damage = damageInfo.target.status.currentHp,
			damageOwner = damageInfo.damageOwner,
			target = damageInfo.target,
			damagePosition = damageInfo.target.center.position,
			crit = false,
			character = CharacterEnum.Trait,
			element = damageInfo.element,
			damageBoolTimerMultiplier = damageInfo.damageBoolTimerMultiplier
		};
		damageInfo.target.GetTrueDamage(myDamageInfo);
		// The statistic is recorded under the damage owner's character, the Trait character and
		// Element.WATER, together with the target's boss flag.
		Singleton<StatisticsManager>.Instance.UpdateStatistic(damageInfo.damageOwner.GetCharacter(), CharacterEnum.Trait, myDamageInfo.damage, Element.WATER, damageInfo.target.boss);
	}
}

/// <summary>
/// Gives each player a base buff while the trait is active, plus a low-HP buff and visual that a
/// 0.1 s polling loop adds or removes as HP crosses healthAlphaToApply.
/// </summary>
[Serializable]
public class ConfidentTraitBehaviour : TraitBehaviour
{
	public float healthAlphaToApply = 0.5f;
	public StatusUpgrade statusUpgrade;
	public StatusUpgrade statusUpgradeLowHp;
	public GameObject visual;
	/// <summary>
	/// Indexed by playerIndex, so the two slots cover player indexes 0 and 1.
	/// </summary>
	public List<GameObject> visuals = new List<GameObject> { null, null };
	/// <summary>
	/// Each actor gets its own cloned buff, so removal undoes exactly the instance applied to that
	/// actor.
	/// </summary>
	public Dictionary<Actor, StatusUpgrade> buffs = new Dictionary<Actor, StatusUpgrade>();
	public Dictionary<Actor, StatusUpgrade> buffsOLowHp = new Dictionary<Actor, StatusUpgrade>();
	private Coroutine corou;

	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();
		// Clearing first keeps Dictionary.Add from throwing on a duplicate key if the trait is
		// applied again.
		buffs.Clear();
		
		foreach (Player actor in Singleton<PlayersManager>.Instance.playerList)
		{
			StatusUpgrade statusNovo = (StatusUpgrade)statusUpgrade.Clone();
			statusNovo.Apply(actor);
			buffs.Add(actor, statusNovo);
		}
		corou = Singleton<PlayersManager>.Instance.StartCoroutine(LowHpCorou());

		return this;
	}
	
	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();
		foreach (var item in buffs)
		{
			item.Value.Remove(item.Key);
		}
		if (corou != null)
		{
			Singleton<PlayersManager>.Instance.StopCoroutine(corou);
			corou = null;
		}
		
		buffs.Clear();
		// Only low-HP buffs still reporting Active are removed.
		foreach (var item in buffsOLowHp)
		{
			if (item.Value.Active())
				item.Value.Remove(item.Key);
		}
		buffsOLowHp.Clear();
		for (int i = 0; i < visuals.Count; i++)
		{
			if (visuals[i] != null)
				UnityEngine.Object.Destroy(visuals[i]);
			visuals[i] = null;
		}
	}

	public IEnumerator LowHpCorou()
	{
		// Resets the tracking state when the loop starts. Below the threshold a buff is added
		// once, since ContainsKey blocks repeats, and at or above it the buff is removed once, so
		// each crossing acts a single time.
		visuals.Clear();
		visuals = new List<GameObject> { null, null };
		buffsOLowHp.Clear();
		while(true)
		{
			foreach (Player actor in Singleton<PlayersManager>.Instance.playerList)
			{				
				float alpha = actor.status.GetHPAlphaValue();
				bool hasLowHpTraitBuff = buffsOLowHp.ContainsKey(actor);
				if (alpha < healthAlphaToApply && !hasLowHpTraitBuff)
				{
					StatusUpgrade statusNovo = (StatusUpgrade)statusUpgradeLowHp.Clone();
					statusNovo.Apply(actor);
					buffsOLowHp.Add(actor, statusNovo);
					if (visual != null)
					{
						// Destroys any visual still in this player's slot before making a new one.
						if (visuals[actor.playerIndex] != null)
							UnityEngine.Object.Destroy(visuals[actor.playerIndex]);
						visuals[actor.playerIndex] = UnityEngine.Object.Instantiate(visual, actor.transform);
						visuals[actor.playerIndex].transform.localPosition = actor.center.localPosition;
						// The visual is also added to the actor's own visuals list.
						actor.visuals.Add(visuals[actor.playerIndex]);
					}
				}
				else if (alpha >= healthAlphaToApply && hasLowHpTraitBuff)
				{
					if (buffsOLowHp[actor].Active())
						buffsOLowHp[actor].Remove(actor);
					buffsOLowHp.Remove(actor);
					if (visuals[actor.playerIndex] != null)
						UnityEngine.Object.Destroy(visuals[actor.playerIndex]);
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
}

/// <summary>
/// Repeats a cycle: thunderCount strikes, each on a random enemy near a random character, then a
/// wait of cooldown seconds.
/// </summary>
[Serializable]
public class EletricTraitBehaviour : TraitBehaviour
{
	public float cooldown;
	public float counter;
	public int thunderCount = 1;
	public SkillStruct skill;
	private Coroutine corou;
	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();
		corou = Singleton<PlayersManager>.Instance.StartCoroutine(SkillThunder());
		return this;
	}

	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();
		if (corou != null)
		{
			Singleton<PlayersManager>.Instance.StopCoroutine(corou);
		}
	}

	public IEnumerator SkillThunder()
	{
		List<Enemy> possibleEnemies = new List<Enemy>();
		while(true)
		{
			for (int i = 0; i < thunderCount; i++)
			{
				Enemy targetE = null;
				var random = Singleton<PlayersManager>.Instance.GetRandomCharacter();
				// Polls every 0.1 s until an enemy lies within 4.5 units. The chosen character
				// stays the same while it waits.
				while (targetE == null)
				{					
					possibleEnemies = Singleton<GameManager>.Instance.GetNearestEnemies(4.5f, random.center.position);
					if (possibleEnemies.Count > 0)
					{
						targetE = possibleEnemies.GetRandomElement();
					}
					yield return new WaitForSeconds(0.1f);
				}

				var instanceObj = SimplePool.Spawn(skill.skill.projectilePrefab.gameObject, targetE.center.position, skill.skill.projectilePrefab.transform.rotation);

				var projectile = instanceObj.GetComponent<Projectile>();
				projectile.Initialize(new SkillActivateInfo()
				{
					own = random,
					dir = random.aimDir,
					attackIndex = 0,
					skill = skill.skill,
					skillLevel = skill.skillLevel,
					quantity = 1
				});
				// Strikes within one cycle are 0.5 s apart.
				yield return new WaitForSeconds(0.5f);
				targetE = null;
			}
				// The cooldown is timed by per-frame deltaTime, and counter is set back to 0
				// afterwards for the next cycle.
				while (counter < cooldown)
				{
					counter += Time.deltaTime;
					yield return new WaitForEndOfFrame();
				}
				counter = 0;
			
		}
	}
}

/// <summary>
/// Every `time` seconds, a random character fires the skill, with the loop hosted on the first
/// player.
/// </summary>
[Serializable]
public class NatureTraitBehaviour : TraitBehaviour
{
	public float time = 10f;

	public SkillStruct skill;

	private Actor actor;

	private Coroutine corou;

	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();

		actor = Singleton<PlayersManager>.Instance.playerList[0];

		corou = actor.StartCoroutine(Skill());
		
		return this;
	}

	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();
		
		if (corou != null)
			actor.StopCoroutine(corou);

		actor = null;
	}

	public IEnumerator Skill()	
	{
		while(true)
		{
			yield return new WaitForSeconds(time);
			var random = Singleton<PlayersManager>.Instance.GetRandomCharacter();
			random.StartCoroutine(random.NewAttackCoroutine(skill, false));			
		}
	}
}

/// <summary>
/// Every minTime seconds, a random character fires the skill. The interval is fixed, and the loop
/// is hosted on the first player.
/// </summary>
[Serializable]
public class WaterTraitBehaviour : TraitBehaviour
{
	public float minTime = 8f;

	public SkillStruct skill;

	private Actor actor;

	private Coroutine corou;

	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();

		actor = Singleton<PlayersManager>.Instance.playerList[0];

		corou = actor.StartCoroutine(Skill());
		
		return this;
	}

	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();
		
		if (corou != null)
			actor.StopCoroutine(corou);

		actor = null;
	}

	public IEnumerator Skill()	
	{
		while(true)
		{
			yield return new WaitForSeconds(minTime);
			var random = Singleton<PlayersManager>.Instance.GetRandomCharacter();
			random.StartCoroutine(random.NewAttackCoroutine(skill, false));
		}
	}
}

/// <summary>
/// On each level-up, applies the marker to every player, with each player as both owner and target.
/// </summary>
[Serializable]
public class RivalsTraitBehaviour : TraitBehaviour
{
	[SerializeReference]
	public Marker marker;

	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();
		// onLevelUp is a plain C# delegate. The -= in RemoveBehaviour must name the same method to
		// detach it.
		Singleton<PlayersManager>.Instance.onLevelUp += this.OnLevelUp;

		return this;
	}

	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();
		Singleton<PlayersManager>.Instance.onLevelUp -= this.OnLevelUp;
	}

	public void OnLevelUp()
	{
		foreach (var actor in Singleton<PlayersManager>.Instance.playerList)
		{
			// The template marker is applied directly, not cloned. The saved counter goes up by
			// one for each player.
			marker.ApplyBehaviour(actor, actor);
			SaveManager.AddInt("AgressiveActivations", 1);
		}
	}
}

/// <summary>
/// On each level-up, every player fires the prismatic skill.
/// </summary>
[Serializable]
public class PrismaticTraitBehaviour : TraitBehaviour
{
	public SkillStruct prismatic;

    public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();
		Singleton<PlayersManager>.Instance.onLevelUp += this.OnLevelUp;

		return this;
	}

	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();
		Singleton<PlayersManager>.Instance.onLevelUp -= this.OnLevelUp;
	}

	public void OnLevelUp()
	{
		foreach (var actor in Singleton<PlayersManager>.Instance.playerList)
		{
			actor.NewAttack(prismatic, false);
		}
	}
}

/// <summary>
/// When a player reports a kill, a chance roll may spawn the skill's projectile at the slain
/// target.
/// </summary>
[Serializable]
public class CrystalTraitBehaviour : TraitBehaviour
{
	[Range(0f, 1f)]
	public float chance;

	public SkillStruct skill;
	
	public override TraitBehaviour ApplyBehaviour()
	{
		base.ApplyBehaviour();
		foreach (var actor in Singleton<PlayersManager>.Instance.playerList)
		{
			actor.OnKill.AddListener(OnKill);
		}
		return this;
	}

	public override void RemoveBehaviour()
	{
		base.RemoveBehaviour();
		foreach (var actor in Singleton<PlayersManager>.Instance.playerList)
		{
			actor.OnKill.RemoveListener(OnKill);
		}
	}

	public void OnKill(DamageInfo damageInfo, Actor actor)
	{
		// Kills whose damage owner has no owner are ignored.
		if (damageInfo.damageOwner.GetOwner() == null) return;
		if (damageInfo.target == null) return;

		if (Utils.RandomChance(chance))
		{
			// The projectile is owned by the damage owner, while the coroutine runs on the actor
			// that reported the kill.
			actor.StartCoroutine(SkillCrystal(damageInfo.damageOwner, damageInfo.target));
		}
	}

	public IEnumerator SkillCrystal(Actor owner, Actor target)
	{
		var instantiateObj = SimplePool.Spawn(skill.skill.projectilePrefab.gameObject,
			target.center.position,
			skill.skill.projectilePrefab.transform.rotation);

		var projectile = instantiateObj.GetComponent<Projectile>();
		projectile.Initialize(new SkillActivateInfo()
		{
			own = owner,
			dir = owner.aimDir,
			attackIndex = 0,
			skill = skill.skill,
			skillLevel = skill.skillLevel,
			quantity = 1
		});
		yield return null;
	}
}
