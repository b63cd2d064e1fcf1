/*
 * Gives each relic asset in info.relics what it uses in a run, then builds the run's relic HUD and
 * a console log. RelicEffects matches each entry's relic on its runtime type and sets its fields.
 * It shares one ProjectileSkill and two pickup lists among every relic that takes them. RelicItem,
 * Bingo, Reflector and Illusion build the prefabs those fields point to. RelicUI adds two HUD
 * slots and two pause-menu icons, and hooks each icon's Setup to the game's start. RelicLog prints
 * player 1's values whenever they change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // What each relic reads in a run: its skill, effects, status, items and prefabs. Relic skills
    // are one shot credited to the relics; the items are pickups as enemies drop them.
    static void RelicEffects(CharacterInfo info)
    {
        // One skill object serves every relic below that takes a skill, so a change to it reaches
        // all of them.
        ProjectileSkill shot = Shot("RelicShot", CharacterEnum.Relic, 10, 3, 8);
        // These lists are shared too: each relic given xp or heal holds the same list instance.
        var xp = new List<GameObject> { RelicItem("RelicXp", new XpEffect { XpValue = 2 }) };
        var heal = new List<GameObject> { RelicItem("RelicHeal", new HealEffect()) };
        // An entry matching no case keeps its fields as created, as the empty relic of the base
        // Relic class does.
        foreach (RelicInfo entry in info.relics)
        {
            // Cases are tried in order against the relic's runtime type, and the first match sets
            // the fields.
            switch (entry.relic)
            {
                case BingoRelic r: r.manager = Bingo(); break;
                case ChanceDropItemRelic r: r.itens = heal; break;
                case ChildObjectRelic r: r.objectPrefab = Reflector(shot); break;
                case CoinFlipRelic r:
                    r.skillTime = 20;
                    // The coin prefab gets two child parts, Win and Lose, under its transform.
                    r.coinPrefab = Asset("Coin");
                    Part("Win", r.coinPrefab.transform);
                    Part("Lose", r.coinPrefab.transform);
                    r.effects.Add(new HealEffect());
                    break;
                case DashEffectRelic r: r.effects.Add(new HealEffect { HealValue = 5 }); break;
                case DashMarkerRelic r:
                    r.actions.Add(new TrailAction { color = Color.cyan, duration = 0.5f });
                    // Each dash marker is tagged "DashSpeed" and adds 1 to SPEED.
                    r.markers.Add(new StatusMarker { marketTag = "DashSpeed", statusUpgrades = { new UpgradeStatInfo { Status = StatusEnum.SPEED, value = 1 } } });
                    break;
                case DashSkillRelic r: r.endDashSkill.skill = shot; break;
                case EffectOnDamageRelic r: r.effects.Add(new HealEffect { HealValue = 20 }); break;
                case EffectOnDashCollision r:
                    // A negative value here shortens DASH_COOLDOWN by 0.5.
                    r.statusUpgrade.Upgrades.Add(new UpgradeStatInfo { Status = StatusEnum.DASH_COOLDOWN, value = -0.5f });
                    r.effects.Add(new XpEffect());
                    break;
                case EffectOnEvent r: r.effects.Add(new HealEffect()); r.allPlayers = true; break;
                case FaixaMarromRelic r: r.skill.skill = shot; r.hasStacks = true; break;
                case FreeRerollRelic r: r.chance = 0.5f; break;
                // Each activation uses the heal list for its money items and the xp list for its
                // xp items, ten items an activation.
                case GeniusLampRelic r: r.moneyItens = heal; r.xpItens = xp; r.itensPerActivation = 10; break;
                case IllusionOnDamageRelic r: r.item = Illusion(); break;
                // Below a threshold of HP the relic heals 30; above it, the relic grants 10 xp.
                case LampadaRelic r: r.wavesToActivate = 1; r.lowHpEffect = new HealEffect { HealValue = 30 }; r.highHpEffect = new XpEffect { XpValue = 10 }; break;
                case PirateRelic r: r.cooldown = 3; r.radius = 2; r.itens = heal; break;
                case SkillByKillsStackRelic r: r.stackToSkill = 20; r.hasStacks = true; r.effects.Add(new HealEffect()); break;
                case SkillOnDamageRelic r: r.skill.skill = shot; break;
                case SkillOnEnemyDeath r: r.skill.skill = shot; r.chance = 0.3f; break;
                case SkillOnHealRelic r: r.skill.skill = shot; break;
                case SkillOnReroll r: r.skill.skill = shot; break;
                case SkillRelic r: r.skill.skill = shot; break;
                case SpawnItemAroundPlayerRelic r: r.cooldown = 5; r.radius = 3; r.itens = xp; break;
                // The totem is registered under objectName, so the Engine can find it by that
                // name.
                case SpawnRelic r:
                    r.objectName = "RelicTotem";
                    Engine.RegisterResource(r.objectName, Asset(r.objectName));
                    break;
                case StageStatusRelic r:
                    r.statusUpgrade.Upgrades.Add(new UpgradeStatInfo { Status = StatusEnum.HP, value = 20 });
                    r.statusEnemy.Upgrades.Add(new UpgradeStatInfo { Status = StatusEnum.HP, value = 5 });
                    r.stageStatusUpgrade.Add(new StageStatusUpgrade { Status = StageStatusEnum.COIN_MULTIPLIER, value = 0.5f });
                    break;
                case StatusKillBossRelic r: r.statusUpgrade.Upgrades.Add(new UpgradeStatInfo { Status = StatusEnum.BASE_DAMAGE_MULTIPLIER, value = 0.2f }); break;
                case StatusRelic r: r.statusUpgrade.Upgrades.Add(new UpgradeStatInfo { Status = StatusEnum.HP, value = 20 }); break;
                case StatusWhileBossRelic r: r.delay = 1; r.statusUpgrade.Upgrades.Add(new UpgradeStatInfo { Status = StatusEnum.ARMOR, value = 5 }); break;
                case TraitRelic r:
                    // A fresh Trait asset is made for this relic, and its name, traitName and
                    // traitNameLoc all read "Relic".
                    r.trait = ScriptableObject.CreateInstance<Trait>();
                    r.trait.name = r.trait.traitName = r.trait.traitNameLoc = "Relic";
                    r.trait.traitIcon = new Sprite { name = "RelicTrait" };
                    break;
                case WantedRelic r:
                    r.chance = 0.2f;
                    // The material comes from a SpriteRenderer added to a new "Wanted" asset.
                    r.materialWanted = Asset("Wanted").AddComponent<SpriteRenderer>().material;
                    // Unlike the other upgrades here, this HP bonus uses StackMode.Multiplicative.
                    r.statusUpgrade.Upgrades.Add(new UpgradeStatInfo { Status = StatusEnum.HP, value = 2, StackMode = StackMode.Multiplicative });
                    // The xp range is held as a Vector2, from 2 to 5.
                    r.xpQuantity = new Vector2(2, 5);
                    break;
            }
        }
    }

    // A pickup: the player's pickup range draws it in and it applies its effect.
    static GameObject RelicItem(string name, BaseEffect effect)
    {
        var item = Asset(name).AddComponent<EffectItem>();
        item.gameObject.layer = 8;
        // With isTrigger set, the collider reports overlaps without blocking movement.
        item.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        item.effects.Add(effect);
        item.despawnTime = 0;
        return item.gameObject;
    }

    // The bingo card: nine cells, a line pays coins.
    static BingoManager Bingo()
    {
        var bingo = Asset("Bingo").AddComponent<BingoManager>();
        bingo.cg = bingo.gameObject.AddComponent<CanvasGroup>();
        // Nine cells, Cell0 to Cell8, each showing an Image.
        bingo.cells = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            bingo.cells[i] = Part("Cell" + i, bingo.transform);
            bingo.cells[i].AddComponent<Image>();
        }
        // A CoinReward pays out a bingo line.
        bingo.Reward = new CoinReward();
        return bingo;
    }

    // A spinning reflector around the owner: enemy shots it touches come back as the relic's shot.
    static GameObject Reflector(Skill shot)
    {
        GameObject go = Asset("Reflector");
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        var reflector = go.AddComponent<ReflectorRelic>();
        // Set is given the field names "reflectorAnchor" and "skillZ" as strings, with the anchor
        // part and the shared shot.
        Set(reflector, "reflectorAnchor", Part("Anchor", go.transform).transform);
        Set(reflector, "skillZ", new SkillStruct { skill = shot });
        return go;
    }

    /// <summary>
    /// The item IllusionOnDamageRelic spawns: an IllusionBehavior body named "Illusion", placed
    /// under a new "Illusions" asset.
    /// </summary>
    static GameObject Illusion()
    {
        return Body<IllusionBehavior>("Illusion", Asset("Illusions").transform).gameObject;
    }
}

public static partial class Scenes
{
    // The run's relic HUD: one entry a relic slot (icon, skill cooldown, stacks), and the equipped
    // relics' icons on the pause menu, set when the run starts.
    static void RelicUI(GameManager game, NewUIManager hud, UIManager ui, Transform canvas)
    {
        // Two entries are made, matching the two equip slots on the relic page, at x -900 and
        // -800.
        for (int i = 0; i < 2; i++)
        {
            var relic = Child("Relic" + i, canvas, -900 + 100 * i, 450).AddComponent<RelicGameUI>();
            relic.relicImage = NewImage("Relic" + i + "Icon", relic.transform, 0, 0, true);
            relic.cooldownBar = Child("Cooldown", relic.transform, 0, -40).AddComponent<CooldownBar>();
            relic.cooldownBar.cooldownBar = relic.cooldownBar.gameObject.AddComponent<Image>();
            relic.stackText = Text("Relic" + i + "Stacks", relic.transform);
            relic.stackText.gameObject.AddComponent<Shown>().text = relic.stackText;
            // Each HUD entry starts inactive.
            relic.gameObject.SetActive(false);
            hud.relics.Add(relic);

            // Get reads UIManager's "settings" field, and its transform holds the pause icons.
            var menu = Child("PauseRelic" + i, ((Component)Get(ui, "settings")).transform, -900 + 100 * i, 350).AddComponent<RelicGameUIMenu>();
            // The index says which equipped relic this icon shows, and Setup reads it when
            // onStartGame fires.
            menu.index = i;
            menu.relicImage = menu.gameObject.AddComponent<Image>();
            game.onStartGame.AddListener(menu.Setup);
        }
        new GameObject("RelicLog").AddComponent<RelicLog>();
    }
}

/// <summary>
/// The host's log of what the relics change in a run: player 1's max HP, the rerolls, the relic
/// skills and the damage they dealt.
/// </summary>
public class RelicLog : MonoBehaviour
{
    /// <summary>
    /// Holds the last line printed. It starts null, so the first Update that finds a player always
    /// prints.
    /// </summary>
    string shown;

    private void Update()
    {
        // Nothing is read until at least one player exists.
        if (PlayersManager.Instance.playerList.Count == 0) return;
        Player player = PlayersManager.Instance.playerList[0];
        string now = "max hp " + player.status.status.HP.Value + ", rerolls " + GameManager.Instance.Rerolls + ", relic skills " + player.RelicSkills.Count
            + ", relic damage " + (int)StatisticsManager.Instance.statisticsData.relic_damage_data.damage;
        // Printing only on change keeps a steady run to one line.
        if (now != shown)
        {
            shown = now;
            System.Console.WriteLine("  Relics: " + now);
        }
    }
}
