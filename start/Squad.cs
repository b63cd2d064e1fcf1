/*
 * Sets up the squad side of a run. Squad makes one Trait asset per TraitBehaviour, registers the
 * objects some traits load by name, and gives each character two traits chosen by its enum value
 * plus a support skill. Captures puts a capture drop on a stage's second wave, and CaptureMenu,
 * TraitPanel and TraitHud build the UI objects that the capture menu and trait HUD fields point
 * at. SquadLog prints the capture offer and the players' squad and traits as they change. The
 * character trait lookup relies on info.traits keeping the order of the behaviours array.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The squad: each character's support skill (what a capture adds) and two traits shared with
    // its neighbours, one trait a TraitBehaviour; two of a trait in the squad apply its behaviour,
    // four add a stat buff.
    static void Squad(CharacterInfo info)
    {
        // The array holds 18 behaviours. A behaviour's position here becomes its trait's index in
        // info.traits.
        TraitBehaviour[] behaviours =
        {
            new StatusTraitBehaviour { statusUpgrade = Buff(StatusEnum.HP, 20) },
            new HunterTraitBehaviour { time = 10, skill = TraitSkill("Hunter") },
            new BouncyTraitBehaviour { skill = TraitSkill("Bouncy"), statusUpgrade = Buff(StatusEnum.SPEED, 0.5f) },
            new SistersTraitBehaviour { time = 10, skill = TraitSkill("Sisters") },
            new ZenTraitBehaviour { time = 10, skill = TraitSkill("Zen") },
            new NatureTraitBehaviour { time = 10, skill = TraitSkill("Nature") },
            new WaterTraitBehaviour { minTime = 8, skill = TraitSkill("Water") },
            new PrismaticTraitBehaviour { prismatic = TraitSkill("Prismatic") },
            new CrystalTraitBehaviour { chance = 0.2f, skill = TraitSkill("Crystal") },
            new BestFriendsTraitBehaviour(),
            new ColdBloodTraitBehaviour { visual = Asset("ColdBloodVisual") },
            new FireTraitBehaviour { chance = 0.2f, skill = TraitSkill("Fire"), marker = new BurnMarker { probability = 0.3f } },
            new SweetBeakTraitBehaviour { marker = new CrystalizeMarker() },
            new RivalsTraitBehaviour { marker = new StatusMarker { marketTag = "Rivals", statusUpgrades = { new UpgradeStatInfo { Status = StatusEnum.BASE_DAMAGE_MULTIPLIER, value = 0.2f } } } },
            new StyleTraitBehaviour { companionName = "StyleCompanion" },
            new LoversTraitBehaviour { cooldown = 5 },
            new ConfidentTraitBehaviour { statusUpgrade = Buff(StatusEnum.HP, 10), statusUpgradeLowHp = Buff(StatusEnum.ARMOR, 2), visual = Asset("ConfidentVisual") },
            new EletricTraitBehaviour { cooldown = 5, skill = TraitSkill("Eletric") },
        };
        // What the traits load by name: Style's companion (it follows a player and shoots) and
        // the Lovers' hearts (a heal pickup).
        var companion = Body<Companion>("StyleCompanion", Asset("Companions").transform);
        // The companion's status gets the Style trait skill, so the companion shoots with it.
        companion.status = Status(50, 3, 0);
        companion.status.skills.Add(TraitSkill("Style"));
        // This key matches the companionName given to StyleTraitBehaviour above.
        Engine.RegisterResource("StyleCompanion", companion.gameObject);
        Engine.RegisterResource("Heart", RelicItem("Heart", new HealEffect()));
        // Clearing first makes the traits added below start at index 0, in step with the
        // behaviours array.
        info.traits.Clear();
        foreach (TraitBehaviour behaviour in behaviours)
        {
            var trait = ScriptableObject.CreateInstance<Trait>();
            // The name is the class name minus its suffix: HunterTraitBehaviour becomes "Hunter",
            // with description "Hunter_description" and icon "HunterIcon".
            trait.name = trait.traitName = trait.traitNameLoc = behaviour.GetType().Name.Replace("TraitBehaviour", "");
            trait.traitDescription = trait.name + "_description";
            trait.traitIcon = new Sprite { name = trait.name + "Icon" };
            trait.traitData.Add(new TraitData { quantity = 2, traitBehaviour = behaviour, traitColor = Color.yellow });
            // Each trait's quantity-4 tier gets its own new StatusTraitBehaviour granting 1 armor,
            // so that tier is the same for every trait.
            trait.traitData.Add(new TraitData { quantity = 4, traitBehaviour = new StatusTraitBehaviour { statusUpgrade = Buff(StatusEnum.ARMOR, 1) }, traitColor = Color.red });
            info.traits.Add(trait);
        }
        foreach (Character character in info.characterList)
        {
            int c = (int)character.characterEnum;
            // The enum value picks two consecutive traits with wrap-around. Value 5 gets traits 5
            // and 6 (Nature and Water), and value 17 gets 17 and 0 (Eletric and Status).
            // Characters with adjacent enum values therefore share one trait.
            character.traits = new List<Trait> { info.traits[c % behaviours.Length], info.traits[(c + 1) % behaviours.Length] };
            var support = ScriptableObject.CreateInstance<SupportSkill>();
            support.name = support.skillName = character.characterEnum + "Support";
            support.description = support.name + "_description";
            support.characterIndex = character.characterEnum;
            // The support skill has cloneSkill set, a maximum level of 5, cooldown 3 and one shot
            // skill named after the character.
            support.cloneSkill = true;
            support.maxLevel = 5;
            Base(support.nCooldown, 3);
            support.skills.Add(Shot(support.name + "Shot", character.characterEnum, 6, 3, 8));
            // The support starts at level 1.
            character.characterSupp = new SkillStruct { skill = support, skillLevel = 1 };
        }
    }

    static StatusUpgrade Buff(StatusEnum stat, float value)
    {
        var upgrade = new StatusUpgrade();
        // Each Buff holds exactly one stat change.
        upgrade.Upgrades.Add(new UpgradeStatInfo { Status = stat, value = value });
        return upgrade;
    }

    static SkillStruct TraitSkill(string name)
    {
        // Every trait's skill is a shot tagged CharacterEnum.Trait rather than a character, given
        // level 1.
        return new SkillStruct { skill = Shot(name + "Trait", CharacterEnum.Trait, 8, 1, 8), skillLevel = 1 };
    }

    // The capture items a stage's second wave holds in its burst: on the first stage an enemy
    // carrying a shard of Braut (a capture of that character), on the later ones an enemy carrying
    // a Pokeball (a choice among the unlocked characters not yet in the squad).
    static void Captures(StageSO stage, int i)
    {
        PokemonScriptable carrier = Enemy("Carrier", 10, 1, 3);
        // Only the first stage (i == 0) gets a shard. Every later stage gets a Pokeball.
        GameObject drop = Asset(i == 0 ? "Shard" : "Pokeball");
        drop.AddComponent<SpriteRenderer>();
        drop.AddComponent<CircleCollider2D>().isTrigger = true;
        if (i == 0)
        {
            drop.AddComponent<ShardGetCharacter>().Character = CharacterEnum.Braut;
        }
        else
        {
            var ball = drop.AddComponent<Pokeball>();
            // These are four null entries that size the list, and the same holds for the other
            // AddRange(new Sprite[n]) calls below.
            ball.sprites.AddRange(new Sprite[4]);
            ball.trailRenderer = drop.AddComponent<TrailRenderer>();
            ball.burstParticlesGroup = Part("Burst", drop.transform);
        }
        // Indexing waves[1] needs a stage with at least two waves, or it throws. The drop rides on
        // the single carrier added to that wave's initial burst.
        stage.waves[1].burstInicialEnemies.Add(new WaveEnemy { enemy = carrier, quantity = 1, specialDrop = drop });
    }

    // The capture menu: the player's portrait and number, four squad-member cards (character,
    // support skill, trait icons, level pips), the selected card's two traits, the reroll button.
    static NewSquadMemberCardSelectionMenu CaptureMenu(Transform canvas)
    {
        var menu = Menu<NewSquadMemberCardSelectionMenu>(canvas, "CaptureMenu");
        // The navigation component is fetched, not added, so it is null unless Menu already put
        // one on the object.
        menu.navigation = menu.GetComponent<WelroVik.AmazingUINavigation.AmazingUINavigation>();
        menu.playerNumberImage = Child("PlayerNumber", menu.transform, 0, 0).AddComponent<Image>();
        menu.playerCharacterVisual = Child("PlayerVisual", menu.transform, 0, 0).AddComponent<Image>();
        menu.playerTextImages.AddRange(new Sprite[4]);
        menu.menuTitle = Text("Title", menu.transform);
        menu.cardThrowSfx = menu.gameObject.AddComponent<FMODUnity.StudioEventEmitter>();
        menu.rerollsAnchor = Child("Rerolls", menu.transform, 0, -300);
        // The lambda captures this menu, so the button rerolls this menu instance.
        menu.rerollButton = NewButton("Reroll", menu.rerollsAnchor.transform, 0, 0, () => menu.Reroll());
        menu.rerollText = Text("RerollText", menu.rerollButton.transform);
        menu.extraReroll = Child("ExtraReroll", menu.transform, 0, 0).AddComponent<CanvasGroup>();
        for (int i = 0; i < 4; i++)
        {
            // The four cards sit at x offsets 0, 220, 440 and 660.
            var card = Child("Card" + i, menu.transform, i * 220, 0).AddComponent<ShardSelectionCard>();
            card.gameObject.AddComponent<Image>();
            card.cardButton = card.gameObject.AddComponent<Button>();
            card.cardBorder = Child("Border", card.transform, 0, 0).AddComponent<Image>();
            card.TopName = Text("Name", card.transform);
            card.YellowName = Text("Skill", card.transform);
            card.Description = Text("Description", card.transform);
            card.characterVisualSelector = Visual(card.transform);
            for (int t = 0; t < 2; t++)
            {
                card.traitsIcons.Add(Child("Trait" + t, card.transform, 0, 0).AddComponent<Image>());
            }
            // The cards get seven upgrade-back slots and two level-icon sprite slots, all null.
            card.upgradeBacks.AddRange(new Sprite[7]);
            card.levelIconsSprites.AddRange(new Sprite[2]);
            card.levelIcons = Pips(card.transform);
            menu.cards.Add(card);
        }
        for (int t = 0; t < 2; t++)
        {
            // There are two panels, matching the two traits each character carries.
            menu.traits.Add(TraitPanel("Trait" + t, menu.transform));
        }
        return menu;
    }

    // A trait's info: name, tier quantities, icon, description and the heads of its characters.
    static TraitInfo TraitPanel(string name, Transform parent)
    {
        var info = Child(name, parent, 0, 0).AddComponent<TraitInfo>();
        info.traitName = Text("Name", info.transform);
        info.numbersText = Text("Numbers", info.transform);
        info.traitImage = Child("Icon", info.transform, 0, 0).AddComponent<Image>();
        info.traitDescription = Text("Description", info.transform);
        info.iconsAnchor = Child("Heads", info.transform, 0, 0);
        info.characterIcons = new List<Image>();
        // Each panel has room for four character heads.
        for (int i = 0; i < 4; i++)
        {
            info.characterIcons.Add(Child("Head" + i, info.iconsAnchor.transform, 0, 0).AddComponent<Image>());
        }
        return info;
    }

    // The HUD's trait badges (icon, level, tier badge) and the info popup they open.
    static void TraitHud(NewUIManager hud)
    {
        // This edits the object traitUIPrefab refers to, not a copy.
        TraitUI badge = hud.traitUIPrefab;
        badge.sprite = Child("Icon", badge.transform, 0, 0).AddComponent<Image>();
        badge.levelContainer = Child("LevelBox", badge.transform, 0, 0).AddComponent<Image>();
        // The badges list gets a single null entry.
        badge.badges.Add(null);
        hud.myTraitInfo = TraitPanel("TraitPopup", hud.traitContainer.parent);
        // The popup starts hidden.
        hud.myTraitInfo.gameObject.SetActive(false);
        // Each call adds another SquadLog object to the scene.
        new GameObject("SquadLog").AddComponent<SquadLog>();
    }
}

/// <summary>
/// The host's log of the squad: a capture menu's offer, and the squad and its traits when they
/// change.
/// </summary>
public class SquadLog : MonoBehaviour
{
    /// <summary>
    /// Whether the capture menu was last seen open and not animating.
    /// </summary>
    bool menu;
    /// <summary>
    /// The last line printed. Starting empty means the first non-empty squad always prints.
    /// </summary>
    string squad = "";

    private void Update()
    {
        var capture = FindObjectOfType<NewSquadMemberCardSelectionMenu>();
        // Only a change of state counts. Opening prints the offer, while closing only flips the
        // flag, so each offer prints once per opening.
        if ((capture != null && !capture.onAnim) != menu)
        {
            menu = !menu;
            // Only active cards are counted and listed, each as its TopName text, " - ", and its
            // YellowName text.
            if (menu) System.Console.WriteLine("  Capture: " + capture.cards.FindAll(c => c.gameObject.activeSelf).Count + " offered: " + string.Join("; ", capture.cards.FindAll(c => c.gameObject.activeSelf).ConvertAll(c => c.TopName.text + " - " + c.YellowName.text)));
        }
        PlayersManager players = PlayersManager.Instance;
        var members = new List<string>();
        foreach (Player player in players.playerList)
        {
            members.Add(player.character.name);
            // A player's acquired skills appear by their characterIndex, so captured characters
            // show under their enum names after the player's own character.
            members.AddRange(player.AdquiredSkills.ConvertAll(s => s.skill.characterIndex.ToString()));
        }
        var traits = new List<string>();
        foreach (KeyValuePair<Trait, int> trait in players.myTraits)
        {
            traits.Add(trait.Key.name + " " + trait.Value);
        }
        // The line joins the members with spaces, each trait as its name and count, and the number
        // of applied traits.
        string now = "  Squad: " + string.Join(" ", members) + "; traits " + string.Join(", ", traits) + "; applied " + players.appliedTraits.Count;
        // Nothing prints while there are no players, and squad is left unchanged then, so the
        // first squad seen prints once players appear.
        if (now != squad && members.Count > 0)
        {
            squad = now;
            System.Console.WriteLine(squad);
        }
    }
}
